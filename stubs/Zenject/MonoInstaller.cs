// Stand-in for Zenject's MonoInstaller: a scene component that adds bindings to the injected container.
using UnityEngine;

namespace Zenject
{
	public abstract class MonoInstaller : MonoBehaviour
	{
		[Inject] protected DiContainer Container;

		public abstract void InstallBindings();
	}
}
