namespace PC
{
	/// <summary>A structure being taken down.</summary>
	public class PCDeconstructionProductionCycleCommand : PCStructureContent
	{
	}
}
