using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// What a production makes each cycle, how many cycles it runs a day and how well, and the deposits
	/// in its range that it draws on. Reckons what it makes and uses a day: a day's work phase in
	/// production ticks, times the work points its workers put in a tick, over the points a cycle takes.
	/// </summary>
	public class PCBuildingFunctionModuleResourceProduction : VMSerializableScriptableObject
	{
		[SerializeField] PCResourceSet Products;
		[SerializeField] float CyclesPerDay = 1f;
		[SerializeField] float DailyEfficiency = 1f;
		/// <summary>The game's tuning values: the length of the work phase and of a production tick.</summary>
		[SerializeField] PCDefaults Defaults;
		public Dictionary<PCStructureInstance, PCResourceDepositInstance> DepositsInRange;

		/// <summary>The function the module makes for; set by the function.</summary>
		public PCBuildingFunctionResourceProduction Function { get; internal set; }

		public PCBuildingInstance BuildingInstance => Function ? Function.BuildingInstance : null;

		public PCResourceSet GetPotentialProducts => Products;

		/// <summary>What one cycle makes of the resource.</summary>
		public int GetPotentialProductsAmount(string resourceId) =>
			Products.ValueByResource.Where(product => product.Key.GetId() == resourceId).Sum(product => product.Value);

		public float GetDailyEfficiency() => DailyEfficiency;

		public float GetCyclesPerDay() => CyclesPerDay;

		/// <summary>What the workers make of the resource in a day's work phase.</summary>
		public float GetDailyProductionOutcome(string resourceId) => GetDailyProductionOutcomeForSpecificWorkTimeLength(resourceId, WorkTicks);

		/// <summary>What the workers make of the resource in that many ticks of work, and in the emergency shift's extra ticks when asked and it is on.</summary>
		public float GetDailyProductionOutcomeForSpecificWorkTimeLength(string resourceId, int workTime, bool withEmergencyShift = false) =>
			GetDailyProductionOutcomeWithResourceOffset(resourceId, withEmergencyShift, 0, workTime);

		/// <summary>What the workers make of the resource in a day, if a cycle made the offset more of it.</summary>
		public float GetDailyProductionOutcomeWithResourceOffset(string resourceId, bool withEmergencyShift, int offset) =>
			GetDailyProductionOutcomeWithResourceOffset(resourceId, withEmergencyShift, offset, WorkTicks);

		/// <summary>What workers putting in these work points a tick would make of the resource in a day.</summary>
		public float GetDailyProductionOutcomeBasedOnSpecificEfficiency(string resourceId, float productivity) =>
			Cycles(productivity, WorkTicks) * GetPotentialProductsAmount(resourceId);

		public float GetDailyProductionOutcomeForSingleUnskilledWorker(string resourceId) =>
			GetDailyProductionOutcomeBasedOnSpecificEfficiency(resourceId, Defaults.ProductivityPerCitizen);

		public float GetDailyProductionOutcomeForSingleSkilledWorker(string resourceId, PCCitizenSkill skill, int level) =>
			GetDailyProductionOutcomeBasedOnSpecificEfficiency(resourceId, Defaults.ProductivityPerCitizen + SkillBonus(skill, level));

		/// <summary>What a skilled worker of that level makes beyond an unskilled one.</summary>
		public float GetDailyProductionOutcomeBonusForSingleSKilledWorker(string resourceId, PCCitizenSkill skill, int level) =>
			GetDailyProductionOutcomeBasedOnSpecificEfficiency(resourceId, SkillBonus(skill, level));

		/// <summary>The cycles a day one unskilled worker runs.</summary>
		public float GetDailyEfficiencyForSingleUnskilledWorker() => Cycles(Defaults.ProductivityPerCitizen, WorkTicks);

		public float GetDailyEfficiencyForSingleSkilledWorker(PCCitizenSkill skill, int level) => Cycles(Defaults.ProductivityPerCitizen + SkillBonus(skill, level), WorkTicks);

		/// <summary>What the workers in unskilled slots make of the resource in a day.</summary>
		public float GetDailyProductionOutcomeForUnskilledWorkers(string resourceId) =>
			Cycles(WorkersProductivity(slots => slots == null || !slots.Skill), WorkTicks) * GetPotentialProductsAmount(resourceId);

		/// <summary>What the workers in skilled slots make of the resource in a day.</summary>
		public float GetDailyProductionOutcomeForSkilledWorkers(string resourceId) =>
			Cycles(WorkersProductivity(slots => slots != null && slots.Skill), WorkTicks) * GetPotentialProductsAmount(resourceId);

		/// <summary>What the workers use of the material in a day.</summary>
		public float GetDailyProductionDemandForResource(string resourceId)
		{
			var materials = Function ? Function.GetProductionSubmodule().GetMaterials : null;
			int amount = materials ? materials.ValueByResource.Where(material => material.Key.GetId() == resourceId).Sum(material => material.Value) : 0;
			return Cycles(WorkersProductivity(slots => true), WorkTicks) * amount;
		}

		int WorkTicks => Defaults.Data.Phases[0].Item2;

		PCCitizenWorkforce Workforce => Function ? Function.Workforces.FirstOrDefault() : null;

		float GetDailyProductionOutcomeWithResourceOffset(string resourceId, bool withEmergencyShift, int offset, int workTime)
		{
			if (withEmergencyShift && Workforce && Workforce.IsEmergencyShiftEnabled)
			{
				workTime += (int)(workTime * Defaults.Data.EmergencyShiftTicks);
			}
			return Cycles(WorkersProductivity(slots => true), workTime) * (GetPotentialProductsAmount(resourceId) + offset);
		}

		/// <summary>The cycles that work points a tick run in that many ticks; none for a cycle of no points.</summary>
		float Cycles(float productivity, int workTime)
		{
			int points = Function ? Function.Function.GetProductionPoints() : 0;
			if (points <= 0 || productivity <= 0) return 0f;
			return workTime / (float)Defaults.BaseTicksPerProductionTick * productivity / points;
		}

		/// <summary>The work points a tick of the workers in the slots chosen (null: a worker outside any slot); none while work is stopped.</summary>
		float WorkersProductivity(Func<PCCitizenWorkforceSkillSlots, bool> chosen)
		{
			if (!Workforce || Workforce.IsWorkStopped) return 0f;
			float total = Workforce.WorkforceSkillsSlots.Where(chosen)
				.Sum(slots => slots.AssignedCitizens.Sum(citizen => citizen.CalculateProductionPoints() + slots.GetCitizenSkillBonus(citizen)));
			if (chosen(null))
			{
				total += Workforce.WorkingCitizens.Where(citizen => !Workforce.WorkforceSkillsSlots.Any(slots => slots.AssignedCitizens.Contains(citizen)))
					.Sum(citizen => citizen.CalculateProductionPoints());
			}
			return total;
		}

		static int SkillBonus(PCCitizenSkill skill, int level)
		{
			var bonuses = skill ? skill.Asset.Data.ProductivitySkilBonus : new int[0];
			return level >= 0 && level < bonuses.Length ? bonuses[level] : 0;
		}
	}
}
