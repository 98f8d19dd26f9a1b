namespace PC
{
	/// <summary>A construction that asks for materials and builders.</summary>
	public interface IPCConstructionRequestsProvider
	{
	}
}
