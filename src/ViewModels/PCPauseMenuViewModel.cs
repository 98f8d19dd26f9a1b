/*
 * Pause menu view model: saving is offered only while no game event is current, and AnySaves lists
 * the saves afresh on each read.
 */
using System.Collections.Generic;
using System.Linq;
using PC.GameEvents;
using VM;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	/// <summary>
	/// ViewModel for PauseMenu. Any special conditions can be toggled here.
	/// </summary>
	public class PCPauseMenuViewModel : MVVMViewModel
	{
		[MVVMBidingAttribute]
		public bool ShowPcSpecificElements { get; private set; } = true;
		
		[Inject]		    protected VMSerializableScriptableObject.VMGenericFactory GenericFactory;
		[Inject]		    protected PCGameEventsManager GameEventsManager;

		[MVVMBidingAttribute] public bool IsSaveGameAvailable
		{
			get
			{
				return ( GameEventsManager.GetState().GameEventsSelectionController.CurrentEvent == null );
			}
		}
		
		[MVVMBidingAttribute] public bool AnySaves
		{
			get
			{
				// Each read creates a read-meta command, lists the saves and destroys the command
				// again, so the cost is paid on every binding refresh.
				VMReadMetaCommand factory = GenericFactory.Create<VMReadMetaCommand>();
				List<string> saveIds = factory.ListSaves(drop : false).ToList();
				Destroy(factory);
				return !saveIds.IsNullOrEmpty();
			}
		}

		private void OnEnable()
		{
			Set();
		}

		public void Set()
		{
			InvokeEventModelViewChanged();
		}
		
		protected override bool IsModelNotNull()
		{
			return true;
		}
	}
}
