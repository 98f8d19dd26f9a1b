using PC.Buildings;

namespace PC.Logistics
{
	/// <summary>Gathering resources from a derelict or a deposit: what is to be brought back.</summary>
	public class PCLogisticRequestScavenge : PCLogisticRequest
	{
		public PCResourceSet ResourcesToScavenge;

		PCStructureInstance ProviderStructure
		{
			get
			{
				var point = GetProvider() ? GetProvider().LogisticPoint : null;
				return point ? point.StructureInstance : null;
			}
		}

		/// <summary>The modules of the derelict scavenged; null when the provider is no derelict.</summary>
		public PCBuildingDerelictModulesController GetProviderDerelictModulesController()
		{
			var building = ProviderStructure ? ProviderStructure.BuildingInstance : null;
			return building ? building.DerelictModulesController : null;
		}

		/// <summary>The deposit scavenged; null when the provider is no deposit.</summary>
		public PCResourceDepositInstance GetDepositInstance() => ProviderStructure ? ProviderStructure.GetResourceDepositInstance() : null;
	}
}
