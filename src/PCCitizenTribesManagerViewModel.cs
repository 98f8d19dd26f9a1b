/*
 * Exposes the citizen manager's tribes to UI bindings, filtered to those that currently have
 * citizens, plus the idle citizen count wrapped in brackets. Set runs from Awake when SetOnAwake
 * is ticked, or from callers who may pass a different manager. It registers the game-ready
 * callback, hooks the manager state's active-tribes event so any change re-runs Set, and raises
 * the view-changed event so bindings re-read the properties. The properties query the manager on
 * every read, so nothing is cached here.
 */
using PC.Citizens;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC
{
    [MVVMBiding]
    public class PCCitizenTribesManagerViewModel : MVVMViewModel
    {
        [Inject]
        PCCitizenManager _CitizenManager;

        [Inject]
        IGameManager GameManager;

        [SerializeField]
        private bool SetOnAwake;

        private bool Initialized = false;

        private void Awake()
        {
            if (SetOnAwake)
            {
                Set();
            }
        }

        private void Initialize()
        {
            if (!GameManager.IsGameReadyToPlay())
            {
                GameManager.EventGameReadyToPlay += OnGameReadyToPlay;
                return;
            }

            OnGameReadyToPlay();
        }
        /// <summary>
        /// Detaches itself from the ready event and sets Initialized once; later calls return at
        /// the guard.
        /// </summary>
        private void OnGameReadyToPlay()
        {
            GameManager.RemoveOnGameReadyToPlayListenerIfWasInvoked(OnGameReadyToPlay);

            if (Initialized) return;

            Initialized = true;
        }

        /// <summary>
        /// A non-null argument replaces the injected manager before binding, so the event is hooked
        /// on the new manager's state; null keeps the current manager.
        /// </summary>
        public void Set(PCCitizenManager citizenManager = null)
        {
            Initialize();
            if (citizenManager != null)
            {
                _CitizenManager = citizenManager;
            }
            BindToEvents();

            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public List<PCCitizenTribe> ActiveTribes => Tribes.Where(t => t.Citizens.Count > 0).ToList();
        PCCitizenManager CitizenManager => _CitizenManager;
        List<PCCitizenTribe> Tribes => CitizenManager.GetTribes();

        [MVVMBiding]
        public string TotalIdleCitizenWithBrackets =>
            "(" + CitizenManager.GetIdleCitizenCount().ToString() + ")";

        private void BindToEvents()
        {
            // Removing before adding keeps a single subscription, since each Refresh calls Set
            // again and would otherwise stack another handler every time.
            CitizenManager.GetState().EventNonSerializedActiveTribesChanged -= Refresh;
            CitizenManager.GetState().EventNonSerializedActiveTribesChanged += Refresh;
        }
        private void UnbindFromEvents()
        {
            CitizenManager.GetState().EventNonSerializedActiveTribesChanged -= Refresh;
        }
        private void OnDestroy()
        {
            if (GameManager != null)
                GameManager.EventGameReadyToPlay -= OnGameReadyToPlay;

            UnbindFromEvents();
        }

        /// <summary>
        /// These overloads let Set serve as a handler for events with zero, one or two parameters;
        /// the arguments are ignored.
        /// </summary>
        private void Refresh() => Set();

        private void Refresh(PCCitizenTribe a) => Set();

        private void Refresh(PCCitizenTribe __, int a) => Set();

        /// <summary>
        /// Reports a model as present in every case, since the data is read from the injected
        /// manager.
        /// </summary>
        protected override bool IsModelNotNull()
        {
            return true;
        }
    }
}
