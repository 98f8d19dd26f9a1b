using VM;

namespace PC.Tokens
{
	/// <summary>A token an expedition brings back (a find, an illness): its content asset.</summary>
	public class PCToken : VMSerializableScriptableObject
	{
		public PCTokenAsset Asset;
	}
}
