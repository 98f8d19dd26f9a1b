/*
 * Main menu view model: on enable it picks a save for the Continue feature, shows the
 * main-menu-only icons and refreshes; on disable it hides those icons and refreshes again.
 */
using System.Linq;
using PC.Conditions;
using VM;
using VM.MVVM;
using Debug = System.Diagnostics.Debug;
using Zenject;

namespace PC.ViewModels
{
	/// <summary>
	/// This ViewModel manages the Main Menu panel.
	/// </summary>
	public class PCMainMenuViewModel : MVVMViewModel
	{	
		[Inject]		    protected VMSerializableScriptableObject.VMGenericFactory GenericFactory;
		[MVVMBidingAttribute] public bool   ShowPcSpecificElements { get; private set; } = true;
		[Inject] public VMSaveLoadSettings Settings;
		[Inject] public IGameManager GameManager;

		[MVVMBidingAttribute] public string LatestSaveId
		{
			get;
			set;
		}
		[MVVMBidingAttribute] public bool IsLoadPossible { get { return LatestSaveId != ""; } }
		[MVVMBidingAttribute] public bool ShowMainMenuSpecificIcons { get; set; }

		private void OnEnable()
		{
			CheckIfAnySaveExistsAndSetLatestAsContinueFeature();
			ShowMainMenuSpecificIcons = true;
			Set();
		}

		private void OnDisable()
		{
			// The flag is cleared and a refresh is raised so that bound icons hide even as the
			// menu is disabled.
			ShowMainMenuSpecificIcons = false;
			InvokeEventModelViewChanged();
		}

		public void Set()
		{
			InvokeEventModelViewChanged();
		}

		private void CheckIfAnySaveExistsAndSetLatestAsContinueFeature()
		{
			LatestSaveId = "";
			VMReadMetaCommand factory = GenericFactory.Create<VMReadMetaCommand>();
			// No dates are compared here: the first id returned with drop set to true becomes the
			// latest save. An empty list leaves "", so IsLoadPossible is false.
			var saveIds = factory.ListSaves(drop : true).ToList();
			if (!saveIds.IsNullOrEmpty())
			{
				LatestSaveId = saveIds.First();
			}
			Destroy(factory);
		}
		
		protected override bool IsModelNotNull()
		{
			return true;
		}

	}
}
