using System;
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

		public Sprite ApproachingIcon;
		public Sprite DerelictResourceGatheringWorkforceIcon;
		public Sprite PointOfInterestIcon;
		public Sprite DefaultDeconstructionIcon;
		public BillboardIcons BillboardIconsCollection = new BillboardIcons();
		/// <summary>The effect played on a point of interest's derelict once the camera reaches it.</summary>
		public GameObject POIEffectObject;
	}
}
