// The console player: the host's part. It loads a world, runs the game's installer as the scene
// would, opens view models as their screens would and prints what their views would show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using PC;
using UnityEngine;
using UnityEngine.Events;
using VM;
using VM.MVVM;
using Zenject;
using Object = UnityEngine.Object;

namespace App
{
	/// <summary>
	/// Holds one loaded world and its container, a stack of opened view models and the text that a
	/// command prints. Execute parses a line and dispatches it through Run. Paths and values pass
	/// through Evaluate, EvaluatePath and Step before they are bound to members or parameters.
	/// </summary>
	public class Player
	{
		/// <summary>
		/// Public and private instance members; FindMember adds DeclaredOnly to this set so that it
		/// can walk base types one level at a time.
		/// </summary>
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// The static log handler prints into this player. Both the constructor and Execute set it,
		/// so logs go to whichever player last ran.
		/// </summary>
		static Player Current;

		public readonly VMSerializationSaveData World;
		public readonly DiContainer Container;
		/// <summary>
		/// A stack of open view models: Open is the last one, $ names it and $$ names the one
		/// before it; close pops it.
		/// </summary>
		readonly List<MonoBehaviour> Opened = new List<MonoBehaviour>();
		/// <summary>
		/// The lines of the current command; Execute clears it first, so any log printed while the
		/// constructor ran is dropped by the first command.
		/// </summary>
		readonly StringBuilder Output = new StringBuilder();

		static Player()
		{
			// Registered once per process; the null check covers logs raised before any player
			// exists.
			Application.logMessageReceived += (message, stackTrace, type) => Current?.Print("log: " + message);
		}

		/// <summary>Loads the world, runs PCGameInstaller and starts the scene, so the game manager raises its ready event.</summary>
		public Player(string worldPath, string savesFolder = null)
		{
			// Set before anything loads, so that log messages from loading and installing reach
			// this player's output.
			Current = this;
			Engine.Reset();
			// The user preferences of this game are a file of its saves folder, read as the world's assets wake.
			PlayerPrefs.UseFile(System.IO.Path.Combine(savesFolder ?? "saves", "prefs.txt"));
			World = VMSerializer.Load(worldPath);
			Container = new DiContainer();
			// Bound before the installer is injected and run, so the installer and the bindings it
			// makes can receive the world.
			Container.Bind<VMSerializationSaveData>().FromInstance(World);
			var sceneContext = new GameObject("SceneContext");
			var installer = sceneContext.AddComponent<PCGameInstaller>();
			// The installer is injected first, because InstallBindings may use what injection
			// gives it.
			Container.Inject(installer);
			installer.InstallBindings();
			if (savesFolder != null)
			{
				// The settings only resolve once InstallBindings has bound them, and they are
				// changed before ResolveRoots builds what may read them.
				Container.Resolve<VMSaveLoadSettings>().SavesFolder = savesFolder;
			}
			// Builds the container's non-lazy bindings, so the game's managers exist before the
			// starts run.
			Container.ResolveRoots();
			Engine.RunStarts();
		}

		/// <summary>
		/// Null when nothing is open; OpenOrFail turns that into a command error.
		/// </summary>
		public MonoBehaviour Open => Opened.LastOrDefault();

		/// <summary>Runs one command line and returns what it printed.</summary>
		public string Execute(string line)
		{
			Current = this;
			Output.Clear();
			var words = Tokenize(line);
			if (words.Count == 0)
			{
				return "";
			}
			try
			{
				Run(words[0], words.Skip(1).ToList());
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				// A PlayerException prints only its message, as "error: nothing is open"; any
				// other exception is prefixed with its type name, as "error: FormatException:
				// ...".
				Print($"error: {(e is PlayerException ? "" : e.GetType().Name + ": ")}{e.Message}");
			}
			return Output.ToString();
		}

		void Print(string line) => Output.Append(line).Append('\n');

		void Run(string command, List<string> args)
		{
			switch (command)
			{
				case "open":
					Need(args, 1, 2, "open TYPE [MODEL]");
					// The optional second word is the model text handed to the view model's Set.
					OpenViewModel(args[0], args.Count > 1 ? args[1] : null);
					break;
				case "show":
					Need(args, 0, 0, "show");
					Show(OpenOrFail());
					break;
				case "call":
					if (args.Count == 0) throw new PlayerException("usage: call METHOD [ARG...]");
					Call(args[0], args.Skip(1).ToList());
					break;
				case "set":
					Need(args, 2, 2, "set MEMBER VALUE");
					SetMember(args[0], args[1]);
					break;
				case "tick":
					Need(args, 0, 1, "tick [N]");
					// A count of 0 or less runs no frame; a count that is not a number fails in
					// int.Parse and is printed as an error.
					int frames = args.Count == 0 ? 1 : int.Parse(args[0], CultureInfo.InvariantCulture);
					for (int i = 0; i < frames; i++) Engine.Frame();
					break;
				case "key":
					Need(args, 1, 2, "key KEY [down|up]");
					// TryParse also accepts numbers, so IsDefined rejects a number with no named
					// key.
					if (!Enum.TryParse(args[0], out KeyCode key) || !Enum.IsDefined(key)) throw new PlayerException($"unknown key '{args[0]}'");
					string how = args.Count > 1 ? args[1] : "tap";
					if (how != "tap" && how != "down" && how != "up") throw new PlayerException("usage: key KEY [down|up]");
					// A tap sends down and then up; "down" sends only the press and "up" sends
					// only the release.
					if (how != "up") Engine.KeyEvent(key, true);
					if (how != "down") Engine.KeyEvent(key, false);
					break;
				case "close":
					Need(args, 0, 0, "close");
					var open = OpenOrFail();
					// The view model is popped first, so that after this Open is the view model
					// that was opened before it.
					Opened.RemoveAt(Opened.Count - 1);
					// It is deactivated before its last picture is printed, then shown with the
					// note and destroyed.
					open.gameObject.SetActive(false);
					Show(open, " (closed)");
					Object.Destroy(open.gameObject);
					break;
				default:
					throw new PlayerException($"unknown command '{command}'");
			}
		}

		static void Need(List<string> args, int min, int max, string usage)
		{
			// Both bounds are inclusive: Need(args, 0, 1, ...) allows no word or one word.
			if (args.Count < min || args.Count > max) throw new PlayerException("usage: " + usage);
		}

		MonoBehaviour OpenOrFail() => Open ?? throw new PlayerException("nothing is open");

		/// <summary>
		/// Makes the view model as a prefab would give it: the world's prefab of that type when there
		/// is one, fresh components and UnityEvents in its empty fields; then injects, enables and starts it.
		/// </summary>
		void OpenViewModel(string typeName, string model)
		{
			var type = FindType(typeName);
			// Only a concrete MonoBehaviour type can be added as a component.
			if (!typeof(MonoBehaviour).IsAssignableFrom(type) || type.IsAbstract) throw new PlayerException($"{type.Name} is no view model");
			// The model is read first, so that $ in it is the view model open before, as a parent view hands its binding on.
			var set = model == null ? null : type.GetMethods().FirstOrDefault(method => method.Name == "Set" && method.GetParameters().Length == 1)
				?? throw new PlayerException($"{type.Name} takes no model");
			var modelValue = set == null ? null : Evaluate(model, set.GetParameters()[0].ParameterType);
			var gameObject = new GameObject(type.Name);
			// The object stays inactive while it is filled and injected, so nothing wakes with
			// empty fields.
			gameObject.SetActive(false);
			var viewModel = (MonoBehaviour)gameObject.AddComponent(type);
			// The world object must be of exactly this type; an object of a derived type is not
			// used.
			var prefab = World.Objects.FirstOrDefault(found => found.GetType() == type);
			if (prefab != null)
			{
				// A UnityEvent comes with the listeners that the inspector gave the prefab's, not with those added while running.
				foreach (var field in Engine.SerializedFields(type))
				{
					var value = field.GetValue(prefab);
					// Other serialized values are assigned as they stand, so a reference-type
					// value is the prefab's own object.
					field.SetValue(viewModel, value is UnityEventBase unityEvent ? unityEvent.Copy() : value);
				}
			}
			// The chain starts with the view model's type, so a component field of that type is
			// not filled again below it.
			FillPrefabFields(viewModel, new List<Type> { type });
			// The true includes inactive children, so the components FillPrefabFields created get
			// injected too.
			foreach (var component in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Container.Inject(component);
			// Listeners are added before activation, so events raised by enable, start or Set are
			// printed.
			WatchEvents(viewModel);
			Opened.Add(viewModel);
			gameObject.SetActive(true);
			Engine.RunStarts();
			// Set runs after the starts, as a parent view would bind its model once the view is
			// live.
			set?.Invoke(viewModel, new[] { modelValue });
			Show(viewModel);
		}

		/// <summary>Gives each empty engine-component, game object and UnityEvent field a fresh instance, as in a prefab.</summary>
		static void FillPrefabFields(Component owner, List<Type> chain)
		{
			foreach (var field in Engine.SerializedFields(owner.GetType()))
			{
				var type = field.FieldType;
				// A field that already holds a value is kept; a Unity object that compares equal
				// to null counts as empty and gets filled.
				if (field.GetValue(owner) is object value && !(value is Object unityObject && !unityObject)) continue;
				if (typeof(UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract)
				{
					field.SetValue(owner, Activator.CreateInstance(type));
				}
				else if (type == typeof(GameObject))
				{
					var child = new GameObject(field.Name);
					child.transform.SetParent(owner.transform);
					field.SetValue(owner, child);
				}
				else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !chain.Contains(type))
				{
					var child = new GameObject(field.Name);
					child.transform.SetParent(owner.transform);
					var component = child.AddComponent(type);
					field.SetValue(owner, component);
					// A fresh list per branch, so the types of sibling branches do not block each
					// other.
					FillPrefabFields(component, chain.Append(type).ToList());
				}
			}
		}

		/// <summary>Prints each firing of the open view model's UnityEvents, as the views wired to them would react.</summary>
		void WatchEvents(MonoBehaviour viewModel)
		{
			foreach (var field in Engine.SerializedFields(viewModel.GetType()))
			{
				if (!(field.GetValue(viewModel) is UnityEventBase unityEvent)) continue;
				string name = field.Name;
				// A plain UnityEvent has no arguments and gets a listener directly; typed events
				// are matched below.
				if (unityEvent is UnityEvent plain)
				{
					plain.AddListener(() => Print("event: " + name));
					continue;
				}
				// Walks up from the field's type to find the UnityEvent base with one, two or
				// three arguments; an event with any other argument count gets no listener.
				for (var t = unityEvent.GetType(); t != null; t = t.BaseType)
				{
					if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(UnityEvent<>) || t.GetGenericTypeDefinition() == typeof(UnityEvent<,>)
						|| t.GetGenericTypeDefinition() == typeof(UnityEvent<,,>)))
					{
						var arguments = t.GetGenericArguments();
						// Picks the WatchEvent overload with as many type parameters as the event
						// has, and closes it over the event's argument types.
						var watch = typeof(Player).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
							.First(method => method.Name == nameof(WatchEvent) && method.GetGenericArguments().Length == arguments.Length).MakeGenericMethod(arguments);
						watch.Invoke(this, new object[] { unityEvent, name });
						break;
					}
				}
			}
		}

		/// <summary>
		/// Prints as "event: Name value", each argument rendered through Format.
		/// </summary>
		void WatchEvent<T>(UnityEvent<T> unityEvent, string name) => unityEvent.AddListener(argument => Print($"event: {name} {Format(argument)}"));

		void WatchEvent<T0, T1>(UnityEvent<T0, T1> unityEvent, string name) => unityEvent.AddListener((first, second) => Print($"event: {name} {Format(first)} {Format(second)}"));

		void WatchEvent<T0, T1, T2>(UnityEvent<T0, T1, T2> unityEvent, string name) =>
			unityEvent.AddListener((first, second, third) => Print($"event: {name} {Format(first)} {Format(second)} {Format(third)}"));

		/// <summary>What the views of a view model show: every [MVVMBiding] member, a list one item a line.</summary>
		void Show(MonoBehaviour open, string note = "")
		{
			// A component that is not an MVVMViewModel prints only this header line.
			Print($"[{open.GetType().Name}]{note}");
			if (!(open is MVVMViewModel viewModel))
			{
				return;
			}
			var bindings = MVVMBindingReader.Read(viewModel);
			if (bindings == null)
			{
				Print("(no model)");
				return;
			}
			foreach (var binding in bindings)
			{
				if (binding.Error != null)
				{
					Print($"{binding.Name} = <{binding.Error.GetType().Name}: {binding.Error.Message}>");
				}
				else if (binding.Value is IEnumerable items && !(binding.Value is string))
				{
					var lines = Items(items).ToList();
					// An empty collection prints as "Name = []"; otherwise "Name =" is followed by
					// one indented item per line.
					Print(binding.Name + " =" + (lines.Count == 0 ? " []" : ""));
					foreach (var itemLine in lines) Print("  " + itemLine);
				}
				else
				{
					Print($"{binding.Name} = {Format(binding.Value)}");
				}
			}
		}

		IEnumerable<string> Items(IEnumerable items)
		{
			// A dictionary prints one line per entry as "[key] value"; any other collection prints
			// as "[index] value", counting from 0.
			if (items is IDictionary dictionary)
			{
				foreach (DictionaryEntry entry in dictionary) yield return $"[{Format(entry.Key)}] {Format(entry.Value)}";
				yield break;
			}
			int index = 0;
			foreach (var item in items) yield return $"[{index++}] {Format(item)}";
		}

		/// <summary>One value on one line: a world object as @id, a text in quotes, an enum as Type.Value.</summary>
		public string Format(object value)
		{
			// Looked up first, but used only after null, strings, bools, enums and numbers, which
			// print as themselves.
			string id = World.GetId(value);
			switch (value)
			{
				case null: return "null";
				case Object unityObject when !unityObject: return "null";
				case string text: return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
				case bool flag: return flag ? "true" : "false";
				case Enum enumValue: return enumValue.GetType().Name + "." + enumValue;
				// Primitive numbers and decimal print in the invariant culture, for example 2.5
				// and never 2,5.
				case IFormattable number when value.GetType().IsPrimitive || value is decimal: return number.ToString(null, CultureInfo.InvariantCulture);
			}
			// A world object is printed as its id, before any Unity object or collection
			// formatting applies.
			if (id != null) return "@" + id;
			var type = value.GetType();
			if (value is Object) return value.ToString();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
			{
				return $"({Format(type.GetProperty("Key").GetValue(value))}, {Format(type.GetProperty("Value").GetValue(value))})";
			}
			if (value is IDictionary dictionary)
			{
				var entries = new List<string>();
				foreach (DictionaryEntry entry in dictionary) entries.Add(Format(entry.Key) + ": " + Format(entry.Value));
				return "{" + string.Join(", ", entries) + "}";
			}
			if (value is ITuple tuple) return "(" + string.Join(", ", Enumerable.Range(0, tuple.Length).Select(i => Format(tuple[i]))) + ")";
			// Reuses Items and cuts off the "[i] " prefix, so a list of 1 and 2 prints as [1, 2].
			if (value is IEnumerable items) return "[" + string.Join(", ", Items(items).Select(item => item.Substring(item.IndexOf(']') + 2))) + "]";
			// A type that does not override ToString prints its short type name instead of the
			// default full name.
			return type.GetMethod("ToString", Type.EmptyTypes).DeclaringType == typeof(object) || type.GetMethod("ToString", Type.EmptyTypes).DeclaringType == typeof(ValueType) ? type.Name : value.ToString();
		}

		/// <summary>Calls a method of the open view model, or of what a path names (TribeViewModel.Set, @c1.AddStatus, PCCitizenManager.RemoveCitizen).</summary>
		void Call(string path, List<string> args)
		{
			var steps = SplitPath(path);
			string methodName = steps[steps.Count - 1];
			// One step calls on the open view model. A first step that is a member of Open walks
			// from it. Otherwise the text before ".Method" is evaluated as a path: "@c1.AddStatus"
			// evaluates "@c1".
			object open = steps.Count == 1 || (Open != null && FindMember(Open.GetType(), steps[0]) != null)
				? steps.Take(steps.Count - 1).Aggregate((object)OpenOrFail(), Step)
				: EvaluatePath(path.Substring(0, path.Length - methodName.Length - 1));
			// Only public instance methods are candidates, and every overload with that name is
			// tried in turn.
			var methods = open.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(method => method.Name == methodName).ToList();
			if (methods.Count == 0) throw new PlayerException($"{open.GetType().Name} has no public method '{methodName}'");
			Exception lastError = null;
			foreach (var method in methods)
			{
				var parameters = method.GetParameters();
				// Skips an overload whose parameter count cannot take this many arguments,
				// counting optional parameters.
				if (args.Count > parameters.Length || args.Count < parameters.Count(parameter => !parameter.IsOptional)) continue;
				object[] arguments;
				try
				{
					// Arguments are evaluated against each candidate's parameter types; missing
					// ones take the parameter's default value.
					arguments = parameters.Select((parameter, i) => i < args.Count ? Evaluate(args[i], parameter.ParameterType) : parameter.DefaultValue).ToArray();
				}
				catch (PlayerException e)
				{
					// A value that does not fit this overload moves on to the next one; any other
					// exception ends the call.
					lastError = e;
					continue;
				}
				var result = method.Invoke(open, arguments);
				if (method.ReturnType != typeof(void)) Print("=> " + Format(result));
				// The open view model is shown again, since the call may have changed what its
				// bindings read.
				if (Open != null) Show(Open);
				return;
			}
			// The last conversion error explains more than the count message, so it is preferred.
			throw lastError ?? new PlayerException($"{methodName} takes no {args.Count} arguments");
		}

		void SetMember(string path, string valueText)
		{
			var steps = SplitPath(path);
			// Only @id, $ and $$ start a path here; any other first step is a member of the open
			// view model.
			bool rooted = steps[0].StartsWith("@") || steps[0] == "$" || steps[0] == "$$";
			object target = rooted ? EvaluatePath(steps[0]) : OpenOrFail();
			for (int i = rooted ? 1 : 0; i < steps.Count - 1; i++) target = Step(target, steps[i]);
			var last = steps[steps.Count - 1];
			if (last.StartsWith("["))
			{
				if (!(target is IList list)) throw new PlayerException("only a list item can be set by index");
				// The step "[2]" gives 2; an index outside the list fails in the list's own
				// indexer.
				int index = int.Parse(last.Trim('[', ']'), CultureInfo.InvariantCulture);
				list[index] = Evaluate(valueText, SerializerElementType(list.GetType()));
				return;
			}
			// FindMember also finds private and inherited fields and properties.
			var member = FindMember(target.GetType(), last) ?? throw new PlayerException($"{target.GetType().Name} has no member '{last}'");
			if (member is FieldInfo field)
			{
				field.SetValue(target, Evaluate(valueText, field.FieldType));
			}
			else
			{
				var property = (PropertyInfo)member;
				if (!property.CanWrite) throw new PlayerException($"{property.Name} can't be set");
				property.SetValue(target, Evaluate(valueText, property.PropertyType));
			}
		}

		static Type SerializerElementType(Type type) => VMSerializer.ElementType(type) ?? typeof(object);

		/// <summary>Evaluates a value: null, true, false, a number, "text", [X, Y], Type.Value, or a path from @id, $, $$ or a bound type.</summary>
		public object Evaluate(string text, Type target)
		{
			// The checks run in order: null, a bool, quoted text, a list, a number (a digit, or
			// '-' followed by more), then a path.
			text = text.Trim();
			object value;
			if (text == "null") return null;
			if (text == "true" || text == "false") value = text == "true";
			else if (text.StartsWith("\"")) value = Unquote(text);
			else if (text.StartsWith("[")) return EvaluateList(text, target);
			else if (char.IsDigit(text[0]) || (text[0] == '-' && text.Length > 1)) value = decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
			else value = EvaluatePath(text);
			return ConvertTo(value, target, text);
		}

		static object ConvertTo(object value, Type target, string text)
		{
			// Null passes for any target. A value that already fits is returned as it is.
			if (value == null || target.IsInstanceOfType(value)) return value;
			var underlying = Nullable.GetUnderlyingType(target) ?? target;
			if (value is decimal && (underlying.IsPrimitive || underlying == typeof(decimal)))
			{
				// Numbers convert through Convert.ChangeType, which rounds: "2.5" for an int gives
				// 2. A value too large for the type throws an OverflowException.
				return System.Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
			}
			throw new PlayerException($"{text} is no {target.Name}");
		}

		/// <summary>[X, Y] made as the type needed: a collection of the items (a dictionary of [key, value] pairs), else an object built from them, such as a pair.</summary>
		object EvaluateList(string text, Type target)
		{
			// The outer brackets are dropped and the text is split at top-level commas. Blank
			// items are dropped, so "[]" gives no items.
			var texts = SplitTopLevel(text.Substring(1, text.Length - 2), ',').Where(item => item.Trim().Length > 0).ToList();
			var dictionaryTypes = VMSerializer.DictionaryTypes(target);
			if (dictionaryTypes != null)
			{
				// An interface target gets a Dictionary of the same key and value types. A
				// repeated key keeps its last value.
				var dictionary = (IDictionary)Activator.CreateInstance(target.IsInterface ? typeof(Dictionary<,>).MakeGenericType(dictionaryTypes) : target);
				var pairType = typeof(KeyValuePair<,>).MakeGenericType(dictionaryTypes);
				// Each item is evaluated as a KeyValuePair of the key and value types, written as
				// [key, value].
				foreach (var item in texts.Select(item => Evaluate(item, pairType)))
				{
					dictionary[pairType.GetProperty("Key").GetValue(item)] = pairType.GetProperty("Value").GetValue(item);
				}
				return dictionary;
			}
			if (target != typeof(object) && VMSerializer.ElementType(target) == null)
			{
				// For a type that is not a collection, the first constructor with as many
				// parameters as there are items builds it.
				var constructor = target.GetConstructors().FirstOrDefault(found => found.GetParameters().Length == texts.Count)
					?? throw new PlayerException($"a {target.Name} is not made of {texts.Count} values");
				return constructor.Invoke(constructor.GetParameters().Select((parameter, i) => Evaluate(texts[i], parameter.ParameterType)).ToArray());
			}
			var elementType = SerializerElementType(target);
			var items = texts.Select(item => Evaluate(item, elementType)).ToList();
			// With no specific type, a list of objects is made.
			return VMSerializer.MakeCollection(target == typeof(object) ? typeof(List<object>) : target, elementType, items);
		}

		object EvaluatePath(string text)
		{
			var steps = SplitPath(text);
			object value;
			// The index of the first step that is still left to walk after the root.
			int next = 1;
			if (steps[0] == "$")
			{
				value = OpenOrFail();
			}
			else if (steps[0] == "$$")
			{
				// The view model open before the open one, as the view that holds both hands one to the other.
				value = Opened.Count > 1 ? Opened[Opened.Count - 2] : throw new PlayerException("no view model is open before this one");
			}
			else if (steps[0].StartsWith("@"))
			{
				if (!World.TryGetObject(steps[0].Substring(1), out value)) throw new PlayerException($"the world has no object '{steps[0]}'");
			}
			else
			{
				// The longest run of names that makes a type: an enum value, or an object bound to that type.
				var names = steps.TakeWhile(step => !step.StartsWith("[")).ToList();
				value = null;
				for (next = names.Count; next > 0; next--)
				{
					// "EAudioCategory.Music" is tried in full first; then "EAudioCategory" is
					// found as an enum and "Music" is parsed as its value.
					var type = TryFindType(string.Join(".", names.Take(next)));
					if (type == null) continue;
					if (type.IsEnum && next < names.Count)
					{
						// The step after the type is consumed as the enum value, so next moves
						// past it.
						value = Enum.Parse(type, names[next]);
						next++;
					}
					else if (Container.HasBinding(type))
					{
						value = Container.Resolve(type);
					}
					else
					{
						// A type that is found but not bound fails at once; shorter names are not
						// tried.
						throw new PlayerException($"{type.Name} is not bound");
					}
					break;
				}
				// No prefix of the names makes a type.
				if (next == 0) throw new PlayerException($"unknown value '{text}'");
			}
			foreach (var step in steps.Skip(next)) value = Step(value, step);
			return value;
		}

		object Step(object value, string step)
		{
			if (value == null) throw new PlayerException($"null has no '{step}'");
			if (step.StartsWith("["))
			{
				string inner = step.Substring(1, step.Length - 2);
				if (value is IDictionary dictionary)
				{
					// A dictionary key is evaluated as the dictionary's key type, so ["k"] and [1]
					// can both look up entries.
					var keyType = VMSerializer.DictionaryTypes(value.GetType())?[0] ?? typeof(object);
					var key = Evaluate(inner, keyType);
					if (!dictionary.Contains(key)) throw new PlayerException($"no key {inner}");
					return dictionary[key];
				}
				int index = (int)ConvertTo(Evaluate(inner, typeof(int)), typeof(int), inner);
				// Any enumerable can be indexed; it is copied into a list on each step.
				var items = (value as IEnumerable ?? throw new PlayerException($"{value.GetType().Name} has no items")).Cast<object>().ToList();
				if (index < 0 || index >= items.Count) throw new PlayerException($"index {index} is out of range (count {items.Count})");
				return items[index];
			}
			var member = FindMember(value.GetType(), step) ?? throw new PlayerException($"{value.GetType().Name} has no member '{step}'");
			return member is FieldInfo field ? field.GetValue(value) : ((PropertyInfo)member).GetValue(value);
		}

		static MemberInfo FindMember(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				// At each level a field wins over a property of the same name, and levels are
				// searched from the most derived type up.
				var member = (MemberInfo)t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly) ?? t.GetProperty(name, AnyInstance | BindingFlags.DeclaredOnly);
				if (member != null) return member;
			}
			return null;
		}

		/// <summary>Splits "a.b[0][\"k\"]" into a, b, [0], ["k"].</summary>
		static List<string> SplitPath(string text)
		{
			var steps = new List<string>();
			int i = 0;
			while (i < text.Length)
			{
				// Dots only separate steps, so "a..b" reads the same as "a.b".
				if (text[i] == '.')
				{
					i++;
					continue;
				}
				int start = i;
				if (text[i] == '[')
				{
					int depth = 0;
					bool quoted = false;
					for (; i < text.Length; i++)
					{
						// A quote not preceded by a backslash toggles quoting, so a ']' inside
						// ["a]"] does not close the step.
						if (text[i] == '"' && (i == 0 || text[i - 1] != '\\')) quoted = !quoted;
						else if (!quoted && text[i] == '[') depth++;
						else if (!quoted && text[i] == ']' && --depth == 0) break;
					}
					if (i >= text.Length) throw new PlayerException($"unclosed [ in '{text}'");
					// The step keeps its brackets, as in "[0]", which Step and SetMember then
					// strip.
					steps.Add(text.Substring(start, ++i - start));
					continue;
				}
				while (i < text.Length && text[i] != '.' && text[i] != '[') i++;
				steps.Add(text.Substring(start, i - start));
			}
			return steps;
		}

		static string Unquote(string text)
		{
			if (text.Length < 2 || !text.EndsWith("\"")) throw new PlayerException($"unclosed text {text}");
			var inner = new StringBuilder();
			for (int i = 1; i < text.Length - 1; i++)
			{
				// A backslash takes the next character literally: "a\"b" gives a"b. A backslash
				// just before the closing quote is kept.
				if (text[i] == '\\' && i + 1 < text.Length - 1) i++;
				inner.Append(text[i]);
			}
			return inner.ToString();
		}

		/// <summary>Splits at the separator where no quote or bracket is open.</summary>
		static List<string> SplitTopLevel(string text, char separator)
		{
			var parts = new List<string>();
			var current = new StringBuilder();
			int depth = 0;
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				// Quotes and brackets are kept in the parts; only the separator itself is dropped.
				if (c == '"' && (i == 0 || text[i - 1] != '\\')) quoted = !quoted;
				else if (!quoted && c == '[') depth++;
				else if (!quoted && c == ']') depth--;
				// A space separator splits at any whitespace, so tabs also separate words.
				bool split = !quoted && depth == 0 && (separator == ' ' ? char.IsWhiteSpace(c) : c == separator);
				if (split)
				{
					parts.Add(current.ToString());
					current.Clear();
				}
				else
				{
					current.Append(c);
				}
			}
			parts.Add(current.ToString());
			return parts;
		}

		/// <summary>
		/// Empty words from repeated spaces are dropped: call Set "a b" [1, 2] gives call, Set, "a
		/// b" and [1, 2].
		/// </summary>
		static List<string> Tokenize(string line) => SplitTopLevel(line.Trim(), ' ').Where(word => word.Length > 0).ToList();

		static Type TryFindType(string name)
		{
			try
			{
				// The serializer signals an unknown name with a FormatException, which becomes
				// null here; other exceptions pass on.
				return VMSerializer.FindType(name);
			}
			catch (FormatException)
			{
				return null;
			}
		}

		static Type FindType(string name) => TryFindType(name) ?? throw new PlayerException($"unknown type '{name}'");
	}

	/// <summary>A mistake in a command: printed as one error line.</summary>
	public class PlayerException : Exception
	{
		/// <summary>
		/// Execute prints only this exception's message, with no type name before it.
		/// </summary>
		public PlayerException(string message) : base(message)
		{
		}
	}
}
