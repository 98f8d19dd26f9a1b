using System.Linq;
using PC.GameEvents;
using PC.LevelGenerator;
using PC.Mods;
using PC.PCInput;
using PC.SaveLoad;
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

			// Menus and settings: saves, pause menu, controls
			Container.Bind<VMSerializationAssetDatabase>().AsSingle();
			BindFromWorld<PCDefaults>();
			BindFromWorld<PCSaveSlotsManager>();
			BindFromWorld<PCLevelGeneratorManager>();
			BindFromWorld<PCGameEventsManager>();
			Container.Bind<PCModsManager>().AsSingle();
			Container.Bind<PCScreenshotManager>().AsSingle();
			BindComponentFromWorld<PCInputManager>();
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
		void BindFromWorld<T>()
		{
			var binder = Container.Bind<T>().AsSingle();
			var instance = World.Objects.OfType<T>().FirstOrDefault(found => !(found is Component));
			if (instance != null)
			{
				binder.FromInstance(instance);
				Container.QueueForInject(instance);
			}
		}
	}
}
