using System;
using UnityEngine;

namespace PC.Citizens.Needs
{
	/// <summary>How a category of activity fulfilments shows: its icon, name and description.</summary>
	[Serializable]
	public class PCActivitiesFulfillmentCategoryData
	{
		public Sprite Icon;
		public string NameKey;
		public string DescriptionKey;
	}
}
