using PC.Logistics;

namespace PC
{
	/// <summary>A piece of road laid on a tile.</summary>
	public class PCLogisticRoadInstance : PCStructureContent
	{
		public PCLogisticRoad LogisticRoad;
	}
}
