// Stand-in for the VM framework's typed user-preference key: the name a preference is stored under, and
// the type of its value.
namespace VM
{
	public class VMUserPrefsKey<T>
	{
		public readonly string Key;

		public VMUserPrefsKey(string key) => Key = key;
	}
}
