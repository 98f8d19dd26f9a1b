using System;
using System.Collections.Generic;

namespace PC.Laws
{
	/// <summary>
	/// The law manager's state: the laws by id, the game ticks left before another law can be
	/// established and how long that wait is after each law; tells when a law is established.
	/// </summary>
	[Serializable]
	public class PCLawManagerState
	{
		public Dictionary<string, PCLaw> LawsById = new Dictionary<string, PCLaw>();
		/// <summary>The id of the law that allows emergency (extended) shifts.</summary>
		public string ExtendedShiftLawId;
		/// <summary>The id of the law that allows dividing the city into districts.</summary>
		public string DistrictAdministrationLawId;
		/// <summary>Game ticks left before the next law can be established.</summary>
		public int Cooldown;
		/// <summary>The game ticks the city waits after establishing a law.</summary>
		public int EstablishLawCooldown;
		public bool IsEstablishLawCooldownEnabled = true;

		public event Action<PCLaw> EventLawEstablished;

		/// <summary>The law allowing emergency shifts is in force.</summary>
		public bool IsAvailableExtendedShift => ExtendedShiftLawId != null && LawsById.TryGetValue(ExtendedShiftLawId, out var law) && law.IsLawInForce;

		/// <summary>The law allowing districts is in force.</summary>
		public bool IsAvailableDistrictAdministration => DistrictAdministrationLawId != null && LawsById.TryGetValue(DistrictAdministrationLawId, out var law) && law.IsLawInForce;

		internal void InvokeLawEstablished(PCLaw law) => EventLawEstablished?.Invoke(law);
	}
}
