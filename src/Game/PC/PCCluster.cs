using System.Collections.Generic;
using PC.TerrainGrid;
using PC.Extensions;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A district: its tiles, buildings and citizens.</summary>
	public class PCCluster : VMSerializableScriptableObject
	{
		public List<PCTerrainGridTile> Tiles = new List<PCTerrainGridTile>();
		public PCClusterBuildingManager ClusterBuildingManager = new PCClusterBuildingManager();
		public PCClusterCitizenManager ClusterCitizenManager = new PCClusterCitizenManager();
		public PCClusterDiseaseManager ClusterDiseaseManager = new PCClusterDiseaseManager();
		[SerializeField] string NameKey;
		/// <summary>A district is active once it has a storage of its own.</summary>
		public bool Active = true;

		public string GetClusterName() => NameKey.GetTranslationFromId();

		void Awake()
		{
			ClusterCitizenManager.Cluster = this;
			ClusterDiseaseManager.Cluster = this;
			ClusterCitizenManager.Citizens.ForEach(citizen => citizen.ClusterCitizenManager = ClusterCitizenManager);
		}
	}
}
