namespace PC
{
	/// <summary>Marker amounts that list a resource in a set for what it is rather than how much of it there is.</summary>
	public enum ResourceCheckType
	{
		/// <summary>Someone to meet (an actor), shown with the actor's portrait.</summary>
		ActorResource = -4
	}
}
