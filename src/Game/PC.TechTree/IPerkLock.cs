namespace PC.TechTree
{
	/// <summary>Something that a tech-tree perk unlocks.</summary>
	public interface IPerkLock
	{
	}
}
