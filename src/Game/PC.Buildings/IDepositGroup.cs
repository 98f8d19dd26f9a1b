using System;

namespace PC.Buildings
{
	/// <summary>Deposits worked together; tells when the group is disposed of.</summary>
	public interface IDepositGroup
	{
		event Action<PCDepositGroup> EventGroupDisposed;
	}
}
