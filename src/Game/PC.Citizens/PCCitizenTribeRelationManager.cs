using PC.Citizens.Needs;
using Zenject;

namespace PC.Citizens
{
	/// <summary>The tribes' relations: recounts them, knows the statuses each relation level gives, and when they update next.</summary>
	public class PCCitizenTribeRelationManager : PCManagerWithState<PCCitizenTribeRelationManagerState>
	{
		[Inject] LazyInject<PCCitizenManager> CitizenManager;

		/// <summary>The relation level whose status this is; -1 for another status.</summary>
		public int GetRelationLevelByStatus(PCCitizenStatusInstance status) => State.RelationLevelByStatus.TryGetValue(status, out int level) ? level : -1;

		/// <summary>Counts again the contact of every relation of every tribe.</summary>
		public void ForceRelationsRecount()
		{
			foreach (var tribe in CitizenManager.Value.GetTribes())
			{
				foreach (var relation in tribe.GetRelations().Values) relation.RecountContact();
			}
		}

		public int GetDaysToNextRelationUpdate() => State.DaysToNextRelationUpdate;
	}
}
