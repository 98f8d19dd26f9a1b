using System;
using System.Collections.Generic;
using System.Linq;
using PC.Conditions;
using PC.Extensions;
using UnityEngine;
using VM.MVVM;

namespace PC.Traits
{
	/// <summary>
	/// A trait in play: its name, icon and colour, where it comes from, what its effect does and the ids
	/// it targets with a value for each, what it belongs to, whether it is active and its conditions
	/// hold, where it shows; tells when its strength changes.
	/// </summary>
	public class PCTraitInstance : VMScriptableObject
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
		/// <summary>The conditions it holds under, as the tables write them.</summary>
		public List<PCConditionDescription> ConditionDescriptions = new List<PCConditionDescription>();
		/// <summary>The values its description's placeholders take, by name.</summary>
		[SerializeField] Dictionary<string, string> DescriptionParams = new Dictionary<string, string>();

		public event Action EventNonSerializedQuotientUpdated;

		/// <summary>What the trait does, in the words of the game's mechanics.</summary>
		public string LocalizedMechDesc => MechDescKey.GetTranslationFromId();

		/// <summary>The description's placeholder values, translated.</summary>
		public Dictionary<string, string> LocalizedParams => DescriptionParams.ToDictionary(entry => entry.Key, entry => entry.Value.GetTranslationFromId());

		public bool HasParent() => Parent;
	}
}
