using System;

/// <summary>The table record of a resource category of the resource summary.</summary>
[Serializable]
public class PCDataResourceUiCategoryTuple
{
	public string ID;
	public string Name;
}
