using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>
	/// An ideology as one tribe holds it, and how strongly (0 to 2); named after its ideology's id, as
	/// the game makes it.
	/// </summary>
	public class PCCitizenIdeologyInstance : VMSerializableScriptableObject
	{
		[SerializeField] PCCitizenIdeology Ideology;
		[field: SerializeField] public int Value { get; private set; }

		public bool ShouldBeDisplayedAsMain => Ideology.ShouldBeDisplayedAsMain;

		void Awake()
		{
			if (Ideology) name = Ideology.GetId();
		}

		public Sprite GetIcon() => Ideology.Asset.GetIcon;

		public string GetName() => Ideology.Asset.GetLocalizedName();

		public string GetDescription() => Ideology.Asset.GetLocalizedDescription();
	}
}
