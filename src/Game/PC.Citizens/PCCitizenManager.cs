using System.Collections.Generic;
using System.Linq;
using PC.Citizens.Needs;
using Zenject;

namespace PC.Citizens
{
	/// <summary>
	/// The city's people and tribes: counts of citizens, idle ones and statuses; citizens leaving; the
	/// game's skills and ideologies, and the tribes' relations.
	/// </summary>
	public class PCCitizenManager : PCManagerWithState<PCCitizenManagerState>
	{
		[Inject] public PCCitizenNeedsDataManager NeedDataManager { get; private set; }
		[Inject] public PCCitizenTribeRelationManager TribeRelationManager { get; private set; }
		public PCCitizenSkillAssetSet CitizenSkillsSet = new PCCitizenSkillAssetSet();

		/// <summary>Gives each tribe the city's influence, which its leisure adds to.</summary>
		[Inject]
		void SetInfluenceManager(PCCitizenInfluenceManager influenceManager) => State.Tribes.ForEach(tribe => tribe.InfluenceManager = influenceManager);

		/// <summary>Passes the tribes' changes on as the state's events.</summary>
		void OnEnable()
		{
			foreach (var tribe in State.Tribes)
			{
				tribe.EventActiveStateChanged -= OnTribeActiveStateChanged;
				tribe.EventActiveStateChanged += OnTribeActiveStateChanged;
				tribe.TribeCitizensManager.EventNonSerializedCitizenStatusAdded -= OnCitizenStatusChanged;
				tribe.TribeCitizensManager.EventNonSerializedCitizenStatusAdded += OnCitizenStatusChanged;
				tribe.TribeCitizensManager.EventNonSerializedCitizenStatusRemoved -= OnCitizenStatusChanged;
				tribe.TribeCitizensManager.EventNonSerializedCitizenStatusRemoved += OnCitizenStatusChanged;
			}
		}

		void OnTribeActiveStateChanged(PCCitizenTribe tribe) => State.InvokeActiveTribesChanged();

		void OnCitizenStatusChanged(PCCitizenTribe tribe, PCCitizenStatusInstance status) => State.InvokeCitizenStatusChanged(tribe);

		public List<PCCitizenTribe> GetTribes() => State.Tribes;

		public bool TryGetSkillById(string id, out PCCitizenSkill skill) => State.SkillsById.TryGetValue(id ?? "", out skill);

		public List<PCCitizenTribe> GetActiveTribes() => State.GetActiveTribes();

		public List<PCCitizenTribe> GetActiveTribesList() => State.GetActiveTribes();

		/// <summary>Some active tribe has the skill at that level or higher.</summary>
		public bool HasTribeWithSufficientSkillLvl(string skillId, int level) => GetActiveTribes().Any(tribe => tribe.TribeSkills.HasSufficientSkillLvl(skillId, level));

		public List<PCCitizenTribe> GetActiveTribesListSortedByArriveTick() => GetActiveTribes().OrderBy(tribe => tribe.ArriveTick).ToList();

		public bool TryGetIdeologyById(string id, out PCCitizenIdeology ideology) => State.IdeologyById.TryGetValue(id, out ideology);

		public List<PCCitizen> GetAllCitizens() => State.Citizens;

		public int GetTotalCitizenCount() => State.Citizens.Count;

		/// <summary>The citizens with no workplace.</summary>
		public int GetIdleCitizenCount() => State.Citizens.Count(citizen => !citizen.Workplace);

		public int GetTotalCitizensWithActiveStatus(string statusId) => State.Citizens.Count(citizen => citizen.StatusManager.HasActiveStatus(statusId));

		/// <summary>Per status that citizens of the tribe have, how many have it; with onlyProblems, only the mild and severe ones.</summary>
		public Dictionary<PCCitizenStatusInstance, int> GetCitizenStatusCountsInTribeByStatus(PCCitizenTribe tribe, bool onlyProblems) =>
			tribe.Citizens.SelectMany(citizen => citizen.StatusManager.ActiveStatuses)
				.Where(status => !onlyProblems || status.ProblemTier == PCDataCitizenStatusesTuple.EProblemTier.Mild || status.ProblemTier == PCDataCitizenStatusesTuple.EProblemTier.Severe)
				.GroupBy(status => status).ToDictionary(group => group.Key, group => group.Count());

		/// <summary>The citizen leaves the city: its district, its tribe and the count of citizens.</summary>
		public void RemoveCitizen(PCCitizen citizen)
		{
			if (!State.Citizens.Remove(citizen)) return;
			if (citizen.ClusterCitizenManager) citizen.ClusterCitizenManager.RemoveCitizen(citizen);
			if (citizen.Tribe) citizen.Tribe.RemoveCitizen(citizen);
			if (!citizen.Workplace) State.InvokeFreeCitizenCountChanged();
		}
	}
}
