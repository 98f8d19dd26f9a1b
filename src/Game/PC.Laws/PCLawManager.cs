namespace PC.Laws
{
	/// <summary>The city's laws.</summary>
	public class PCLawManager : PCManagerWithState<PCLawManagerState>
	{
		public PCLawAssetSet LawAssetSet = new PCLawAssetSet();

		public PCLawAssetSet GetLawAssetSet() => LawAssetSet;
	}
}
