using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Citizens;
using PC.Citizens.Needs;
using PC.ContentLock;
using PC.ContentUnit;
using PC.Core;
using PC.GameEvents;
using PC.Hyperlinks;
using PC.Laws;
using PC.Logistics;
using PC.LevelGenerator;
using PC.Mods;
using PC.Notifications;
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

		/// <summary>The world's objects bound as managers, already queued for injection.</summary>
		readonly HashSet<object> InjectedFromWorld = new HashSet<object>();

		public override void InstallBindings()
		{
			BindFromWorld<VMSaveLoadSettings>();
			Container.Bind<VMSerializableScriptableObject.VMGenericFactory>().AsSingle();
			Container.Bind<PCCoroutineManager>().AsSingle();
			// The scene's game manager, which the world's UnityEvent listeners name: the world's when it has one.
			var gameManager = Container.BindInterfacesAndSelfTo<PCGameManager>().AsSingle().NonLazy();
			var worldGameManager = World.Objects.OfType<PCGameManager>().FirstOrDefault();
			if (worldGameManager != null)
			{
				gameManager.FromInstance(worldGameManager);
				Container.QueueForInject(worldGameManager);
				worldGameManager.gameObject.SetActive(true);
			}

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

			// Progression: the tech tree, laws and the bottom-right toolbar; perks and laws get the managers they ask
			Container.Bind<VMEventVoid>().WithId("CoreEventLawEstablishedByPlayer").AsSingle();
			foreach (var content in World.Objects.Where(found => found is PCTechTreePerk || found is PCLaw))
			{
				Container.QueueForInject(content);
			}

			// Buildings: workforce, modes, upgrades, production, shelters and services
			BindFromWorld<PCElectricityGridsManager>();
			Container.Bind<VMEventVoid>().WithId("CoreEventEmergencyShiftToggledOn").AsSingle();

			// Menus and settings: saves, pause menu, controls
			Container.Bind<VMSerializationAssetDatabase>().AsSingle();
			BindFromWorld<PCSaveSlotsManager>();
			BindFromWorld<PCLevelGeneratorManager>();
			Container.Bind<PCModsManager>().AsSingle();
			Container.Bind<PCScreenshotManager>().AsSingle();
			BindComponentFromWorld<PCInputManager>();

			// World: derelicts, scavenging and deposits, expeditions, the radio tower, points of interest
			BindFromWorld<PCQuestManager>();
			BindFromWorld<PCPointOfInterestManager>();
			BindFromWorld<PCBuildingDerelictEncounterManager>();
			BindFromWorld<PCExploreRequestsManager>();
			Container.Bind<PCScavengeRequestsManager>().AsSingle();

			// Menus and settings: game over and statistics
			BindFromWorld<PCStatisticsManager>();
			BindFromWorld<PCTimeManager>();
			BindFromWorld<PCContentUnitManager>();

			// Progression: quests, game events and their choices, collectables, crises
			BindFromWorld<PCStoryChaptersManager>();
			BindFromWorld<PCTokensManager>();
			BindFromWorld<PCBuildingDerelictModulesDataManager>();
			Container.Bind<PCGameEventsFlagsController>().AsSingle();

			// HUD: notifications, task list, leader comments, onboarding, time, tooltips, hyperlinks
			BindFromWorld<PCNotificationManager>();
			Container.Bind<PCCameraController>().AsSingle();
			Container.Bind<PCWorldObjectController>().AsSingle();
			BindFromWorld<PCUIBasicIconsVisualDefinition>();

			// The world's other objects that call on the game's services (derelicts, tiles, stocks...) get them too.
			foreach (var found in World.Objects.OfType<ScriptableObject>().Where(found => !InjectedFromWorld.Contains(found)))
			{
				Container.QueueForInject(found);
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
				InjectedFromWorld.Add(instance);
			}
			return binder;
		}
	}
}
