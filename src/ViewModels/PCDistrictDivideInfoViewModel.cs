/*
 * Shows district-divide info text in a window that appears only when the model asks for it and the
 * law state makes district administration available. The model raises ModelPropertiesChanged on
 * every property assignment, even when the value is unchanged, and the view model relays that as a
 * view refresh. Binding runs before base.Set, so the previous Model is unsubscribed first.
 */
using System;
using PC.Laws;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCDistrictDivideInfoViewModel : MVVMGenericDefaultViewModel<PCDistrictDivideInfoModel>
    {
        [MVVMBiding] public string InfoContent => Model.InfoContent;
        /// <summary>
        /// Both flags must hold, and the law flag is read fresh on each refresh.
        /// </summary>
        [MVVMBiding] public bool ShowInfoWindow => Model.ShowInfoWindow && LawManager.GetState().IsAvailableDistrictAdministration;

        [Inject] private PCLawManager LawManager;
        
        public override void Set(PCDistrictDivideInfoModel model)
        {
            BindToModel(model);
            base.Set(model);
        }

        void BindToModel(PCDistrictDivideInfoModel model)
        {
            if (model == null)
            {
                UnbindFromModel();
                Model = null;
                return;
            }
            // Rebinding the same instance is skipped so the handler is not subscribed twice.
            if (Model == model) return;
            UnbindFromModel();

            model.ModelPropertiesChanged += InvokeEventModelViewChanged;
        }

        void UnbindFromModel()
        {
            if(Model == null) return;
            
            Model.ModelPropertiesChanged -= InvokeEventModelViewChanged;
        }

        void OnDisable()
        {
            UnbindFromModel();
            // Clearing Model here means a re-enabled view needs a new Set before it can bind
            // again.
            Model = null;
        }
    }
    
    public class PCDistrictDivideInfoModel
    {
        public event Action ModelPropertiesChanged;

        private string _InfoContent;
        public string InfoContent
        {
            get => _InfoContent;
            set
            {
                _InfoContent = value;
                ModelPropertiesChanged?.Invoke();
            }
        }
        
        private bool _ShowInfoWindow;
        public bool ShowInfoWindow
        {
            get => _ShowInfoWindow;
            set
            {
                _ShowInfoWindow = value;
                ModelPropertiesChanged?.Invoke();
            }
        }
    }
}
