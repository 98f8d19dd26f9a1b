using System;
using PC.Extensions;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A resource's running state: how much the city holds (some of it reserved), its storage limit and
	/// whether it is unlocked yet. Its content is its asset.
	/// </summary>
	public class PCResource : VMSerializableScriptableObject
	{
		[SerializeField] PCResourceAsset ResourceAsset;
		[SerializeField] int Value;
		[SerializeField] int Reserved;
		[SerializeField] int Limit;
		[SerializeField] bool Locked;
		/// <summary>The resource that takes over what this one can't cover of its consumption.</summary>
		[SerializeField] PCResource ComplementaryResource;

		/// <summary>Set from the other side: the resource whose unmet need this one covers.</summary>
		PCResource ComplementOf;

		public event Action<PCResource> ValueChanged;
		public event Action<(PCResource, int)> EventNonSerializedValueChanged;
		public event Action EventNonSerializedDailyProductionChanged;
		public event Action<PCResource> EventNonSerializedResourceUnlocked;

		public PCIntChangedEvent ResourceChangedEvent { get; } = new PCIntChangedEvent();

		public PCResourceAsset Asset => ResourceAsset;
		public PCResourceAsset Data => ResourceAsset;
		public PCResourceUiCategoryAsset Category => ResourceAsset ? ResourceAsset.Category : null;
		public Sprite Icon => ResourceAsset.Icon;
		public string GetName => ResourceAsset.Data.NameKey.GetTranslationFromId();
		public string GetNameKey => ResourceAsset.Data.NameKey;
		public int ResourceLimit => Limit;
		public float PredictedUsage => ResourceAsset.Data.PredictedUsage;

		void OnEnable()
		{
			if (ComplementaryResource)
			{
				ComplementaryResource.ComplementOf = this;
			}
		}

		public string GetId() => ResourceAsset.Data.ID;

		public int GetResourceValue() => Value;

		public int GetReservedValue() => Reserved;

		public int GetResourceValueWithoutReserved() => Value - Reserved;

		public void SetResourceValue(int value)
		{
			Value = value;
			ValueChanged?.Invoke(this);
			EventNonSerializedValueChanged?.Invoke((this, Value));
			ResourceChangedEvent.Invoke(Value);
		}

		/// <summary>Adds the amount to the stock (takes away a negative one).</summary>
		public void ChangeResourceValue(int amount) => SetResourceValue(Value + amount);

		public bool IsLocked() => Locked;

		public void Unlock()
		{
			if (!Locked) return;
			Locked = false;
			EventNonSerializedResourceUnlocked?.Invoke(this);
		}

		public bool IsHumanTypeResource() => ResourceAsset.Data.ResourceCategory == "Human";

		public bool IsHumanCategory() => Category && Category.GetData().GetId() == "Human";

		/// <summary>True for a resource that covers another one's unmet need; gives that one.</summary>
		public bool IsComplementaryResource(out PCResource needingResource)
		{
			needingResource = ComplementOf;
			return needingResource;
		}

		public bool HasNeedComplementaryResource() => ComplementaryResource;
	}
}
