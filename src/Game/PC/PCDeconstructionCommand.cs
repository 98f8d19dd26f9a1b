using PC.Logistics;
using UnityEngine;

namespace PC
{
	/// <summary>An order to take a structure down: what is taken down (none once it is gone), whether it is done, the priority of its jobs.</summary>
	public class PCDeconstructionCommand : PCStructureContent, IPCLogisticPriorityProvider
	{
		[SerializeField] PCStructureContent InstanceToDeconstruct;
		[SerializeField] bool Finished;
		[SerializeField] PCLogisticPriority Priority;

		public PCLogisticPriority LogisticPriority => Priority;

		public PCStructureContent GetInstanceToDeconstruct() => InstanceToDeconstruct;

		public bool IsDeconstructionFinished() => Finished;

		/// <summary>The structure is down: what stood there is gone.</summary>
		protected void Finish()
		{
			Finished = true;
			InstanceToDeconstruct = null;
		}
	}
}
