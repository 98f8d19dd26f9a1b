using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.Citizens
{
	/// <summary>The candidates who could lead a tribe, and the change of its leader.</summary>
	[Serializable]
	public class PCCitizenTribeLeaderManager
	{
		public List<PCCitizenLeader> LeadersPool = new List<PCCitizenLeader>();

		internal PCCitizenTribe Tribe;

		/// <summary>The candidates; with withCurrentLeader the current leader is among them (first, when the pool lacks it), else left out.</summary>
		public List<PCCitizenLeader> GetLeadersPool(bool withCurrentLeader = false)
		{
			var pool = LeadersPool.Where(leader => leader != Tribe.TribeLeader).ToList();
			if (withCurrentLeader && Tribe.TribeLeader)
			{
				int index = LeadersPool.IndexOf(Tribe.TribeLeader);
				pool.Insert(index < 0 ? 0 : index, Tribe.TribeLeader);
			}
			return pool;
		}

		/// <summary>A candidate of the pool other than the current leader becomes the leader.</summary>
		public bool TryChangeTribeLeader(PCCitizenLeader leader)
		{
			if (!leader || leader == Tribe.TribeLeader || !LeadersPool.Contains(leader)) return false;
			Tribe.TribeLeader = leader;
			return true;
		}
	}
}
