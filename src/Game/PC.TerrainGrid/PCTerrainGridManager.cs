using System;
using System.Collections.Generic;
using UnityEngine;

namespace PC.TerrainGrid
{
	/// <summary>The map grid and the icons its markers show.</summary>
	public class PCTerrainGridManager : PCManagerWithState<PCTerrainGridManagerState>
	{
		/// <summary>The icons of the markers over the map.</summary>
		[Serializable]
		public class BillboardIcons
		{
			public Sprite QuestMarkerBuildIcon;
		}

		/// <summary>A colour of the map's palette.</summary>
		[Serializable]
		public class ColorSwatch
		{
			public Color Color = Color.white;
		}

		public Sprite ApproachingIcon;
		public Sprite DerelictResourceGatheringWorkforceIcon;
		public Sprite PointOfInterestIcon;
		public Sprite DefaultDeconstructionIcon;
		public BillboardIcons BillboardIconsCollection = new BillboardIcons();
		/// <summary>The colours districts are drawn in, by each district's colour index.</summary>
		public List<ColorSwatch> ColorSwatches = new List<ColorSwatch>();
		/// <summary>The effect played on a point of interest's derelict once the camera reaches it.</summary>
		public GameObject POIEffectObject;
	}
}
