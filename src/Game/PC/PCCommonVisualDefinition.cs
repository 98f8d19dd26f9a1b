using System;
using UnityEngine;

namespace PC
{
	/// <summary>
	/// Visual settings shared by the screens: the save screenshots' size and the picture of a save that has none.
	/// </summary>
	[Serializable]
	public class PCCommonVisualDefinition
	{
		public Sprite DefaultSaveScreenshot;
		public Vector2 MapScreenshotSize;
	}
}
