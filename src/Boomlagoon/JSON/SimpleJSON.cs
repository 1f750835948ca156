/*
 * Adds a stack-style Pop to List<T> and sends log and error strings to Unity's console.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Boomlagoon.JSON
{
	public static class Extensions
	{
		public static T Pop<T>(this List<T> list)
		{
			// Takes the last element and then removes it; on an empty list the index is -1 and the
			// indexer throws.
			T result = list[list.Count-1];
			list.RemoveAt(list.Count-1);
			return result;
		}
	}

	internal static class JSONLogger
	{
		public static void Log(string str)
		{
			Debug.Log(str);
		}
		public static void Error(string str)
		{
			Debug.LogError(str);
		}
	}
}
