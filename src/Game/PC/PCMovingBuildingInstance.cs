using System;
using PC.Logistics;
using PC.TerrainGrid;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A building being moved: the tile the player picks for it; or an expedition's camp on its way, where
	/// it stands, where it heads and the day rations it carries. Tells when the camp moves.
	/// </summary>
	public class PCMovingBuildingInstance : VMSerializableScriptableObject
	{
		public PCBuildingInstance BuildingInstance;
		public PCTerrainGridTile Target;
		public PCLogisticPoint LogisticPoint;
		[SerializeField] PCLogisticPoint Destination;
		public int DayRations;

		public event Action EventExecutingMove;

		/// <summary>True once it has a tile to go to.</summary>
		public bool IsMoving() => Target;

		/// <summary>The player picks another tile: the building waits until then.</summary>
		public void SetNewTarget() => PCTerrainGridController.Instance.RequestBuildingMove(BuildingInstance);

		public bool IsHeadingTo(PCLogisticPoint point) => Destination == point;

		public void SetDestination(PCLogisticPoint point) => Destination = point;

		/// <summary>The camp moves to its destination.</summary>
		public void ExecuteMove()
		{
			LogisticPoint = Destination;
			EventExecutingMove?.Invoke();
		}
	}
}
