// Plain stand-in of the UnityScript and Boo runtime helpers that scripts converted from
// UnityScript call: a growable Array, parseInt, and Boo's dynamic equality and conversions.
using System;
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

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == null || rhs == null) return lhs == rhs;
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}

		static bool IsNumber(object o) => o is int || o is long || o is float || o is double || o is decimal;

		public static object Coerce(object value, Type toType) =>
			value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);

		public static float UnboxSingle(object value) => Convert.ToSingle(value, CultureInfo.InvariantCulture);

		public static bool ToBool(object value) => value switch
		{
			null => false,
			bool b => b,
			string s => s.Length > 0,
			_ when IsNumber(value) => Convert.ToDouble(value) != 0,
			_ => true,
		};

		public static object GetProperty(object target, string name) => target.GetType().GetProperty(name).GetValue(target);
	}
}
