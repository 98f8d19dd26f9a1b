using System;
using System.Collections.Generic;
using PC.TerrainGrid;
using PC.Extensions;
using PC.Laws;
using UnityEngine;
using VM;
using Zenject;

namespace PC
{
	/// <summary>A district: its tiles, centre and colour, buildings, citizens, disease and the traits at work there.</summary>
	public class PCCluster : VMSerializableScriptableObject
	{
		public List<PCTerrainGridTile> Tiles = new List<PCTerrainGridTile>();
		public PCClusterBuildingManager ClusterBuildingManager = new PCClusterBuildingManager();
		public PCClusterCitizenManager ClusterCitizenManager = new PCClusterCitizenManager();
		public PCClusterDiseaseManager ClusterDiseaseManager = new PCClusterDiseaseManager();
		public PCClusterTraitsManager ClusterTraitsManager = new PCClusterTraitsManager();
		[SerializeField] string NameKey;
		/// <summary>A district is active once it has a storage of its own.</summary>
		public bool Active = true;
		/// <summary>The tile the district grew from; its region is the land the district reaches.</summary>
		public PCTerrainGridTile CenterTile;
		/// <summary>The district's colour among the map's colour swatches.</summary>
		public int ColorIndex;

		public event Action<PCCluster> EventNonSerializedClusterActiveChanged;

		public string GetClusterName() => NameKey.GetTranslationFromId();

		/// <summary>The district becomes active or inactive, and tells.</summary>
		public void SetActive(bool active)
		{
			if (Active == active) return;
			Active = active;
			EventNonSerializedClusterActiveChanged?.Invoke(this);
		}

		void Awake()
		{
			ClusterCitizenManager.Cluster = this;
			ClusterCitizenManager.ClusterCrimeManager.ClusterCitizenManager = ClusterCitizenManager;
			ClusterDiseaseManager.ProvideRelatedCluster = this;
			foreach (var citizen in ClusterCitizenManager.Citizens) citizen.ClusterCitizenManager = ClusterCitizenManager;
		}

		/// <summary>Its workers' auto-assigner follows the law that allows it.</summary>
		[Inject]
		void Initialize(PCLawManager lawManager) => ClusterCitizenManager.WorkforceDistributor.WorkforceAutoAssigner.LawManager = lawManager;
	}
}
