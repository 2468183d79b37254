// Plain stand-in of the UnityScript runtime helpers that scripts converted from UnityScript
// call: a growable Array and parseInt.
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
	public class Array
	{
		List<object> items = new List<object>();
		public void Add(object value) => items.Add(value);
		public void Clear() => items.Clear();
		public int length => items.Count;
		public object this[int index] => items[index];
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value) => int.Parse(value.Trim(), CultureInfo.InvariantCulture);
	}
}
