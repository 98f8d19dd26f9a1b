using System;
using System.Collections.Generic;
using System.Linq;
using PC.Actors;
using PC.Extensions;
using PC.GameEvents;
using PC.Traits;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>
	/// A tribe's leader, or a candidate to lead it: name, title and story, portrait, the actor whose
	/// character image is shown, traits, and the advice given and the choices favoured on game events.
	/// </summary>
	public class PCCitizenLeader : VMSerializableScriptableObject
	{
		/// <summary>What a leader advises on an event, and how strongly.</summary>
		[Serializable]
		public class Advice
		{
			/// <summary>How strongly the leader holds to it, strongest first.</summary>
			public enum ELevel
			{
				High,
				Medium,
				Low
			}

			public ELevel Level;
			[SerializeField] string TextKey;

			public string Text => TextKey.GetTranslationFromId();
		}

		[field: SerializeField] public PCCitizenTribe Tribe { get; private set; }
		[SerializeField] string NameKey;
		[SerializeField] string TitleKey;
		[SerializeField] string FluffKey;
		[field: SerializeField] public Sprite Icon { get; private set; }
		[field: SerializeField] public PCActorInstance Actor { get; private set; }
		[SerializeField] List<PCTraitInstance> Traits = new List<PCTraitInstance>();
		[SerializeField] Dictionary<PCGameEventInstance, List<Advice>> AdvicesByEvent = new Dictionary<PCGameEventInstance, List<Advice>>();
		[SerializeField] Dictionary<PCGameEventInstance, List<PCGameEventChoiceAsset>> HighlightedChoicesByEvent = new Dictionary<PCGameEventInstance, List<PCGameEventChoiceAsset>>();

		public string Name => NameKey.GetTranslationFromId();

		/// <summary>The id of the actor whose character image is shown; none without an actor.</summary>
		public string ActorID => Actor ? Actor.Actor.Asset.GetId() : "";

		public string GetId() => name;

		public string Title => TitleKey.GetTranslationFromId();

		public string Fluff => FluffKey.GetTranslationFromId();

		/// <summary>The actor's character image while it is loaded; none without an actor.</summary>
		public Sprite CharacterImage => Actor ? Actor.Actor.Asset.GetCharacterImage : null;

		public List<PCTraitInstance> GetTraits() => Traits;

		/// <summary>The choices the leader favours in the event; none when it favours none.</summary>
		public List<PCGameEventChoiceAsset> GetHighlightedChoices(PCGameEventInstance gameEvent) =>
			gameEvent && HighlightedChoicesByEvent.TryGetValue(gameEvent, out var choices) ? choices : new List<PCGameEventChoiceAsset>();

		/// <summary>The leader's advice on the event, strongest first; null when the leader has none.</summary>
		public List<Advice> GiveAdvicesAbout(PCGameEventInstance gameEvent) =>
			gameEvent && AdvicesByEvent.TryGetValue(gameEvent, out var advices) ? advices.OrderBy(advice => advice.Level).ToList() : null;
	}
}
