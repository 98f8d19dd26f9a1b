using System;

/// <summary>
/// The table record of a resource: its id and texts, where the bar shows it and how its daily use is
/// predicted.
/// </summary>
[Serializable]
public class PCDataGameResourcesTuple
{
	/// <summary>Named by the resource bar's aliases only.</summary>
	public enum EResourceCategories
	{
	}

	/// <summary>Named by the resource bar's aliases only.</summary>
	public enum EResourceSubCategories
	{
	}

	/// <summary>How the resource's consumption per day is predicted.</summary>
	public enum EPredictionMethod
	{
		None,
		SelfConsumptionOfPoison,
		SelfConsumptionOfReproducingResource,
		LawSuppression
	}

	public string ID;
	public string NameKey;
	public string Description;
	public string TooltipKey;
	/// <summary>"Key" puts the resource in the key row of the bar; "Human" makes it count people.</summary>
	public string ResourceCategory;
	public bool ShowOnBar;
	public string HyperlinkBuildingID;
	public EPredictionMethod PredictionMethod;
	/// <summary>The activity whose buildings make every citizen of a district use this resource.</summary>
	public string PredictionActivity;
	/// <summary>What one person uses a day under SelfConsumptionOfReproducingResource.</summary>
	public float PredictedUsage;
	public int RadioBroadcastingCost;
	public bool ProductionRangeRenewable;
	/// <summary>A basic resource is always listed in a scavenger camp's stock.</summary>
	public bool IsBasic;
}
