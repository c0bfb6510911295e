// Stand-in for what Unity's scene and prefab files hold: objects built from short descriptions, with their
// serialized fields wired as the editor would have them. A public or [SerializeField] field of a GameObject,
// Transform or component type that is still null gets the scene's one component of that type if there is one
// (among the scene and the objects that a description makes itself; widgets are never shared), else a new child
// object named after the field carrying that component, wired the same way. A null list or array of what Unity
// serializes gets an empty one.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds objects and wires their serialized fields.
/// </summary>
public static class Wiring
{
	const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>
	/// A new object under parent (or at the root) carrying these components, its fields not yet wired.
	/// </summary>
	public static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	/// <summary>
	/// The component of type T on a new child of parent.
	/// </summary>
	public static T Child<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent, typeof(T)).GetComponent<T>();
	}

	/// <summary>
	/// Wires every component under root. A field's object is shared only if it is the one of its type among the
	/// live scene (not for a prefab) and the components under root now; the parts made for fields are never
	/// shared. Fields hidden from the editor stay as the script leaves them.
	/// </summary>
	public static void Wire(GameObject root)
	{
		List<Component> known = new List<Component>(root.GetComponentsInChildren<Component>(true));
		// A prefab holds no reference into the scene.
		foreach (GameObject go in root.isAsset ? new GameObject[0] : Runtime.Roots)
		{
			if (go != root)
				known.AddRange(go.GetComponentsInChildren<Component>(true));
		}
		foreach (Component c in root.GetComponentsInChildren<Component>(true))
			WireFields(c, known);
	}

	static void WireFields(Component component, List<Component> known)
	{
		// NGUI's own references (a button's tween target, a sprite's atlas) are left to NGUI's defaults.
		if (component is UIRect || component is UIButtonColor)
			return;
		for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(FIELDS | BindingFlags.DeclaredOnly))
			{
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					continue;
				if (field.IsInitOnly || field.GetCustomAttribute<NonSerializedAttribute>() != null || field.GetCustomAttribute<HideInInspector>() != null)
					continue;
				object value = field.GetValue(component);
				if (value is Object ? (Object)value != null : value != null)
					continue;
				// Unity's serializer never leaves a list or array of what it serializes null: it gets an empty one.
				Type element = field.FieldType.IsArray ? field.FieldType.GetElementType()
					: field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? field.FieldType.GetGenericArguments()[0] : null;
				if (element != null && (element.IsSerializable || typeof(Object).IsAssignableFrom(element)))
				{
					field.SetValue(component, field.FieldType.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(field.FieldType));
					continue;
				}
				Object found = Find(field.FieldType, field.Name, component, known);
				if ((object)found != null)
					field.SetValue(component, found);
			}
		}
	}

	static Object Find(Type type, string name, Component owner, List<Component> known)
	{
		if (type == typeof(GameObject))
			return Make(name, owner.transform);
		if (type == typeof(Transform))
			return Make(name, owner.transform).transform;
		if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			return null;
		List<Component> same = known.FindAll(c => type.IsInstanceOfType(c) && c != null);
		if (same.Count == 1 && !typeof(UIRect).IsAssignableFrom(type))
			return same[0];
		GameObject child = Make(name, owner.transform);
		Component made = child.GetComponent(type) ?? child.AddComponent(type);
		foreach (Component c in child.GetComponents<Component>())
			WireFields(c, known);
		return made;
	}
}
