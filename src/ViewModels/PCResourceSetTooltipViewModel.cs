/*
 * Exposes a resource set's per-resource values for tooltip binding, and releases the model when
 * destroyed.
 */
using System.Collections.Generic;
using VM.MVVM;

namespace PC.ViewModels {
	public class PCResourceSetTooltipViewModel : MVVMGenericDefaultViewModel<PCResourceSet> {
		[MVVMBiding]
		public Dictionary<PCResource, int> ValueByResource { get { return Model?.GetValueByResourceData(); } }

		private void OnDestroy() {
			Model = null;
		}

    }
}
