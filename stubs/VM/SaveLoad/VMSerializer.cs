// Stand-in for the VM save system's serializer: reads and writes the world format (a save file), JSON
// with "Meta" (string values) and "Objects" (every object of the game, with "$id" and "$type").
// Fields are filled as the engine serializes them: public and [SerializeField] fields by name; "@id"
// is a reference to another object of the file; enums by name; lists, arrays and dictionaries; tuples
// by their items ("Item1"...); a blank named asset (a sprite) for a name that is no reference.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace VM
{
	public static class VMSerializer
	{
		static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		public static VMSerializationSaveData Load(string path) => Read(File.ReadAllText(path));

		public static VMSerializationSaveDataMeta ReadMeta(string json)
		{
			using var document = JsonDocument.Parse(json, Options);
			var meta = new VMSerializationSaveDataMeta();
			ReadMetaInto(document.RootElement, meta);
			return meta;
		}

		static void ReadMetaInto(JsonElement root, VMSerializationSaveDataMeta meta)
		{
			if (root.ValueKind != JsonValueKind.Object) throw new FormatException("a save is a JSON object");
			if (root.TryGetProperty("Meta", out var metaElement))
			{
				foreach (var entry in metaElement.EnumerateObject())
				{
					meta.Meta[entry.Name] = entry.Value.ValueKind == JsonValueKind.String ? entry.Value.GetString() : entry.Value.GetRawText();
				}
			}
		}

		/// <summary>Creates every object, then fills them, then wakes the assets (Awake/OnEnable), as the engine loads them.</summary>
		public static VMSerializationSaveData Read(string json)
		{
			using var document = JsonDocument.Parse(json, Options);
			var data = new VMSerializationSaveData();
			ReadMetaInto(document.RootElement, data);
			var elements = document.RootElement.TryGetProperty("Objects", out var objects) ? objects.EnumerateArray().ToList() : new List<JsonElement>();
			foreach (var element in elements)
			{
				string id = element.GetProperty("$id").GetString();
				var type = FindType(element.GetProperty("$type").GetString());
				if (data.TryGetObject(id, out _)) throw new FormatException($"two objects have the id '{id}'");
				data.Add(id, CreateObject(type, id, element, data));
			}
			foreach (var element in elements)
			{
				data.TryGetObject(element.GetProperty("$id").GetString(), out var value);
				Fill(value, element, data);
			}
			foreach (var asset in data.Objects.OfType<ScriptableObject>()) Engine.Awake(asset);
			return data;
		}

		/// <summary>
		/// Loads a save into the running game: each object of the save fills the game's object of its id
		/// (a plain object held in a field is filled in place, so what the game linked to it stays), an
		/// object the game lacks is added and woken, and the save's meta becomes the game's.
		/// </summary>
		public static void ReadInto(string json, VMSerializationSaveData running)
		{
			using var document = JsonDocument.Parse(json, Options);
			var meta = new VMSerializationSaveDataMeta();
			ReadMetaInto(document.RootElement, meta);
			var elements = document.RootElement.TryGetProperty("Objects", out var objects) ? objects.EnumerateArray().ToList() : new List<JsonElement>();
			var added = new List<object>();
			foreach (var element in elements)
			{
				string id = element.GetProperty("$id").GetString();
				var type = FindType(element.GetProperty("$type").GetString());
				if (running.TryGetObject(id, out var existing))
				{
					if (existing.GetType() != type) throw new FormatException($"'{id}' is a {type.Name} in the save but a {existing.GetType().Name} in the game");
					continue;
				}
				var value = CreateObject(type, id, element, running);
				running.Add(id, value);
				added.Add(value);
			}
			foreach (var element in elements)
			{
				running.TryGetObject(element.GetProperty("$id").GetString(), out var value);
				Fill(value, element, running, inPlace: true);
			}
			foreach (var asset in added.OfType<ScriptableObject>()) Engine.Awake(asset);
			running.Meta = meta.Meta;
		}

		static Type[] KnownTypes = new Type[0];
		static int KnownAssemblies;

		/// <summary>
		/// A type by full name (nested types with '.' or '+'), or by its plain name when only one
		/// type of the project (else of the framework) has it.
		/// </summary>
		public static Type FindType(string name)
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(assembly => !assembly.IsDynamic).ToArray();
			if (assemblies.Length != KnownAssemblies)
			{
				KnownTypes = assemblies.OrderBy(IsFramework).SelectMany(SafeTypes).ToArray();
				KnownAssemblies = assemblies.Length;
			}
			var exact = KnownTypes.FirstOrDefault(type => type.FullName == name) ?? KnownTypes.FirstOrDefault(type => type.FullName?.Replace('+', '.') == name);
			if (exact != null) return exact;
			var byName = KnownTypes.Where(type => !type.IsGenericTypeDefinition && (type.Name == name || type.FullName?.Replace('+', '.').EndsWith("." + name) == true)).ToList();
			var project = byName.Where(type => !IsFramework(type.Assembly)).ToList();
			if (project.Count == 1 || (project.Count == 0 && byName.Count == 1)) return project.Count == 1 ? project[0] : byName[0];
			throw new FormatException(byName.Count == 0 ? $"unknown type '{name}'" : $"type '{name}' is ambiguous");
		}

		static bool IsFramework(Assembly assembly)
		{
			string name = assembly.GetName().Name;
			return name.StartsWith("System") || name.StartsWith("Microsoft") || name.StartsWith("xunit") || name == "netstandard" || name == "mscorlib";
		}

		static IEnumerable<Type> SafeTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(type => type != null);
			}
		}

		/// <summary>
		/// A component becomes an inactive game object (a prefab), or goes on the game object of the object
		/// that its "$gameObject" names (given before it); an asset is not woken yet.
		/// </summary>
		static object CreateObject(Type type, string name, JsonElement element, VMSerializationSaveData data)
		{
			if (typeof(Component).IsAssignableFrom(type) && element.TryGetProperty("$gameObject", out var owner))
			{
				string ownerId = owner.GetString().TrimStart('@');
				if (!data.TryGetObject(ownerId, out var holder) || !(holder is GameObject || holder is Component)) throw new FormatException($"no game object '@{ownerId}' before '{name}'");
				return (holder as GameObject ?? ((Component)holder).gameObject).AddComponent(type);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				var gameObject = new GameObject(name);
				gameObject.SetActive(false);
				return gameObject.AddComponent(type);
			}
			var value = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstanceWithoutAwake(type) : New(type);
			if (value is Object unityObject) unityObject.name = name;
			return value;
		}

		static object New(Type type) => type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(type, true)
			: RuntimeHelpers.GetUninitializedObject(type);

		/// <summary>The serialized fields by the name a file uses: a [field: SerializeField] property by its own name.</summary>
		static Dictionary<string, FieldInfo> FieldsByName(Type type)
		{
			var fields = new Dictionary<string, FieldInfo>();
			foreach (var field in Engine.SerializedFields(type))
			{
				string name = field.Name.StartsWith("<") ? field.Name.Substring(1, field.Name.IndexOf('>') - 1) : field.Name;
				fields.TryAdd(name, field);
			}
			return fields;
		}

		/// <summary>Sets the fields that the element names; inPlace fills a plain object already held in a field instead of replacing it.</summary>
		static object Fill(object target, JsonElement element, VMSerializationSaveData data, bool inPlace = false)
		{
			var fields = FieldsByName(target.GetType());
			foreach (var property in element.EnumerateObject())
			{
				if (property.Name.StartsWith("$")) continue;
				if (!fields.TryGetValue(property.Name, out var field))
				{
					throw new FormatException($"{target.GetType().Name} has no serialized field '{property.Name}'");
				}
				var held = inPlace ? field.GetValue(target) : null;
				if (held != null && property.Value.ValueKind == JsonValueKind.Object && !property.Value.TryGetProperty("$type", out _)
					&& !held.GetType().IsValueType && !(held is Object) && !(held is IEnumerable) && data.GetId(held) == null)
				{
					Fill(held, property.Value, data, inPlace: true);
					continue;
				}
				field.SetValue(target, Convert(property.Value, field.FieldType, data));
			}
			return target;
		}

		public static object Convert(JsonElement element, Type type, VMSerializationSaveData data)
		{
			if (element.ValueKind == JsonValueKind.Null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			var nullable = Nullable.GetUnderlyingType(type);
			if (nullable != null) type = nullable;
			if (element.ValueKind == JsonValueKind.String && type != typeof(string)) return ConvertText(element.GetString(), type, data);
			if (type == typeof(string)) return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
			if (type == typeof(bool)) return element.GetBoolean();
			if (type.IsEnum) return Enum.ToObject(type, element.GetInt64());
			if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(element.GetDouble(), type, CultureInfo.InvariantCulture);
			if (type == typeof(object))
			{
				return element.ValueKind switch
				{
					JsonValueKind.Number => element.GetDouble(),
					JsonValueKind.True => true,
					JsonValueKind.False => false,
					_ => throw new FormatException($"can't read {element.GetRawText()} as an object")
				};
			}
			var dictionaryTypes = DictionaryTypes(type);
			if (dictionaryTypes != null)
			{
				var dictionary = (IDictionary)Activator.CreateInstance(type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(dictionaryTypes) : type);
				if (element.ValueKind == JsonValueKind.Object)
				{
					foreach (var entry in element.EnumerateObject())
					{
						dictionary[ConvertText(entry.Name, dictionaryTypes[0], data)] = Convert(entry.Value, dictionaryTypes[1], data);
					}
				}
				else
				{
					foreach (var entry in element.EnumerateArray())
					{
						dictionary[Convert(entry.GetProperty("Key"), dictionaryTypes[0], data)] = Convert(entry.GetProperty("Value"), dictionaryTypes[1], data);
					}
				}
				return dictionary;
			}
			var elementType = ElementType(type);
			if (elementType != null)
			{
				var items = element.EnumerateArray().Select(item => Convert(item, elementType, data)).ToList();
				return MakeCollection(type, elementType, items);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
			{
				var arguments = type.GetGenericArguments();
				return Activator.CreateInstance(type, Convert(element.GetProperty("Key"), arguments[0], data), Convert(element.GetProperty("Value"), arguments[1], data));
			}
			if (type.IsClass && typeof(ITuple).IsAssignableFrom(type))
			{
				var items = type.GetGenericArguments().Select((argument, i) => Convert(element.GetProperty("Item" + (i + 1)), argument, data)).ToArray();
				return Activator.CreateInstance(type, items);
			}
			if (element.ValueKind == JsonValueKind.Object)
			{
				var concrete = element.TryGetProperty("$type", out var typeName) ? FindType(typeName.GetString()) : type;
				if (!type.IsAssignableFrom(concrete)) throw new FormatException($"{concrete.Name} is no {type.Name}");
				if (concrete.IsAbstract || concrete.IsInterface || typeof(Object).IsAssignableFrom(concrete)) throw new FormatException($"can't make a {concrete.Name} inline; give it an id and refer to it");
				return Fill(New(concrete), element, data);
			}
			throw new FormatException($"can't read {element.GetRawText()} as {type.Name}");
		}

		/// <summary>A text as the type asked for: "@id" a reference, an enum by name, a number, or a blank named asset.</summary>
		static object ConvertText(string text, Type type, VMSerializationSaveData data)
		{
			if (type == typeof(string)) return text;
			if (text.StartsWith("@") && data != null)
			{
				if (!data.TryGetObject(text.Substring(1), out var referenced)) throw new FormatException($"no object '{text}'");
				// A game object field takes the game object that a component (a prefab) is on.
				if (type == typeof(GameObject) && referenced is Component component) return component.gameObject;
				if (!type.IsInstanceOfType(referenced)) throw new FormatException($"'{text}' is no {type.Name}");
				return referenced;
			}
			if (type == typeof(object)) return text;
			if (type.IsEnum) return Enum.Parse(type, text);
			if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
			{
				var placeholder = (Object)(typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true));
				placeholder.name = text;
				return placeholder;
			}
			throw new FormatException($"'{text}' is no {type.Name}");
		}

		public static Type[] DictionaryTypes(Type type)
		{
			var dictionary = type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(IDictionary<,>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				? type
				: type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
			return dictionary?.GetGenericArguments();
		}

		/// <summary>The item type of an array or a generic collection (List, HashSet, IEnumerable...), or null.</summary>
		public static Type ElementType(Type type)
		{
			if (type == typeof(string)) return null;
			if (type.IsArray) return type.GetElementType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)) return type.GetGenericArguments()[0];
			return type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0];
		}

		/// <summary>Makes the collection type that is asked for (an array, a List, a HashSet...) from the items.</summary>
		public static object MakeCollection(Type type, Type elementType, IList items)
		{
			if (type.IsArray)
			{
				var array = Array.CreateInstance(elementType, items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
				return array;
			}
			var concrete = type.IsInterface || type.IsAbstract ? typeof(List<>).MakeGenericType(elementType) : type;
			var collection = Activator.CreateInstance(concrete);
			var add = concrete.GetMethod("Add", new[] { elementType });
			foreach (var item in items) add.Invoke(collection, new[] { item });
			return collection;
		}

		/// <summary>Writes the save: the meta, then each object with its id, type and serialized fields.</summary>
		public static string Write(VMSerializationSaveData data)
		{
			using var stream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				writer.WriteStartObject();
				writer.WriteStartObject("Meta");
				foreach (var entry in data.Meta) writer.WriteString(entry.Key, entry.Value);
				writer.WriteEndObject();
				writer.WriteStartArray("Objects");
				var gameObjectIds = new Dictionary<GameObject, string>();
				foreach (var entry in data.ObjectsWithIds)
				{
					writer.WriteStartObject();
					writer.WriteString("$id", entry.Key);
					writer.WriteString("$type", entry.Value.GetType().FullName);
					// A component on the game object of an object written before it goes back on it.
					var holder = entry.Value as GameObject ?? (entry.Value as Component)?.gameObject;
					if (holder != null && !gameObjectIds.TryAdd(holder, entry.Key)) writer.WriteString("$gameObject", "@" + gameObjectIds[holder]);
					WriteFields(writer, entry.Value, data, new HashSet<object>(ReferenceEqualityComparer.Instance));
					writer.WriteEndObject();
				}
				writer.WriteEndArray();
				writer.WriteEndObject();
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void WriteFields(Utf8JsonWriter writer, object value, VMSerializationSaveData data, HashSet<object> path)
		{
			foreach (var field in Engine.SerializedFields(value.GetType()).Where(field => !typeof(Delegate).IsAssignableFrom(field.FieldType)))
			{
				string name = field.Name.StartsWith("<") ? field.Name.Substring(1, field.Name.IndexOf('>') - 1) : field.Name;
				writer.WritePropertyName(name);
				WriteValue(writer, field.GetValue(value), field.FieldType, data, path);
			}
		}

		static void WriteValue(Utf8JsonWriter writer, object value, Type declared, VMSerializationSaveData data, HashSet<object> path)
		{
			string id = data.GetId(value);
			switch (value)
			{
				case null: writer.WriteNullValue(); return;
				case string text: writer.WriteStringValue(text); return;
				case bool flag: writer.WriteBooleanValue(flag); return;
				case Enum enumValue: writer.WriteStringValue(enumValue.ToString()); return;
				case IFormattable number when value.GetType().IsPrimitive || value is decimal:
					writer.WriteRawValue(number.ToString(value is float ? "R" : null, CultureInfo.InvariantCulture)); return;
			}
			if (id != null)
			{
				writer.WriteStringValue("@" + id);
				return;
			}
			if (value is Object unityObject)
			{
				// Scene objects are not saved; an asset of no id (a sprite) is kept by its name.
				if (value is Component || value is GameObject || !unityObject) writer.WriteNullValue();
				else writer.WriteStringValue(unityObject.name);
				return;
			}
			if (!path.Add(value)) throw new InvalidOperationException($"a {value.GetType().Name} holds itself; give it an id");
			var type = value.GetType();
			if (value is IDictionary dictionary)
			{
				var keyType = DictionaryTypes(type)?[0] ?? typeof(object);
				bool plainKeys = keyType == typeof(string) || keyType.IsEnum || keyType.IsPrimitive;
				if (plainKeys) writer.WriteStartObject(); else writer.WriteStartArray();
				foreach (DictionaryEntry entry in dictionary)
				{
					var valueType = DictionaryTypes(type)?[1] ?? typeof(object);
					if (plainKeys)
					{
						writer.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
						WriteValue(writer, entry.Value, valueType, data, path);
						continue;
					}
					writer.WriteStartObject();
					writer.WritePropertyName("Key");
					WriteValue(writer, entry.Key, keyType, data, path);
					writer.WritePropertyName("Value");
					WriteValue(writer, entry.Value, valueType, data, path);
					writer.WriteEndObject();
				}
				if (plainKeys) writer.WriteEndObject(); else writer.WriteEndArray();
			}
			else if (value is IEnumerable items)
			{
				writer.WriteStartArray();
				foreach (var item in items) WriteValue(writer, item, ElementType(type) ?? typeof(object), data, path);
				writer.WriteEndArray();
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
			{
				writer.WriteStartObject();
				writer.WritePropertyName("Key");
				WriteValue(writer, type.GetProperty("Key").GetValue(value), type.GetGenericArguments()[0], data, path);
				writer.WritePropertyName("Value");
				WriteValue(writer, type.GetProperty("Value").GetValue(value), type.GetGenericArguments()[1], data, path);
				writer.WriteEndObject();
			}
			else if (value is ITuple tuple && type.IsClass)
			{
				writer.WriteStartObject();
				for (int i = 0; i < tuple.Length; i++)
				{
					writer.WritePropertyName("Item" + (i + 1));
					WriteValue(writer, tuple[i], type.GetGenericArguments()[i], data, path);
				}
				writer.WriteEndObject();
			}
			else
			{
				writer.WriteStartObject();
				if (type != declared && !(Nullable.GetUnderlyingType(declared) == type)) writer.WriteString("$type", type.FullName);
				WriteFields(writer, value, data, path);
				writer.WriteEndObject();
			}
			path.Remove(value);
		}
	}
}
