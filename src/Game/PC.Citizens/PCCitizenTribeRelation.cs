using System;
using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>
	/// How one tribe (Tribe1) sees another (Tribe2): the value from 0 to 100 and its level (0 hostile to
	/// 4 brotherhood), what moved it at the last update, the contact between the two, and the change a
	/// planned district transfer would bring.
	/// </summary>
	public class PCCitizenTribeRelation : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCCitizenTribe Tribe1 { get; private set; }
		[field: SerializeField] public PCCitizenTribe Tribe2 { get; private set; }
		[SerializeField] float Value = 50f;
		[SerializeField] float LastChange;
		/// <summary>The lowest value of each level from 1 up.</summary>
		[SerializeField] List<int> RelationsBrackets = new List<int> { 20, 40, 60, 80 };
		[SerializeField] float PredictedChangeAfterClusterTransfer;
		[field: SerializeField] public float LastSocialEncounters { get; private set; }
		/// <summary>How far apart the two ideologies were at the last update, as an index of the defaults' labels.</summary>
		[field: SerializeField] public int LastIdeologyDifference { get; private set; }
		/// <summary>The districts both tribes live in, at the last count.</summary>
		[field: SerializeField] public float LastContact { get; private set; }
		/// <summary>The last change before the traits, and the part of it that ideology traits made.</summary>
		[field: SerializeField] public float LastBaseChange { get; private set; }
		[field: SerializeField] public float TraitRelationIdeologyChangeModificator { get; private set; }

		public event Action<float> EventNonSerializedRelationPredictionAfterClusterTransferChanged;

		public int CurrentRelationLevel => GetRelationLevel(Mathf.RoundToInt(Value));

		public float GetValue() => Value;

		public float GetLastChange() => LastChange;

		public List<int> GetRelationsBrackets() => RelationsBrackets;

		/// <summary>The level of a value: how many brackets it reaches (the relation's own, when none are given).</summary>
		public int GetRelationLevel(float value, List<int> brackets = null) => (brackets ?? RelationsBrackets).Count(bracket => value >= bracket);

		/// <summary>The label of the highest bracket the contact reaches (the first one below them all); brackets are (threshold, label key).</summary>
		public string GetRelationContactLabel(float contact, List<(float, string)> brackets)
		{
			var reached = brackets.LastOrDefault(bracket => contact >= bracket.Item1);
			return (reached.Item2 ?? brackets[0].Item2).GetTranslationFromId();
		}

		/// <summary>The districts where citizens of both tribes live.</summary>
		public float CalculateContactInDistricts() =>
			Tribe1.Citizens.Select(citizen => citizen.ClusterCitizenManager).Where(district => district).Distinct()
				.Count(district => Tribe2.Citizens.Any(citizen => citizen.ClusterCitizenManager == district));

		/// <summary>The tribes are separated when they share no district.</summary>
		public bool IsSeparation(float contactInDistricts) => contactInDistricts <= 0f;

		public void RecountContact() => LastContact = CalculateContactInDistricts();

		public float CalculatePredictionChangeAfterClusterTransfer() => PredictedChangeAfterClusterTransfer;

		/// <summary>A planned district transfer would change the relation so; tells the views.</summary>
		public void PredictChangeAfterClusterTransfer(float change)
		{
			PredictedChangeAfterClusterTransfer = change;
			EventNonSerializedRelationPredictionAfterClusterTransferChanged?.Invoke(change);
		}
	}
}
