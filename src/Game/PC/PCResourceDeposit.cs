using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A kind of deposit (a copper vein, a fish shoal): its asset, the resources it holds, and whether it is still locked to the city.</summary>
	public class PCResourceDeposit : VMAsset
	{
		[SerializeField] PCResourceDepositAsset DepositAsset;
		[SerializeField] PCResourceSet Resources;
		[SerializeField] bool Locked;

		public PCResourceDepositAsset Asset => DepositAsset;
		public PCResourceSet DepositResourcesList => Resources;

		/// <summary>True while a perk still keeps the deposits of this kind from being worked.</summary>
		public bool IsLocked() => Locked;

		/// <summary>Deposits of this kind grow back.</summary>
		public bool CanBeReplenished() => Asset && Asset.Data.Replenishable;
	}
}
