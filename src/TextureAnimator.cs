using UnityEngine;

public class TextureAnimator : MonoBehaviour
{
    public Vector2 Speed;
    public int frameSkip;
    private int frameCounter;

    private Material _material;

    private Vector2 curPos = Vector2.zero;

    private void Start()
    {
        GetComponent<Renderer>().sharedMaterial.mainTextureOffset = Vector2.zero;
        _material = GetComponent<Renderer>().material;
    }

    //Method: Update
    //Called every frame on every GameObject or script instance on which this script or instance is attached (if active).
    private void Update()
    {
        frameCounter++;
        // With frameSkip N, only every Nth frame advances, by N frames' time.
        if (frameSkip > 0)
        {
            if (frameCounter < frameSkip)
                return;
            frameCounter = 0;
        }

        curPos.x += Time.deltaTime*Speed.x*Mathf.Max(frameSkip, 1);
        // The reset drops any overshoot past 1.
        if (curPos.x > 1.0f)
            curPos.x = 0.0f;
        _material.mainTextureOffset = curPos;
    }
}
