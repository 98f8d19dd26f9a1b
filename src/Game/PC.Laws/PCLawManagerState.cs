using System;
using System.Collections.Generic;

namespace PC.Laws
{
	/// <summary>The law manager's state: the laws by id.</summary>
	[Serializable]
	public class PCLawManagerState
	{
		public Dictionary<string, PCLaw> LawsById = new Dictionary<string, PCLaw>();
		/// <summary>The id of the law that allows emergency (extended) shifts.</summary>
		public string ExtendedShiftLawId;
		/// <summary>The id of the law that allows dividing the city into districts.</summary>
		public string DistrictAdministrationLawId;

		/// <summary>The law allowing emergency shifts is in force.</summary>
		public bool IsAvailableExtendedShift => ExtendedShiftLawId != null && LawsById.TryGetValue(ExtendedShiftLawId, out var law) && law.IsLawInForce;

		/// <summary>The law allowing districts is in force.</summary>
		public bool IsAvailableDistrictAdministration => DistrictAdministrationLawId != null && LawsById.TryGetValue(DistrictAdministrationLawId, out var law) && law.IsLawInForce;
	}
}
