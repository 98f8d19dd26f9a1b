// Stand-in for Rewired's Player: the maps that hold its bindings (the world gives them; they are kept
// as the defaults at first use), its buttons read from the engine's keyboard, and the kind of device
// used last.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public class Player
	{
		[SerializeField] List<ControllerMap> Maps = new List<ControllerMap>();
		List<ControllerMap> DefaultMaps;
		ControllerHelper Controllers;

		public ControllerHelper controllers => Controllers ??= new ControllerHelper(this);

		List<ControllerMap> CurrentMaps
		{
			get
			{
				DefaultMaps ??= Maps.Select(map => map.Copy()).ToList();
				return Maps;
			}
		}

		public bool GetButtonDown(string actionName) => Keys(actionName).Any(Input.GetKeyDown);

		public bool GetButtonUp(string actionName) => Keys(actionName).Any(Input.GetKeyUp);

		IEnumerable<KeyCode> Keys(string actionName) => CurrentMaps.SelectMany(map => map.ButtonMaps)
			.Where(element => element != null && element.actionName == actionName && element.keyCode != KeyCode.None)
			.Select(element => element.keyCode);

		public class ControllerHelper
		{
			internal ControllerHelper(Player owner) => maps = new MapHelper(owner);

			public MapHelper maps { get; }

			/// <summary>A joystick once a joystick button was pressed last, else the keyboard.</summary>
			public ControllerType GetLastActiveControllerType() =>
				Input.LastKeyDown >= KeyCode.JoystickButton0 ? ControllerType.Joystick : ControllerType.Keyboard;
		}

		public class MapHelper
		{
			readonly Player Owner;

			internal MapHelper(Player owner) => Owner = owner;

			public IEnumerable<ControllerMap> GetAllMaps() => Owner.CurrentMaps;

			/// <summary>Puts back the maps of that kind of device as they were first given.</summary>
			public void LoadDefaultMaps(ControllerType controllerType)
			{
				var maps = Owner.CurrentMaps;
				var defaults = Owner.DefaultMaps.Where(map => map.controllerType == controllerType).Select(map => map.Copy()).ToList();
				maps.RemoveAll(map => map.controllerType == controllerType);
				maps.InsertRange(0, defaults);
			}
		}
	}
}
