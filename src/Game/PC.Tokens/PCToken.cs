using UnityEngine;
using VM;

namespace PC.Tokens
{
	/// <summary>A token picked up in a derelict: a disease or a find whose effect may strike on the way back.</summary>
	public class PCToken : VMSerializableScriptableObject
	{
		[SerializeField] PCTokenAsset TokenAsset;

		public PCTokenAsset Asset => TokenAsset;
	}
}
