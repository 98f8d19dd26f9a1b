namespace PC.ViewModels
{
	/// <summary>The building info card's part that tells whether the mode shown employs workers.</summary>
	public partial class PCBuildingInfoViewModel
	{
		/// <summary>The mode shown has worker slots.</summary>
		private bool IsWorkplace => FunctionForInfo && FunctionForInfo.GetWorkforceSlots() > 0;
	}
}
