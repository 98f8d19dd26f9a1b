using System;
using System.Collections.Generic;

namespace PC.Laws
{
	/// <summary>The law manager's state: the laws by id.</summary>
	[Serializable]
	public class PCLawManagerState
	{
		public Dictionary<string, PCLaw> LawsById = new Dictionary<string, PCLaw>();
	}
}
