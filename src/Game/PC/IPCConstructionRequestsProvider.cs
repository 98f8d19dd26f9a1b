namespace PC
{
	/// <summary>A construction or taking-down work that asks for materials and builders.</summary>
	public interface IPCConstructionRequestsProvider
	{
	}
}
