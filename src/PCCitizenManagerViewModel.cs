/*
 * Provides city-wide citizen data to bound UI: tribe lists, active tribes and their leaders,
 * population and idle counts, and a selected tribe. Initialization waits until the game is ready
 * and then subscribes once to each tribe's CitizenCountUpdated. While enabled, it also listens to
 * per-tribe and free-citizen count events. Every such event goes through a Refresh overload to
 * Set, which reruns Initialize (a no-op once initialized) and raises a view change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using PC.Extensions;
using UnityEngine;
using VM;
using VM.MVVM;
using Zenject;

namespace PC
{
    [MVVMBiding]
    public class PCCitizenManagerViewModel : MVVMViewModel
    {
        [Inject] 
        private Citizens.PCCitizenManager _CitizenManager;

        [Inject]
        private IGameManager GameManager;

        /// <summary>
        /// When true, Awake calls Set, so the view model initializes without an outside caller.
        /// </summary>
        [SerializeField] 
        private bool SetOnAwake;

        /// <summary>
        /// When true, enabling the component picks a valid selected tribe if the current one is
        /// missing or no longer active.
        /// </summary>
        [SerializeField]
        private bool SetConsideredTribeOnEnable;

        private Citizens.PCCitizenTribe _TribeConsidered = null;
        
        /// <summary>
        /// Guards OnGameReadyToPlay so tribe subscriptions are added only once, although Set and
        /// Initialize run on every refresh.
        /// </summary>
        private bool Initialized;
        
        private void Awake()
        {
            if (SetOnAwake) Set();
        }

        void Initialize()
        {
            // If the game is not ready yet, the work is deferred to the ready event; otherwise it
            // runs immediately.
            if (!GameManager.IsGameReadyToPlay())
            {
                GameManager.EventGameReadyToPlay += OnGameReadyToPlay;
            }
            else
            {
                OnGameReadyToPlay();
            }
        }

        void OnDestroy()
        {
            // Detaches the ready listener in case the game never became ready while this object
            // lived.
            if(GameManager != null)
                GameManager.EventGameReadyToPlay -= OnGameReadyToPlay;

            // Skips unsubscribing when the manager state no longer exists, as OnDisable does.
            if (Initialized && CitizenManager != null && CitizenManager.GetState() != null)
            {
                foreach (Citizens.PCCitizenTribe tribeManager in CitizenManager.GetTribes())
                {
                    tribeManager.TribeCitizensManager.CitizenCountUpdated -= InvokeEventModelViewChanged;
                }
            }
        }

        void OnGameReadyToPlay()
        {
            // Removes itself from the ready event so later ready notifications do not call it
            // again.
            GameManager.RemoveOnGameReadyToPlayListenerIfWasInvoked(OnGameReadyToPlay);
            
            if (Initialized)
            {
                return;
            }

            Initialized = true;
            
            // Only tribes returned at this moment are subscribed; OnDestroy detaches from the
            // tribes returned then.
            foreach (Citizens.PCCitizenTribe tribeManager in CitizenManager.GetTribes())
            {
                tribeManager.TribeCitizensManager.CitizenCountUpdated += InvokeEventModelViewChanged;
            }
        }
        
        public void Set()
        {
            Initialize();
            // Raised even when Initialize has deferred its work, so bindings refresh with whatever
            // data is already available.
            InvokeEventModelViewChanged();
        }

        [MVVMBiding] 
        public Citizens.PCCitizenTribe TribeConsidered
        {
            get => _TribeConsidered;
            // Every assignment raises a view change, even if the same tribe is assigned again.
            set
            {
                _TribeConsidered = value;
                InvokeEventModelViewChanged();
            }
        }

        [MVVMBiding] 
        public Citizens.PCCitizenManager CitizenManager => _CitizenManager;
        
        [MVVMBiding] 
        public List<Citizens.PCCitizenTribe> Tribes => CitizenManager.GetTribes();
        
        [MVVMBiding]
        public List<Citizens.PCCitizenTribe>  ActiveTribesSortedByArriveTick => CitizenManager.GetActiveTribesListSortedByArriveTick();
        
        /// <summary>
        /// A tribe counts as active when it has at least one citizen; a new list is built on each
        /// read.
        /// </summary>
        [MVVMBiding]
        public List<Citizens.PCCitizenTribe>  ActiveTribes => Tribes.Where(t => t.Citizens.Count > 0).ToList();
        
        [MVVMBiding]
        public List<Citizens.PCCitizenLeader> ActiveTribeLeaders => ActiveTribes.Select(t => t.TribeLeader).ToList();
        
        [MVVMBiding]
        public List<Citizens.PCCitizenLeader> TribeLeaders => Tribes.Select(t => t.TribeLeader).ToList();

        
        [MVVMBiding]
        public string TotalPopulation =>  CitizenManager.GetTotalCitizenCount().ToString();

        [MVVMBiding]
        public bool AnyIdleCitizensAvailable => CitizenManager.GetIdleCitizenCount() > 0;
        
        [MVVMBiding]
        public string TotalIdleCitizen
        {
            get
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "Count", CitizenManager.GetIdleCitizenCount().ToString() }
                };
                return LocalizationStaticKeys.CITIZEN_IdleCitizenCountText.GetTranslationFromId(parameters);
                
                
            }
        }
        
        [MVVMBiding]
        public string TotalIdleCitizenWithBrackets =>  "(" +  CitizenManager.GetIdleCitizenCount().ToString() + ")";

        void OnEnable()
        {
            
            
                // Each event is routed to the Refresh overload that matches its signature; all of
                // them just call Set.
                CitizenManager.GetTribes().ForEach((tribe) =>
                {
                    tribe.EventCitizenCountChanged += Refresh;
                });

                CitizenManager.GetState().EventFreeCitizenCountChanged += Refresh;

            if (!SetConsideredTribeOnEnable)
                return;
            
            // Falls back to the first tribe in the arrive-tick ordering, or null when no tribe is
            // active.
            if (!TribeConsidered || (!ActiveTribes.Contains(TribeConsidered)))
            {
                TribeConsidered = ActiveTribesSortedByArriveTick.FirstOrDefault();
            }
        }
        
        void OnDisable()
        {

            // Unsubscribing is skipped when the manager state no longer exists.
            if ((CitizenManager.GetState()))
            {
                CitizenManager.GetTribes().ForEach((tribe) =>
                {
                    tribe.EventCitizenCountChanged -= Refresh;
                });

                CitizenManager.GetState().EventFreeCitizenCountChanged -= Refresh;
            }
        }
        

    /// <summary>
    /// The three overloads exist only to match different event signatures; their arguments are
    /// discarded.
    /// </summary>
    private void Refresh() => Set();
    
        private void Refresh(Citizens.PCCitizenTribe a) => Set();

        private void Refresh(Citizens.PCCitizenTribe _,int a) => Set();

        /// <summary>
        /// This view model has no model object, so it always reports one as present.
        /// </summary>
        protected override bool IsModelNotNull()
        {
            return true;
        }
    }
}
