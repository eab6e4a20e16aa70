/*
 * Scrolls a water material's wave offset over time, in play mode and in the editor, writing to the
 * shared material.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    public class WaterBasic : MonoBehaviour
    {
        private void Update()
        {
            var renderer = GetComponent<Renderer>();
            if (!renderer) return;
            var mat = renderer.sharedMaterial;
            if (!mat) return;
            var v = mat.GetVector("WaveSpeed");
            var scale = mat.GetFloat("_WaveScale");
            var t = (Time.time/20.0f);

            var offsetClamped = v*(t*scale);
            // Each component wraps into [0, 1), so an offset of 2.5 becomes 0.5.
            var offsetVector = new Vector4(Mathf.Repeat(offsetClamped.x, 1.0f), Mathf.Repeat(offsetClamped.y, 1.0f),
                Mathf.Repeat(offsetClamped.z, 1.0f), Mathf.Repeat(offsetClamped.w, 1.0f));
            mat.SetVector("_WaveOffset", offsetVector);
        }
    }
}
