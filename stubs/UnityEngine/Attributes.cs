// Stand-in for Unity's script attributes: SerializeField (honoured by Instantiate), RequireComponent (honoured by
// AddComponent), and the inspector-only HideInInspector, Header and Space.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A non-public field that is serialized (copied by Instantiate).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>
	/// Components that AddComponent adds first.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
		}
	}

	/// <summary>
	/// Inspector only: hides a field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>
	/// Inspector only: a heading above a field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}

	/// <summary>
	/// Inspector only: a gap above a field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute
	{
		public readonly float height;

		public SpaceAttribute(float height)
		{
			this.height = height;
		}
	}
}
