using System;
using System.Collections.Generic;
using PC.Extensions;
using UnityEngine;
using VM;

namespace PC.Traits
{
	/// <summary>
	/// A trait in play: its name, icon and colour, where it comes from, what its effect does and the ids
	/// it targets with a value for each, what it belongs to, whether it is active and its conditions
	/// hold, where it shows; tells when its strength changes.
	/// </summary>
	public class PCTraitInstance : VMSerializableScriptableObject
	{
		public PCDataTraitsTuple.EFunctionalType FunctionalType;
		public PCDataTraitsTuple.EEntityType EntityType;
		/// <summary>The ids of what the effect applies to (skills, buildings...).</summary>
		public List<string> TargetIDs = new List<string>();
		/// <summary>The effect's value for each target id, at the same index.</summary>
		public List<int> IntValues = new List<int>();
		/// <summary>More ids the effect names (the buildings whose deposits it refills...).</summary>
		public List<string> StringValues = new List<string>();
		/// <summary>The effect's fractional values, such as a multiplier.</summary>
		public List<float> FloatValues = new List<float>();
		[field: SerializeField] public string NameKey { get; private set; }
		[SerializeField] string MechDescKey;
		[field: SerializeField] public Sprite Icon { get; private set; }
		[field: SerializeField] public Color Color { get; private set; } = Color.white;
		[field: SerializeField] public ETraitActivatorType Owner { get; private set; }
		[field: SerializeField] public bool IsActivated { get; private set; } = true;
		public bool ConditionsFulfilled;
		[field: SerializeField] public bool IsHidden { get; private set; }
		[field: SerializeField] public bool HideInTribeSummary { get; private set; }
		/// <summary>The trait this one is part of, if any.</summary>
		[SerializeField] PCTraitInstance Parent;

		public event Action EventNonSerializedQuotientUpdated;

		/// <summary>What the trait does, in the words of the game's mechanics.</summary>
		public string LocalizedMechDesc => MechDescKey.GetTranslationFromId();

		public bool HasParent() => Parent;
	}
}
