// Stand-in for the engine's UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool Enabled = true;

		public bool enabled
		{
			get => Enabled;
			set
			{
				if (Enabled == value)
				{
					return;
				}
				Enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy)
				{
					if (value) Engine.Enable(this); else Engine.Disable(this);
				}
			}
		}
	}
}
