using UnityEngine;
using Zenject;

namespace PC.Laws
{
	/// <summary>A law that acts at once, paying its resources when established, and is revoked after its days run out.</summary>
	public class PCLawInstant : PCLaw
	{
		/// <summary>The days it stays in force.</summary>
		public float CyclesToRevoke;
		public float CyclesLeftToRevoke;

		[Inject] PCDefaults Defaults;

		public override bool IsInstant => true;

		/// <summary>The share of its days gone, from 0 to 1.</summary>
		public float PercentageToRevoke => CyclesToRevoke <= 0 ? 1f : 1f - Mathf.Clamp01(CyclesLeftToRevoke / CyclesToRevoke);

		protected override void Establish()
		{
			base.Establish();
			CyclesLeftToRevoke = CyclesToRevoke;
		}

		/// <summary>While in force its days run down, a day being the defaults' ticks per cycle; at none left it is revoked.</summary>
		public override void Tick()
		{
			base.Tick();
			if (!IsLawInForce) return;
			CyclesLeftToRevoke = Mathf.Max(0f, CyclesLeftToRevoke - 1f / Defaults.Data.BaseTicksPerCycle);
			if (CyclesLeftToRevoke <= 0f) Established = false;
		}
	}
}
