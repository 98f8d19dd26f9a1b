/*
 * Keeps a serializable list of the tribes let in and hands it out as a sequence.
 */
using System;
using System.Collections.Generic;
using PC.Citizens;

namespace PC
{
	/// <summary>The tribes let in.</summary>
	[Serializable]
	public class PCCitizenTribeFilter
	{
		public List<PCCitizenTribe> AllowedTribes = new List<PCCitizenTribe>();

		/// <summary>
		/// Returns the list itself, not a copy, so later changes to AllowedTribes show through.
		/// </summary>
		public IEnumerable<PCCitizenTribe> GetAllowedTribes() => AllowedTribes;
	}
}
