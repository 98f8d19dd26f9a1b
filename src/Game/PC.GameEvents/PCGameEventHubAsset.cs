using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC.GameEvents
{
	/// <summary>A game event's content: its record, its choices and the graphic of a major event, loaded while a window shows it.</summary>
	public class PCGameEventHubAsset : VMAsset<PCDataGameEventsTuple>
	{
		[SerializeField] List<PCGameEventChoiceAsset> Choices = new List<PCGameEventChoiceAsset>();
		[SerializeField] VMResourceObject MajorGraphic;

		public IReadOnlyList<PCGameEventChoiceAsset> ChoicesReadOnly => Choices;

		public VMResourceObject ResourceMajorEventGraphic => MajorGraphic;

		/// <summary>The major graphic while it is loaded, else none.</summary>
		public Sprite MajorEventGraphic => MajorGraphic ? MajorGraphic.GetLoadedObject<Sprite>() : null;

		public void LoadMajorEventGraphic(object owner) => MajorGraphic.LoadItem<Sprite>(owner);
	}
}
