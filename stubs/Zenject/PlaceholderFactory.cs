// Stand-in for Zenject's PlaceholderFactory<T>: Create() makes a new injected T through the container.
namespace Zenject
{
	public class PlaceholderFactory<TValue>
	{
		[Inject] DiContainer Container;

		public virtual TValue Create() => (TValue)Container.Instantiate(typeof(TValue));
	}
}
