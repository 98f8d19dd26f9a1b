/*
 * Exposes one citizen status category to UI bindings: how many citizens of the tribe from the
 * linked tribe view model have statuses in that category, out of the tribe size, plus the
 * category's name, description, icon and an optional building hyperlink. Counts are read from the
 * need data manager's state each time the binding is read.
 */
using PC;
using PC.Citizens;
using PC.Citizens.Needs;
using PC.Hyperlinks;
using UnityEngine;
using VM.MVVM;
using Zenject;
using PC.Extensions;

public class PCCitizenStatusViewModel : MVVMGenericDefaultViewModel<PCCitizenStatusInstance>
{
	[Inject] private PCCitizenManager CitizenManager;
	[Inject] private PCUICommonVisualDefinition VisualDefinition;
	[Inject] private PCBuildingManager BuildingManager;
	
	[SerializeField] public PCCitizenTribeViewModel TribeViewModel;

	[MVVMBiding] public string AffectedCitizen
	{
		get
		{
			if(Model == null || TribeViewModel.Tribe == null)
			{
				return "";
			}
			
			// Only positive-type status counts are looked up. A category absent from the result
			// reads as "0", while a missing model or tribe gives an empty string.
			if( CitizenManager.NeedDataManager.GetState().GetStatusesInCategoryCountByType( TribeViewModel.Tribe.Citizens, PCDataCitizenStatusesCategoriesTuple.EType.Positive )
				.TryGetValue( Model.CategoryAsset, out var statusesInCategoryCount ) )
			{
				return statusesInCategoryCount.TotalCount.ToString();
			}
			return "0";
		}
	}

	[MVVMBiding] public string TotalCitizen => TribeViewModel.Tribe.Citizens.Count.ToString();

	// any cap x/x
	[MVVMBiding] public string EventEffectCapString => "/" + TotalCitizen;

	[MVVMBiding] public string StatusName => Model.LocalizedName ?? "";
	[MVVMBiding] public string StatusDescription => Model.CategoryAsset.Data.DescriptionKey.GetTranslationFromId() ?? "";
	[MVVMBiding] public PCCitizenStatusCategoryAsset CategoryAsset => Model.CategoryAsset;
	[MVVMBiding] public Sprite StatusIcon => CategoryAsset.GetIcon;
	
	/// <summary>
	/// Yields a default pair when the category names no building ID or no building with that ID is
	/// found; otherwise the building supplies the hyperlink data.
	/// </summary>
	[MVVMBiding] public System.Collections.Generic.KeyValuePair<PCHyperlinkAsset, string> HyperlinkData => HyperlinkEntityId.IsNullOrEmpty() || BuildingManager.TryGetBuilding( HyperlinkEntityId, out var building ) == false ? default : building.GetHyperlinkData();
	string HyperlinkEntityId => CategoryAsset.Data.HyperlinkBuildingID;
}
