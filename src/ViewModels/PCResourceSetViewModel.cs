/*
 * Binds a resource set's per-resource values and emptiness to the view, re-raising the
 * view-changed event whenever the set reports a removed resource.
 */
using System.Linq;
using System.Collections.Generic;
using VM.MVVM;
using UnityEngine;

namespace PC.ViewModels {
	public class PCResourceSetViewModel : MVVMGenericDefaultViewModel<PCResourceSet> {
		
		[MVVMBiding]
		public Dictionary<PCResource, int> ValueByResource { get { return Model?.GetValueByResourceData(); } }
		
		[MVVMBiding]
		public bool IsEmpty {
			get {
				var valueByResource = ValueByResource;
				return valueByResource == null || !valueByResource.Any();
			}
		}

		public void Refresh() {
			InvokeEventModelViewChanged();
		}

		/// <summary>
		/// Unsubscribes from the previous model before subscribing to the new one, so re-setting a
		/// model doesn't stack duplicate handlers.
		/// </summary>
		public override void Set(PCResourceSet resourceSet) {
			if (Model != null) {
				Model.EventNonSerializedResourceRemoved -= HandleResourceRemovedFromSet;
			}
			if (resourceSet != null) {
				resourceSet.EventNonSerializedResourceRemoved += HandleResourceRemovedFromSet;
			}

			base.Set(resourceSet);
		}

		/// <summary>
		/// Unsubscribes before clearing Model, because afterwards the old set would be unreachable
		/// yet still trigger Refresh.
		/// </summary>
		private void OnDisable() {
			if (Model != null) {
				Model.EventNonSerializedResourceRemoved -= HandleResourceRemovedFromSet;
			}
			Model = null;
		}

		private void HandleResourceRemovedFromSet(PCResource resource) {
			Refresh();
		}

	}
}
