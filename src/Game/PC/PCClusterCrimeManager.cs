using System;
using System.Collections.Generic;
using System.Linq;
using PC.Traits;
using UnityEngine;

namespace PC
{
	/// <summary>
	/// A district's crime: its value and bracket after the police's work, how often thefts and murders
	/// happen, whether crime has consequences there yet, and the traits acting on it. The game's daily
	/// crime reckoning sets the values; a simulation copy previews a planned transfer.
	/// </summary>
	[Serializable]
	public class PCClusterCrimeManager
	{
		[SerializeField] int CrimeValue;
		[SerializeField] int CrimeBracketIndex;
		[SerializeField] int OverallPoliceEfficiency;
		/// <summary>The share of goods stolen, in percent.</summary>
		public int CrimeTheftFrequency;
		/// <summary>Murders a day.</summary>
		public float MurdersFrequency;
		/// <summary>The district has grown past the population below which crime does nothing.</summary>
		public bool CrimeHasConsequences;
		/// <summary>Reckons with the planned transfer's citizens instead of the district's.</summary>
		public bool IsSimulation;

		public event Action<int> EventCrimeValueChanged;
		public event Action<int> EventOverallPoliceEfficiencyChanged;

		/// <summary>Set by the district.</summary>
		public PCClusterCitizenManager ClusterCitizenManager { get; internal set; }

		public int CurrentCrimeValue => CrimeValue;
		public int CurrentCrimeBracketIndex => CrimeBracketIndex;

		/// <summary>The unrest of every citizen reckoned with (each bears its tribe's).</summary>
		public float TotalUnrestValue => (IsSimulation ? ClusterCitizenManager.CalculateTransferSimulationPool() : ClusterCitizenManager.Citizens)
			.Sum(citizen => citizen.Tribe ? citizen.Tribe.TribeUnrest.UnrestValue : 0);

		/// <summary>The day's crime reckoning: the crime left after the police, and its bracket.</summary>
		public void SetCrimeValue(int value, int bracketIndex)
		{
			CrimeValue = value;
			CrimeBracketIndex = bracketIndex;
			EventCrimeValueChanged?.Invoke(value);
		}

		/// <summary>The police points of the district together.</summary>
		public void SetOverallPoliceEfficiency(int value)
		{
			OverallPoliceEfficiency = value;
			EventOverallPoliceEfficiencyChanged?.Invoke(value);
		}

		/// <summary>The district's active traits that change its murders or thefts.</summary>
		public List<PCTraitInstance> GetCrimeTraits() => ClusterCitizenManager.Cluster.ClusterTraitsManager.Traits
			.Where(trait => trait.IsActivated && (trait.FunctionalType == PCDataTraitsTuple.EFunctionalType.ModifyMurdersRate || trait.FunctionalType == PCDataTraitsTuple.EFunctionalType.ModifyTheftsRate))
			.ToList();

		/// <summary>A crime manager reads as true while it exists.</summary>
		public static implicit operator bool(PCClusterCrimeManager manager) => manager != null;
	}
}
