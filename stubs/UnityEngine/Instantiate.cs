// Stand-in for Unity's object copying behind Object.Instantiate: the hierarchy is copied, each component is a new
// instance whose serialized fields are copied from the original, references inside the copy point at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject hierarchy the way Unity's serializer would.
	/// </summary>
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Copy(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			}
			copy.name = source.name + "(Clone)";
			Transform t = copy.transform;
			if (position != null)
			{
				t.position = position.Value;
				t.rotation = rotation;
			}
			else
			{
				t.position = source.transform.position;
				t.rotation = source.transform.rotation;
			}
			Runtime.Refresh(copy);
			return map[original];
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.activeSelfValue = source.activeSelfValue;
			go.tag = source.tag;
			map[source] = go;
			Transform from = source.transform;
			Transform to = go.transform;
			map[from] = to;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour)
					((Behaviour)n).enabledValue = ((Behaviour)c).enabledValue;
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in from.children)
				Copy(child.gameObject, map).transform.SetParentRaw(to, false);
			return go;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (IsSerialized(f))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		/// Unity's rule (public or [SerializeField], of a serializable type); public auto-properties count too,
		/// so stand-ins that use them keep their values.
		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			bool marked = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
			if (!marked && f.Name.StartsWith("<") && f.Name.EndsWith(">k__BackingField"))
			{
				PropertyInfo p = f.DeclaringType.GetProperty(f.Name.Substring(1, f.Name.IndexOf('>') - 1), Fields);
				marked = p != null && p.GetGetMethod() != null && p.GetSetMethod() != null;
			}
			if (!marked)
				return false;
			Type type = f.FieldType;
			if (type.IsArray)
				return type.GetArrayRank() == 1 && CanSerialize(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return CanSerialize(type.GetGenericArguments()[0]);
			return CanSerialize(type);
		}

		static bool CanSerialize(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.Assembly != typeof(Object).Assembly || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t))
				return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			// A null array, list or serializable class field stays null in the copy in this stub,
			// unlike Unity, whose serializer gives the copy an empty array or list, or a new
			// instance of the class, in its place.
			if (value == null)
				return null;
			Object o = value as Object;
			if ((object)o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array a = (Array)value;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)value)
					list.Add(CopyValue(e, map));
				return list;
			}
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Namespace == "UnityEngine")
				return value;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, copy, t, map);
			return copy;
		}
	}
}
