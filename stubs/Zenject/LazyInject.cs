// Stand-in for Zenject's LazyInject<T>: resolves its value from the container on first read.
namespace Zenject
{
	public class LazyInject<T>
	{
		readonly DiContainer Container;
		readonly object Id;
		bool Resolved;
		T ResolvedValue;

		public LazyInject(DiContainer container, object id)
		{
			Container = container;
			Id = id;
		}

		public T Value
		{
			get
			{
				if (!Resolved)
				{
					ResolvedValue = (T)Container.Resolve(typeof(T), Id);
					Resolved = true;
				}
				return ResolvedValue;
			}
		}
	}
}
