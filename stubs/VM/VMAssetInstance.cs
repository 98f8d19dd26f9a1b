// Stand-in for the VM framework's VMAssetInstance: the game's running copy of a content asset; Asset is
// the asset it was made from and Data that asset's record.
using UnityEngine;

namespace VM
{
	public class VMAssetInstance<TAsset, TData, TInstance> : VMSerializableScriptableObject
		where TAsset : VMAsset<TData> where TData : new() where TInstance : VMAssetInstance<TAsset, TData, TInstance>
	{
		[field: SerializeField] public TAsset Asset { get; private set; }

		public TData Data => Asset.Data;
	}
}
