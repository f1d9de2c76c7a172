// Stand-in for Unity's Standard Assets image effects: the ScreenOverlay effect on the main camera.

using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// Keeps the overlay intensity UnityCamera.SetOverlayBrightness sets; nothing is drawn.
	/// </summary>
	public class ScreenOverlay : MonoBehaviour
	{
		public float intensity = 1.0f;
	}
}
