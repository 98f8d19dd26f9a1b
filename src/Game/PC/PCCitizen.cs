using System.Linq;
using PC.Citizens;
using PC.Citizens.Needs;
using PC.Positions;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A citizen: its tribe and district, home, workplace (and whether it is there), way, health, needs and statuses.</summary>
	public class PCCitizen : VMSerializableScriptableObject
	{
		const string LeisureNeedId = "Leisure";

		public bool IsPoisoned;
		/// <summary>The workforce the citizen is employed in; none for an idle citizen.</summary>
		public PCCitizenWorkforce Workplace;
		[SerializeField] bool InWorkplace;
		/// <summary>The work points the citizen puts in a tick at its workplace, before its skill.</summary>
		public int Productivity = 10;
		public PCCitizenDiseaseManager CitizenDiseaseManager = new PCCitizenDiseaseManager();
		[field: SerializeField] public bool IsInjured { get; private set; }
		public PCCitizenNeedManager NeedManager = new PCCitizenNeedManager();
		public PCCitizenStatusManager StatusManager = new PCCitizenStatusManager();
		/// <summary>Where the citizen is going; none for a citizen that stays put.</summary>
		public PCCitizenPositionManager PositionManager;

		/// <summary>The shelter the citizen lives in; set by the shelter.</summary>
		public PCBuildingFunctionModuleCitizensHolder Residence { get; internal set; }

		/// <summary>Set by the tribe the citizen belongs to.</summary>
		public PCCitizenTribe Tribe { get; internal set; }

		/// <summary>Set by the district the citizen lives in; none while away.</summary>
		public PCClusterCitizenManager ClusterCitizenManager { get; internal set; }

		/// <summary>Raised when the citizen comes to or leaves its workplace.</summary>
		public event System.Action EventNonSerializedCitizenStateChanged;

		public bool IsInWorkplace() => InWorkplace;

		public bool IsIdle() => !Workplace;

		/// <summary>The workforce the citizen works in now: its workplace's.</summary>
		public PCCitizenWorkforce GetCurrentWorkforce() => Workplace;

		public int CalculateProductionPoints() => Productivity;

		void Awake()
		{
			NeedManager.Needs.ForEach(need => need.Owner = this);
			CitizenDiseaseManager.Citizen = this;
		}

		/// <summary>The citizen comes to or leaves its workplace.</summary>
		public void SetInWorkplace(bool inWorkplace)
		{
			if (InWorkplace == inWorkplace) return;
			InWorkplace = inWorkplace;
			EventNonSerializedCitizenStateChanged?.Invoke();
		}

		/// <summary>Whether the citizen's leisure need is above its first status threshold.</summary>
		public bool IsLeisureNeedFulfilled() => NeedManager.Needs.Any(need => need.Data.ID == LeisureNeedId && need.Value > need.Data.StatusesThreshold[0].Item1);

		/// <summary>The citizen gets the status, and its tribe tells of it.</summary>
		public void AddStatus(PCCitizenStatusInstance status)
		{
			if (StatusManager.ActiveStatuses.Contains(status)) return;
			StatusManager.ActiveStatuses.Add(status);
			if (Tribe) Tribe.TribeCitizensManager.InvokeCitizenStatusAdded(status);
		}

		/// <summary>The citizen loses the status, and its tribe tells of it.</summary>
		public void RemoveStatus(PCCitizenStatusInstance status)
		{
			if (!StatusManager.ActiveStatuses.Remove(status)) return;
			if (Tribe) Tribe.TribeCitizensManager.InvokeCitizenStatusRemoved(status);
		}
	}
}
