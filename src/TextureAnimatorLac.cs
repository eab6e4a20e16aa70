/*
 * Sways a material's texture offset on each axis by the cosine of a time-driven phase, scaled by
 * Amplitude.
 */
using UnityEngine;

public class TextureAnimatorLac : MonoBehaviour
{
    public Vector2 Speed;
    public Vector2 Amplitude;
    public int frameSkip;
    private int frameCounter;

    private Material _material;

    private Vector2 curPos = Vector2.zero;
    private Vector2 curCount = Vector2.zero;

    private void Start()
    {
        GetComponent<Renderer>().sharedMaterial.mainTextureOffset = Vector2.zero;
        // Reading material gives this renderer its own copy, so the offsets written below affect
        // only this object.
        _material = GetComponent<Renderer>().material;
    }

    //Method: Update
    //Called every frame on every GameObject or script instance on which this script or instance is attached (if active).
    private void Update()
    {
        frameCounter++;
        if (frameSkip > 0)
        {
            if (frameCounter < frameSkip)
                return;
            frameCounter = 0;
        }

        // The phase grows in radians and wraps to zero past 2π. For example, with frameSkip 3 it
        // advances only on every third frame, by three times that frame's deltaTime times Speed.x.
        curCount.x += Time.deltaTime*Speed.x*Mathf.Max(frameSkip, 1);
        if (curCount.x > Mathf.PI*2.0f)
            curCount.x = 0.0f;

        curCount.y += Time.deltaTime*Speed.y*Mathf.Max(frameSkip, 1);
        if (curCount.y > Mathf.PI*2.0f)
            curCount.y = 0.0f;

        curPos.x = Mathf.Cos(curCount.x)*Amplitude.x;
        curPos.y = Mathf.Cos(curCount.y)*Amplitude.y;

        _material.mainTextureOffset = curPos;
    }
}
