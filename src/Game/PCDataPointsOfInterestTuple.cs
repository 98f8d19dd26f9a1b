using System;

/// <summary>The table record of a point of interest: its title and the keys of its title and description.</summary>
[Serializable]
public class PCDataPointsOfInterestTuple
{
	public string ID;
	public string Title;
	public string TitleKey;
	public string DescriptionKey;
}
