namespace PC.ContentUnit
{
	/// <summary>The game's content texts (an ending, a story beat...) by id.</summary>
	public class PCContentUnitManager : PCManagerWithState<PCContentUnitManagerState>
	{
	}
}
