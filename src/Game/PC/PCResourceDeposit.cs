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

		public bool IsLocked() => Locked;
	}
}
