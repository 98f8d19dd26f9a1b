// Stand-in for the VM framework's content asset with a data record (VMAsset<T>): Data is the record
// the game's tables fill.
namespace VM
{
	public class VMAsset<T> : VMAsset where T : new()
	{
		public T Data = new T();
	}
}
