using PC.Citizens;
using PC.ViewModels;
using VM;

namespace PC.Logistics
{
	/// <summary>A storage that takes up the city's jobs: where it stands, its workforce and its task lists.</summary>
	public class PCLogisticRequestReceiver : VMSerializableScriptableObject
	{
		public PCLogisticPoint LogisticPoint;
		public PCCitizenWorkforce RelatedWorkforce;

		/// <summary>The jobs the storage's task panel sorts through; the request manager fills it.</summary>
		public PCStorageTasksModel TasksModel { get; set; }
	}
}
