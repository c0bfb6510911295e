// Stand-in for spine-unity's SkeletonExtensions: setting a skeleton's tint from a Unity colour.
using UnityEngine;

/// <summary>
/// Unity colour helpers for Spine.Skeleton.
/// </summary>
public static class SkeletonExtensions
{
	public static void SetColor(this Spine.Skeleton skeleton, Color color)
	{
		skeleton.r = color.r;
		skeleton.g = color.g;
		skeleton.b = color.b;
		skeleton.a = color.a;
	}
}
