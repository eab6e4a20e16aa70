/*
 * Goal trigger that calls FootballManager.Goal with isPlayersGoal when a collider tagged Ball
 * enters.
 */
using UnityEngine;

public class FootballHandler : MonoBehaviour
{
    public bool isPlayersGoal;
    void Start()
    {

    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ball"))
        {
            FootballManager.Instance.Goal(isPlayersGoal);
        }
    }
}
