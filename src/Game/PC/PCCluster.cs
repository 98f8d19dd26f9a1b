using System.Collections.Generic;
using PC.Extensions;
using PC.TerrainGrid;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A district: its name, tiles, buildings and citizens.</summary>
	public class PCCluster : VMSerializableScriptableObject
	{
		[SerializeField] string NameKey;
		public List<PCTerrainGridTile> Tiles = new List<PCTerrainGridTile>();
		public PCClusterBuildingManager ClusterBuildingManager = new PCClusterBuildingManager();
		public PCClusterCitizenManager ClusterCitizenManager = new PCClusterCitizenManager();

		public string GetClusterName() => NameKey.GetTranslationFromId();

		void Awake()
		{
			ClusterCitizenManager.Cluster = this;
			ClusterCitizenManager.Citizens.ForEach(citizen => citizen.ClusterCitizenManager = ClusterCitizenManager);
		}
	}
}
