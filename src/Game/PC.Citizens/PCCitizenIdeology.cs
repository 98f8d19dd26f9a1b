using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>An ideology that tribes hold (new or old world, liberty or autocracy).</summary>
	public class PCCitizenIdeology : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCCitizenIdeologyAsset Asset { get; private set; }
	}
}
