/*
 * Backs a citizen portrait slot: the model bundles a citizen, an optional tribe and a visual
 * index. The view model derives tribe visibility, the emblem, a placeholder portrait and whether
 * the slot's idle-expeditor indicator is lit.
 */
using PC.Citizens;
using System.Linq;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	public class PCCitizenSimpleModel
    {
		public PCCitizen CitizenModel;
		public PCCitizenTribe CitizenTribeModel;
		public int CitizenVisualIndex;
    }

	public class PCCitizenSimpleViewModel : MVVMGenericDefaultViewModel<PCCitizenSimpleModel>
    {
        [Inject]
        private PCDefaults Defaults;
        [Inject]
        private PCCitizenManager CitizenManager;

        private PCCitizen CitizenModel => Model.CitizenModel;

        [MVVMBiding]
        public PCCitizenTribe TribeModel => Model.CitizenTribeModel;
		
        /// <summary>
        /// Relies on the tribe type's implicit bool conversion, so this is always the inverse of
        /// ShowTribeVisuals.
        /// </summary>
        [MVVMBiding]
        public bool HideTribeVisuals => !TribeModel;
        
        [MVVMBiding]
        public bool ShowTribeVisuals => TribeModel;

        [MVVMBiding]
        public int CitizenVisualIndex => Model.CitizenVisualIndex;

        [MVVMBiding]
        public bool CheckForAvailableIdleExpeditors
		{
            get
            {
                int idleExpeditors = CitizenManager.GetIdleCitizenCount();

                // Index 0 needs at least 3 idle citizens, index 1 at least 2 and index 2 at least
                // 1; with 2 idle, slots 1 and 2 are lit and slot 0 is not, and any other index is
                // never lit.
                switch(CitizenVisualIndex)
				{
                    case 0:
                        if(idleExpeditors >= 3) return true;
                        break;

                    case 1:
                        if (idleExpeditors >= 2) return true;
                        break;

                    case 2:
                        if (idleExpeditors >= 1) return true;
                        break;

                    default:
                        break;
                }

                return false;
            }
		}

        /// <summary>
        /// Prefers the tribe from the model and falls back to the citizen's own tribe; null when
        /// neither is set.
        /// </summary>
        [MVVMBiding]
        public Sprite CitizenTribeIcon => TribeModel != null ? TribeModel.EmblemIcon : (CitizenModel != null ? CitizenModel.Tribe.EmblemIcon : null);

        [MVVMBiding]
        public Sprite NoNameCitizenPortrait
        {
            get
            {
                var noNameCitizensPortraitList = Defaults.NoNameCitizensVisualDefinition.NoNameCitizensPortraitsList;
                // Returns null when the index is past the end of the portrait list.
                if (noNameCitizensPortraitList.Count <= CitizenVisualIndex)
                    return null;

                return noNameCitizensPortraitList.ElementAt(CitizenVisualIndex);
            }
        }
    }
}
