/*
 * Backs the game-over screen: on enable it scans the metadata of every listed save for the newest
 * creation date, loads the screen's sprite, and then asks the view to refresh its bindings. The
 * chosen save id is exposed for binding and is passed to EventLoadLastSaveClicked when the load
 * action is used. The sprite is loaded on enable and released on disable, with this view model as
 * the holder in both calls, so the two pair up across each enable cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Conditions;
using PC.ContentUnit;
using PC.GameEvents;
using VM;
using VM.MVVM;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Debug = UnityEngine.Debug;

namespace PC.ViewModels
{
	/// <summary>
	/// This ViewModel manages the Game Over screen
	/// </summary>
	public class PCGameOverViewModel : MVVMViewModel
	{	
		[Inject]		    protected VMSerializableScriptableObject.VMGenericFactory GenericFactory;
		[MVVMBidingAttribute] public bool   ShowPcSpecificElements { get; private set; } = true;
		[Inject] public VMSaveLoadSettings Settings;
		[Inject] private      IGameManager GameManager;
		[Inject] private      PCContentUnitManager    ContentUnitManager;
		[Inject] private      PCCitizenManager        CitizenManager;
		[Inject] private      PCGameEventsManager     GameEventsManager;

		public UnityEvent<string> EventLoadLastSaveClicked;
		[SerializeField] private VMResourceObject GameOverGraphic;
		[MVVMBidingAttribute] 
		public Sprite LoadedGraphic { get;	private set; }
		[MVVMBidingAttribute] public string LatestSaveId
		{
			get;
			set;
		}
		/// <summary>
		/// The empty string means "no save found"; the scan on enable sets LatestSaveId, and null
		/// before the first enable also reads as loadable here.
		/// </summary>
		[MVVMBidingAttribute] public bool IsLoadPossible { get { return LatestSaveId != ""; } }
		[MVVMBidingAttribute] 
		public string EndGameString
		{
			// Read from the content unit state on every access under a fixed id, so the text
			// follows whatever content is currently registered for it.
			get { return ContentUnitManager.GetState().ContentForId("FloodlandEnding"); }
		}

		/// <summary>
		/// A null GameOverGraphic leaves LoadedGraphic unset. Otherwise the item is loaded with
		/// this object as the key that ReleaseGraphic later releases.
		/// </summary>
		private void LoadGraphic()
	    {
	        if(GameOverGraphic == null )
	            return;
	        GameOverGraphic.LoadItem<Sprite>(this);
	        LoadedGraphic = GameOverGraphic.GetLoadedObject<Sprite>();
	    }
	    
	    private void ReleaseGraphic() {
	        if(GameOverGraphic != null)
	            GameOverGraphic.ReleaseItem(this);
	    }
		
		private void OnEnable()
		{
			// The scan and the sprite load run before Set, so the refresh it raises already sees
			// the final LatestSaveId and LoadedGraphic.
			CheckIfAnySaveExistsAndSetLatestAsContinueFeature();
	        LoadGraphic();
			Set();
		}

		private void OnDisable()
		{
	        ReleaseGraphic();
		}

		public void Set()
		{
			InvokeEventModelViewChanged();
		}

		public void InvokeEventLoadLastSaveClicked()
		{
			EventLoadLastSaveClicked?.Invoke(LatestSaveId);
		}
		
		private void CheckIfAnySaveExistsAndSetLatestAsContinueFeature()
		{
			LatestSaveId = "";
			VMReadMetaCommand factory = GenericFactory.Create<VMReadMetaCommand>();
			List<string> saveIds = factory.ListSaves(drop : false).ToList();
			// The start value is the default DateTime, tick 0. Any save with a positive tick count
			// beats it, and because the comparison is strict, the first listed save wins a tie.
			DateTime latestDate = new DateTime();
			latestDate = default;
			
			foreach( string saveId in saveIds)
			{
				VMSerializationSaveDataMeta saveData = factory.Run(saveId);
				// A save whose metadata cannot be read is logged and skipped. A save without the
				// creation-date key is skipped silently. If no save qualifies, LatestSaveId stays
				// "" and IsLoadPossible is false.
				if(  saveData == null)
				{
					Debug.LogError("Corrupted save: " + saveId);
				} else if ( saveData.Meta.ContainsKey(Settings.MetaKeyCreationDate))
				{
					// The stored date is a tick count kept as text. long.Parse throws on any value
					// that is not an integer.
					DateTime thisSaveDate = new DateTime(long.Parse(saveData.Meta[Settings.MetaKeyCreationDate]));
					if ( thisSaveDate > latestDate)
					{
						latestDate = thisSaveDate;
						LatestSaveId = saveId;
					}
				}
			}
			// The read command is only needed for this scan, so it is destroyed as soon as the
			// loop ends.
			Destroy(factory);
		}
		
		protected override bool IsModelNotNull()
		{
			return true;
		}

	}
}
