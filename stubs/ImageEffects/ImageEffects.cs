// Stand-in for Unity's standard assets image effects: components to enable and disable; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class NoiseAndScratches : MonoBehaviour { }
	public class Grayscale : MonoBehaviour { }
}
