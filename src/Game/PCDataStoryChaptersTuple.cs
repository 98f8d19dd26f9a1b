using System;

/// <summary>The table record of a story chapter: the key of the objective it sets.</summary>
[Serializable]
public class PCDataStoryChaptersTuple
{
	public string ObjectiveKey;
}
