// Stand-in for the VM framework's content asset: an asset with an id (its own name unless the file
// gives one); GetData() is the asset that holds its data, the asset itself for a plain one.
namespace VM
{
	public class VMAsset : VMSerializableScriptableObject
	{
		public string ID;

		public string GetId() => string.IsNullOrEmpty(ID) ? name : ID;

		public virtual VMAsset GetData() => this;
	}
}
