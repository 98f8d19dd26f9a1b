using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>The part of a building's function that sends expeditions out: its slots, how many may go, and the camp building they set up.</summary>
	public class PCBuildingFunctionModuleExpeditionHandler : VMSerializableScriptableObject
	{
		public PCBuildingFunctionAbstract RootFunction;
		[SerializeField] List<PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot> Slots = new List<PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot>();
		public int MinCitizensInExpedition = 1;
		public int MaxCitizensInExpedition = 3;
		/// <summary>The building an expedition's camp is.</summary>
		[SerializeField] PCBuilding ExpeditionBuilding;

		public IReadOnlyCollection<PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot> ExpeditionSlots => Slots;
		public PCBuilding ExpeditionBuildingArchetype => ExpeditionBuilding;

		void OnEnable()
		{
			foreach (var slot in Slots) slot.ExpeditionHandler = this;
		}

		/// <summary>Makes an expedition in the slot; null when the slot has one already.</summary>
		public PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot CreateExpeditionInTargetSlot(PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot slot) =>
			slot.CreateExpedition() ? slot : null;
	}
}
