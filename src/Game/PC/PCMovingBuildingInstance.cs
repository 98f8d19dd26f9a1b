using System;
using PC.Logistics;
using UnityEngine;

namespace PC
{
	/// <summary>A building on the move (an expedition's camp): where it stands, where it heads and the day rations it carries; tells when it moves.</summary>
	public class PCMovingBuildingInstance : PCStructureContent
	{
		public PCLogisticPoint LogisticPoint;
		[SerializeField] PCLogisticPoint Target;
		public int DayRations;

		public event Action EventExecutingMove;

		public bool IsHeadingTo(PCLogisticPoint point) => Target == point;

		public void SetTarget(PCLogisticPoint point) => Target = point;

		/// <summary>The building moves to its target.</summary>
		public void ExecuteMove()
		{
			LogisticPoint = Target;
			EventExecutingMove?.Invoke();
		}
	}
}
