/*
 * Exposes a list of trait instances as the model. AnyTraitInstances is false both for a null list
 * and for an empty one.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Traits;
using UnityEngine;
using VM.MVVM;

/// <summary>
/// UI for Traits
/// </summary>
namespace PC.ViewModels
{
	public class PCTraitInstancesViewModel : MVVMGenericDefaultViewModel<List<PCTraitInstance>>
	{
		[MVVMBidingAttribute] public List<PCTraitInstance> TraitInstances { get { return Model; } }
		[MVVMBidingAttribute] public bool AnyTraitInstances { get { return TraitInstances != null && TraitInstances.Any(); } }
	}
}
