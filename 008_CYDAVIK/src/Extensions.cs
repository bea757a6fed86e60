/*
 * Extension helpers for a prefix test on strings, writing an object's printed form to a file, and
 * formatting a non-generic dictionary. PrintToFile and the dictionary formatter both build their
 * text through Print.
 */
using CYDAVIK.Core.Synapse.V1;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Extensions
{


	/// <summary>
	/// Returns false when either string is null or empty, then compares characters one by one.
	/// "abc" begins with "ab", but nothing begins with "".
	/// </summary>
	public static bool BeginsWith(this string self, string target)
	{
		if (string.IsNullOrEmpty(self) || string.IsNullOrEmpty(target))
		{
			return false;
		}

		if (self.Length < target.Length)
		{
			return false;
		}

		for (int i = 0; i < target.Length; i++)
		{
			if (self[i] != target[i]) return false;
		}

		return true;
	}

	public static string Print(this object obj, int depth = 0, string name = "")
	{
		string print = string.Empty;

        return print;
	}

	public static void PrintToFile(this object obj, string path)
	{

		string print = obj.Print();

		// WriteAllText replaces any existing file at the path.
		System.IO.File.WriteAllText(path, print);
		Debug.Log("Log writed to " + path);
	}

	public static string ToString(this IDictionary source,
	string keyValueSeparator,
	string sequenceSeparator, int depth = 0)
	{
		// Null gives "Null" and empty gives "Empty". Otherwise each entry is indented by depth
		// tabs. Example, depth 1, "=" and ";": "\n\t[k]=<value>;".
		string res = "\n";
		if (source is null)
			return "Null";
		if (source.Count == 0)
			return "Empty";
		string spaces = new string('\t', depth);

		foreach (var ob in source)
		{
			Type thisType = ob.GetType();
			if (thisType.IsAssignableFrom(typeof(DictionaryEntry)))
			{
				DictionaryEntry entry = (DictionaryEntry)ob;
				res += $"{spaces}[{entry.Key}]{keyValueSeparator}{entry.Value.Print(depth)}{sequenceSeparator}";
			}
		}

		return res;
	}
}
