// Stand-in for the Unity engine: Instantiate's copy of a GameObject hierarchy or an object, by Unity's serialization rules
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Which fields the engine keeps (Unity's serialization rules), and the copy Instantiate makes of them.
	/// Engine stand-in types (namespaces UnityEngine*, TMPro*, I2*) keep all their instance fields; the game's
	/// types keep public and fields of serializable types. Neither keeps [NonSerialized],
	/// static, const or delegate fields. References to objects inside the copy point at the copies.
	/// </summary>
	internal static class Copier
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static bool IsEngineType(Type t)
		{
			string ns = t.Namespace ?? "";
			return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro") || ns.StartsWith("I2");
		}

		/// <summary>The fields the engine keeps for this type, its base types included.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] found;
			if (s_Fields.TryGetValue(type, out found))
				return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					if (IsEngineType(t) || (!f.IsInitOnly && (f.IsPublic || HasSerializeField(f)) && IsSerializable(f.FieldType)))
						list.Add(f);
				}
			found = list.ToArray();
			s_Fields[type] = found;
			return found;
		}

		static bool HasSerializeField(FieldInfo f)
		{
			foreach (CustomAttributeData a in f.CustomAttributes)
				if (a.AttributeType.Name == "SerializeField" || a.AttributeType.Name == "SerializeFieldAttribute")
					return true;
			return false;
		}

		/// <summary>Unity's serializable field types: primitives, strings, enums, engine objects and values, [Serializable] types, and arrays and List&lt;T&gt; of those.</summary>
		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition || (t.Namespace ?? "").StartsWith("System"))
				return false;
			return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		// ---- Instantiate -------------------------------------------------------------------------------------

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				Object copy = (Object)Create(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.m_Name = original.m_Name + "(Clone)";
				ScriptableObject so = copy as ScriptableObject;
				if (so != null)
					so.Wake();
				return copy;
			}

			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(source, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields(p.Key, p.Value, map);
			root.m_Name = source.m_Name + "(Clone)";
			Transform t = root.transform;
			if (parent == null || worldPositionStays)
			{
				t.m_LocalPosition = source.transform.position;
				t.m_LocalRotation = source.transform.rotation;
			}
			if (parent != null)
				t.SetParent(parent, worldPositionStays);
			if (position != null)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			foreach (GameObject g in root.Tree())
				g.m_Building = false;
			if (root.m_Parent == null)
				EngineStandIn.s_Roots.Add(root);
			root.RefreshTree();   // Awake and OnEnable, on an active copy
			return (Object)map[original];
		}

		/// <summary>A detached copy of the GameObject tree, no fields copied yet; pairs lists (original, copy) components.</summary>
		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.m_Name, (Transform)Create(source.transform.GetType()), false);
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			foreach (Component c in source.m_Components)
			{
				Component cc = c is Transform ? copy.transform : (Component)Create(c.GetType());
				if (!(c is Transform))
				{
					cc.m_GameObject = copy;
					copy.m_Components.Add(cc);
				}
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (GameObject child in source.m_Children)
			{
				GameObject cc = CopyTree(child, map, pairs);
				cc.m_Parent = copy;
				copy.m_Children.Add(cc);
			}
			return copy;
		}

		/// <summary>A new object of the type, built by its parameterless constructor so that field initializers run.</summary>
		internal static object Create(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v is Type || v is Delegate)
				return v is Delegate ? null : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is decimal)
				return v;
			Object o = v as Object;
			object mapped;
			if (o != null)
				return map.TryGetValue(o, out mapped) ? mapped : o;
			if (t.IsValueType)
			{
				foreach (FieldInfo f in SerializedFields(t))
					if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum)
						f.SetValue(v, CopyValue(f.GetValue(v), map));
				return v;
			}
			if (map.TryGetValue(v, out mapped))
				return mapped;
			Array array = v as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				map[v] = copy;
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			IDictionary dict = v as IDictionary;
			if (dict != null)
			{
				IDictionary copy = (IDictionary)Create(t);
				map[v] = copy;
				foreach (DictionaryEntry e in dict)
					copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
				return copy;
			}
			IList list = v as IList;
			if (list != null && t.IsGenericType)
			{
				IList copy = (IList)Create(t);
				map[v] = copy;
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			if (IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = Create(t);
				map[v] = copy;
				CopyFields(v, copy, map);
				return copy;
			}
			return v;   // anything else is shared, not copied
		}
	}
}
