namespace PC.Citizens
{
	/// <summary>One side of an ideology axis: autocracy or liberty, new or old world.</summary>
	public enum EIdeologyType
	{
		Autocracy,
		Liberty,
		NewWorld,
		OldWorld
	}
}
