/*
 * Builds the icons for one tribe's status category: the category's own icon plus one icon for each
 * status the tribe's citizens have activated in that category, each looked up through the injected
 * needs data manager.
 */
using PC.Citizens;
using PC.Citizens.Needs;
using UnityEngine;
using System.Collections.Generic;
using VM.MVVM;
using Zenject;

namespace PC
{
    [MVVMBiding]
    public class PCCitizenTribeNeedModelView : MonoBehaviour
    {
        [Inject] PCCitizenNeedsDataManager NeedsDataManager;

        PCCitizenNeedAsset NeedAsset;
        List<Sprite> _StatusIcons = new List<Sprite>();
        Sprite _Icon;

        public void Set(PCCitizenTribe citizenTribe, PCCitizenStatusCategoryAsset category) 
        {
            _Icon = category.GetIcon;
            List<string> statuses = citizenTribe.TribeCitizensManager.GetAllActivatedStatusesForCategory(category.Data.ID);

            // StatusIcons returns this same list instance, so a later Set changes what earlier
            // callers hold.
            _StatusIcons.Clear();

            foreach (var status in statuses)
            {
                _StatusIcons.Add(NeedsDataManager.StatusAssetSet.GetCategory(status).GetIcon);
            }
        }

        public List<Sprite> StatusIcons => _StatusIcons;
        public Sprite NeedIcon => _Icon;
    }
}
