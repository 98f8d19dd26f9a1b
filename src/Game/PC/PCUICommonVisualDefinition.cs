using UnityEngine;
using VM;

namespace PC
{
	/// <summary>The HUD's shared colours for values, the save screenshots' size and the picture of a save that has none.</summary>
	public class PCUICommonVisualDefinition : VMSerializableScriptableObject
	{
		public Color NormalColor = Color.white;
		public Color PositiveColor = new Color(0.4f, 0.8f, 0.3f);
		public Color NegativeColor = new Color(0.92f, 0.25f, 0.2f);
		public Color NeutralColor = new Color(0.95f, 0.94f, 0.91f);
		public Sprite DefaultSaveScreenshot;
		/// <summary>The icon of an unskilled worker.</summary>
		public Sprite CitizenIcon;
		public Vector2 MapScreenshotSize;
	}
}
