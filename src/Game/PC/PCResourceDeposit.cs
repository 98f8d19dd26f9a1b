using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A kind of deposit (a copper vein, a fish shoal): its asset and the resources it holds.</summary>
	public class PCResourceDeposit : VMAsset
	{
		[SerializeField] PCResourceDepositAsset DepositAsset;
		[SerializeField] PCResourceSet Resources;

		public PCResourceDepositAsset Asset => DepositAsset;
		public PCResourceSet DepositResourcesList => Resources;
	}
}
