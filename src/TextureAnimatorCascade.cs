using UnityEngine;

public class TextureAnimatorCascade : MonoBehaviour
{
    public Vector2 Speed;
    public int frameSkip;
    private int frameCounter;

    private Material _material;

    private Vector2 curPos = Vector2.zero;

    private void Start()
    {
        // Clears the offset on the shared material, then takes this renderer's own instance to
        // animate.
        GetComponent<Renderer>().sharedMaterial.mainTextureOffset = Vector2.zero;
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

        curPos.y += Time.deltaTime*Speed.y*Mathf.Max(frameSkip, 1);
        if (curPos.y > 1.0f)
            curPos.y = 0.0f;
        _material.mainTextureOffset = curPos;
    }
}
