using System;

/// <summary>The table record of an activity fulfilment: its name, texts and the kind of need it serves.</summary>
[Serializable]
public class PCDataActivitiesFulfillmentsTuple
{
	public enum ECategory
	{
		Leisure,
		Spiritual
	}

	public string Name;
	public string NameKey;
	/// <summary>What a tribe that dislikes it says of it.</summary>
	public string DislikeFluff;
	public ECategory Category;
}
