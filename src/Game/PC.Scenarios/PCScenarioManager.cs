namespace PC.Scenarios
{
	/// <summary>The scenario being played.</summary>
	public class PCScenarioManager : PCManagerWithState<PCScenarioManagerState>
	{
	}
}
