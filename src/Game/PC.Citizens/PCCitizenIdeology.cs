using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>
	/// An ideology that tribes hold (its id: NewWorld, OldWorld, Liberty or Autocracy); the world axis is
	/// the one shown first.
	/// </summary>
	public class PCCitizenIdeology : VMAsset
	{
		[field: SerializeField] public PCCitizenIdeologyAsset Asset { get; private set; }
		[field: SerializeField] public bool ShouldBeDisplayedAsMain { get; private set; }
	}
}
