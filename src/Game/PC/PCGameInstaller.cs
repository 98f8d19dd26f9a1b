using System.Linq;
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
