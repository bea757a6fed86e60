using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Transform lookups and small conversions (the rest of Extensions).
/// </summary>
public static partial class Extensions
{
	/// <summary>
	/// Children named exactly name, in hierarchy order, inactive ones included; with recursive
	/// the whole subtree is searched, otherwise the direct children only.
	/// </summary>
	public static List<Transform> FindChildrenWithName(this Transform parent, string name, bool recursive = false)
	{
		return FindChildren(parent, child => child.name == name, recursive);
	}

	/// <summary>
	/// As FindChildrenWithName, for names containing part, e.g. "Button" finds "LoginButton".
	/// </summary>
	public static List<Transform> FindChildrenWithPartialName(this Transform parent, string part, bool recursive = false)
	{
		return FindChildren(parent, child => child.name.Contains(part), recursive);
	}

	private static List<Transform> FindChildren(Transform parent, Predicate<Transform> match, bool recursive)
	{
		List<Transform> found = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (match(child))
			{
				found.Add(child);
			}
			if (recursive)
			{
				found.AddRange(FindChildren(child, match, true));
			}
		}
		return found;
	}

	/// <summary>
	/// Number of direct children whose GameObject is active.
	/// </summary>
	public static int ChildCountActive(this Transform parent)
	{
		int count = 0;
		for (int i = 0; i < parent.childCount; i++)
		{
			if (parent.GetChild(i).gameObject.activeSelf)
			{
				count++;
			}
		}
		return count;
	}

	public static float GetZ(this RectTransform rectTransform)
	{
		return rectTransform.localPosition.z;
	}

	/// <summary>
	/// Sets the local z, keeping x and y.
	/// </summary>
	public static void SetZ(this RectTransform rectTransform, float z)
	{
		Vector3 position = rectTransform.localPosition;
		position.z = z;
		rectTransform.localPosition = position;
	}

	/// <summary>
	/// A Unix timestamp in seconds as a local time.
	/// </summary>
	public static DateTime ToDateTime(this double unixSeconds)
	{
		return DateTimeOffset.FromUnixTimeMilliseconds((long)(unixSeconds * 1000d)).LocalDateTime;
	}
}
