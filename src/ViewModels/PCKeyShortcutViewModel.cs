/*
 * Displays the key bound to a named input action, which it finds by name among the injected input
 * manager's customizable actions. Setup runs on enable through Set, which resolves the binder,
 * refreshes the view and resubscribes to the manager's show-shortcuts button events. Pressing that
 * button shows the label and releasing it hides it again, unless showing is forced. OnDisable
 * drops the subscriptions.
 */
using PC.PCInput;
using VM;
using VM.MVVM;
using Zenject;
using UnityEngine;

namespace PC.ViewModels
{
    [MVVMBiding]
    public class PCKeyShortcutViewModel : MVVMViewModel
    {
        /// <summary>
        /// Name used to find the correct binder. Must be the exact same name as the one in InputManager! 
        /// </summary>
        [SerializeField] string KeyShortcutName = "";
        [SerializeField] bool ForceAlwaysShowingKeyShortcut;

        [Inject] private IInputManager InputManager;

        public PCInputActionBindingHelper KeyShortcutBinder;

        [MVVMBiding] 
        public string KeyShortcutLabel
        {
            get
            {
                if (KeyShortcutBinder == null)
                    return "";

                return KeyShortcutBinder.CurrentKeyCodePrimary.ToString();
            }
        }
        
        /// <summary>
        /// True only between the show-shortcuts button going down and coming up.
        /// </summary>
        private bool ShowKeyShortcutLabelOnKey;

        [MVVMBiding]
        public bool ShowKeyShortcutLabel
        {
            get
            {
                // Visible only when forced or while the button is held, and then only if a binder
                // was found and its primary key is not KeyCode.None.
                if (ForceAlwaysShowingKeyShortcut || ShowKeyShortcutLabelOnKey)
                {
                    if (!KeyShortcutName.IsNullOrEmpty() && KeyShortcutBinder != null)
                    {
                        return KeyShortcutBinder.CurrentKeyCodePrimary != KeyCode.None;
                    }
                }

                return false;
            }
        }

        private void OnEnable()
        {
            Set();
        }

        public void Set()
        {
            // The lookup runs only while no binder is assigned, so an existing binder is kept. If
            // the lookup returns null, the label stays empty and hidden.
            if (!KeyShortcutName.IsNullOrEmpty() && KeyShortcutBinder == null)
            {
                KeyShortcutBinder = InputManager.CustomizableActionsAndMapCategories.Find(a => a.ActionName == KeyShortcutName);
            }

            InvokeEventModelViewChanged();
            // Unbinding first keeps repeated Set calls from attaching the handlers twice.
            UnbindFromEvents();
            BindToEvents();
        }

        private void BindToEvents()
        {
            InputManager.EventShowKeyShortcutsButtonDown += ShowKeyShortcutIfPossible;
            InputManager.EventShowKeyShortcutsButtonUp += HideKeyShortcuts;
        }

        private void UnbindFromEvents()
        {
            InputManager.EventShowKeyShortcutsButtonDown -= ShowKeyShortcutIfPossible;
            InputManager.EventShowKeyShortcutsButtonUp -= HideKeyShortcuts;
        }

        private void ShowKeyShortcutIfPossible()
        {
            ShowKeyShortcutLabelOnKey = true;
            InvokeEventModelViewChanged();            
        }

        private void HideKeyShortcuts()
        {
            ShowKeyShortcutLabelOnKey = false;
            InvokeEventModelViewChanged();
        }

        private void OnDisable()
        {
            UnbindFromEvents();
        }

        protected override bool IsModelNotNull()
        {
            return true;
        }
    }
}
