using System;
using PC.Laws;

namespace PC
{
	/// <summary>Whether a district moves its workers between workplaces by itself.</summary>
	[Serializable]
	public class PCWorkforceAutoAssigner
	{
		public bool Enabled;

		/// <summary>Set by the district.</summary>
		internal PCLawManager LawManager;

		/// <summary>The district may manage its workers by itself: the law allowing it is in force.</summary>
		public bool CanEnable => LawManager && LawManager.GetState().LawsById.TryGetValue(LawManager.GetLawAssetSet().DistrictAutonomy.Data.ID, out var law) && law.IsLawInForce;
	}
}
