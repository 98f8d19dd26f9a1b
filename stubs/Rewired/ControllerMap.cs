// Stand-in for Rewired's ControllerMap: the bindings of one map category for one kind of device.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
	public class ControllerMap
	{
		public ControllerType controllerType;
		public List<ActionElementMap> ButtonMaps = new List<ActionElementMap>();

		internal ControllerMap Copy() => new ControllerMap { controllerType = controllerType, ButtonMaps = ButtonMaps.Select(map => map?.Copy()).ToList() };
	}
}
