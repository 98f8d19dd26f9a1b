using UnityEngine;

namespace PC.SaveLoad
{
	/// <summary>
	/// The map camera that renders the map preview of a new save. Nothing is rendered here: it keeps
	/// whether the camera is on.
	/// </summary>
	public class PCScreenshotManager : MonoBehaviour
	{
		public bool IsMapCameraOn { get; private set; }

		/// <summary>Draws the map preview once; the camera stays on afterwards only with keepMapCameraOn.</summary>
		public void UpdateRenderTexture(bool keepMapCameraOn) => IsMapCameraOn = keepMapCameraOn;

		public void ToggleMapCamera(bool on) => IsMapCameraOn = on;
	}
}
