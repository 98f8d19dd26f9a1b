using System.Linq;
using PC.Buildings;
using PC.Citizens;
using PC.Citizens.Needs;
using PC.Conditions;
using PC.ContentUnit;
using PC.Core;
using PC.Effects;
using PC.GameEvents;
using PC.Hyperlinks;
using PC.Laws;
using PC.Logistics;
using PC.LevelGenerator;
using PC.Mods;
using PC.Onboarding;
using PC.PCInput;
using PC.Quests;
using PC.SaveLoad;
using PC.TechTree;
using PC.Scenarios;
using PC.Statistics;
using PC.StoryChapters;
using PC.TerrainGrid;
using PC.Tokens;
using PC.Traits;
using PC.UI;
using UnityEngine;
using VM;
using Zenject;

namespace PC
{
	/// <summary>
	/// Binds what the view models inject: the loaded world's object where the world has one, else a
	/// new one.
	/// </summary>
	public class PCGameInstaller : MonoInstaller
	{
		[Inject] VMSerializationSaveData World;

		public override void InstallBindings()
		{
			BindFromWorld<VMSaveLoadSettings>();
			Container.Bind<VMSerializableScriptableObject.VMGenericFactory>().AsSingle();
			Container.Bind<PCCoroutineManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<PCGameManager>().AsSingle().NonLazy();

			// Resources, storage and extraction
			BindFromWorld<PCDefaults>();
			BindFromWorld<PCUICommonVisualDefinition>();
			BindFromWorld<PCResourceManager>();
			Container.BindFactory<PCResourceSet, PCResourceSet.Factory>().AsSingle();
			BindFromWorld<PCBuildingManager>();
			BindFromWorld<PCClusterManager>();
			BindFromWorld<PCCitizenManager>();
			BindFromWorld<PCCitizenScheduleManager>();
			BindFromWorld<PCTraitsManager>();
			BindFromWorld<PCLawManager>();
			BindFromWorld<PCScenarioManager>();
			BindFromWorld<PCGameEventsManager>();
			BindFromWorld<PCResourceDepositManager>().NonLazy();
			BindFromWorld<PCResourceDepositSpawnersManager>();
			BindFromWorld<PCTerrainGridManager>();
			BindFromWorld<PCTerrainGridSelectionManager>();
			Container.Bind<PCTerrainGridController>().AsSingle().NonLazy();

			// Tribes, citizens and the issues toolbar
			BindFromWorld<PCCitizenNeedsDataManager>();
			BindFromWorld<PCCitizenInfluenceManager>();
			BindFromWorld<PCCitizenLeadersCommentsManager>();
			BindFromWorld<PCOnboardingSequenceManager>();

			// Tribe window: relations, leaders, level-up, ideology, influence, leisure
			BindFromWorld<PCCitizenTribeRelationManager>();
			BindFromWorld<PCHyperlinkManager>();
			BindFromWorld<VMColorLibrary>();

			// Logistics: task lists, priorities, requests
			BindFromWorld<PCLogisticManager>();
			BindFromWorld<IResourceRequestManager>().To<PCResourceRequestManager>();
			BindFromWorld<PCExecutorsManager>();
			BindFromWorld<PCStructureStatesDataManager>();
			BindFromWorld<PCUIPriorityVisualDefinition>();
			Container.Bind<VMEventVoid>().WithId("CoreEventHighPrioritySetByPlayer").AsSingle();
			Container.Bind<VMEventVoid>().WithId("CoreEventScavengingStarted").AsSingle();

			// Buildings: build menu, structure panel, construction and deconstruction
			BindFromWorld<PCContentLockManager>();
			BindFromWorld<PCTechTreeManager>();
			Container.Bind<IUIController>().To<PCUIController>().AsSingle();
			Container.Bind<PCCoreEventIBuildableArchetypeParameter>().WithId("CoreEventBuildingConstructionStarted").AsSingle();

			// Menus and settings: saves, pause menu, controls
			Container.Bind<VMSerializationAssetDatabase>().AsSingle();
			BindFromWorld<PCSaveSlotsManager>();
			BindFromWorld<PCLevelGeneratorManager>();
			Container.Bind<PCModsManager>().AsSingle();
			Container.Bind<PCScreenshotManager>().AsSingle();
			BindComponentFromWorld<PCInputManager>();

			// Menus and settings: game over and statistics
			BindFromWorld<PCStatisticsManager>();
			BindFromWorld<PCTimeManager>();
			BindFromWorld<PCContentUnitManager>();

			// Progression: quests, game events and their choices, collectables, crises
			BindFromWorld<PCQuestManager>();
			BindFromWorld<PCStoryChaptersManager>();
			BindFromWorld<PCTokensManager>();
			BindFromWorld<PCBuildingDerelictModulesDataManager>();
			Container.Bind<PCGameEventsFlagsController>().AsSingle();
			// Conditions, effects and events act on the city: they get its managers.
			foreach (var content in World.Objects.Where(found => found is PCCondition || found is PCEffect || found is PCGameEventInstance))
			{
				Container.QueueForInject(content);
			}
		}

		/// <summary>
		/// Binds one T, as itself and its interfaces, made from the world's prefab of that type when the
		/// world has one, else new.
		/// </summary>
		void BindComponentFromWorld<T>() where T : Component
		{
			var binder = Container.BindInterfacesAndSelfTo<T>();
			var prefab = World.Objects.OfType<T>().FirstOrDefault();
			if (prefab != null)
			{
				binder.FromComponentInNewPrefab(prefab);
			}
			binder.AsSingle().NonLazy();
		}

		/// <summary>
		/// Binds the world's object of that type, injected with the rest, or a new one on first use.
		/// </summary>
		ConcreteIdBinder<T> BindFromWorld<T>()
		{
			var binder = Container.Bind<T>().AsSingle();
			var instance = World.Objects.OfType<T>().FirstOrDefault(found => !(found is Component));
			if (instance != null)
			{
				binder.FromInstance(instance);
				Container.QueueForInject(instance);
			}
			return binder;
		}
	}
}
