using System.Collections.Generic;
using System.Linq;
using ModestTree;
using Sirenix.Utilities;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
#if UNITY_EDITOR
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
#endif
    public class PCResourceCategoryViewModel : MVVMGenericDefaultViewModel<PCResourceUiCategoryAsset>
    {
        [Inject] private PCResourceManager ResourceManager;

        [MVVMBiding] public string CategoryName => Model.Data.Name;

        [MVVMBiding]
        public List<PCResource> Resources =>
            ResourceManager.RuntimeStateList.Where(resource => resource.Category == Model).ToList();

        [MVVMBiding] public bool CategoryHasEntries => !ValuesByActiveResources.IsEmpty();

        [MVVMBiding]
        public List<KeyValuePair<PCResource, int>> ValuesByActiveResources => ResourceManager.RuntimeStateList
            .Where(resource =>
                resource.Category == Model && resource.Asset.ShowInResourceSummaryView && !resource.IsLocked())
            .Select(resource => new KeyValuePair<PCResource, int>(resource,
                ResourceManager.GetResourceAmount(resource.GetId()))).ToList();
    }
}
