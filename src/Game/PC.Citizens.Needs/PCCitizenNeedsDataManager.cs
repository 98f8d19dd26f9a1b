namespace PC.Citizens.Needs
{
	/// <summary>The game's needs and statuses, and counts of the statuses citizens have.</summary>
	public class PCCitizenNeedsDataManager : PCManagerWithState<PCCitizenNeedsDataManagerState>
	{
		public PCCitizenStatusAssetSet StatusAssetSet = new PCCitizenStatusAssetSet();
		public PCCitizenNeedAssetSet NeedAssetSet = new PCCitizenNeedAssetSet();
	}
}
