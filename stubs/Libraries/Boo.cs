// Stand-in for the Boo runtime (Boo.Lang, Boo.Lang.Runtime) that UnityScript-compiled code calls:
// coercion, addition and equality done at run time as the language does them.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (value is IConvertible && (toType.IsPrimitive || toType.IsEnum || toType == typeof(string)))
				return toType.IsEnum ? Enum.ToObject(toType, value) : Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return lhs + Text(rhs);
		}

		public static object op_Addition(object lhs, object rhs)
		{
			if (lhs is string || rhs is string) return Text(lhs) + Text(rhs);
			if (!IsNumber(lhs) || !IsNumber(rhs)) throw new InvalidOperationException("Cannot add " + lhs + " and " + rhs);
			if (lhs is double || rhs is double) return Convert.ToDouble(lhs) + Convert.ToDouble(rhs);
			if (lhs is float || rhs is float) return Convert.ToSingle(lhs) + Convert.ToSingle(rhs);
			if (lhs is long || rhs is long) return Convert.ToInt64(lhs) + Convert.ToInt64(rhs);
			return Convert.ToInt32(lhs) + Convert.ToInt32(rhs);
		}

		public static bool op_Equality(object lhs, object rhs)
		{
			return EqualityOperator(lhs, rhs);
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs == null) return rhs.Equals(null);
			if (rhs == null) return lhs.Equals(null);
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			if (lhs is Array a && rhs is Array b)
			{
				if (a.Length != b.Length) return false;
				for (int i = 0; i < a.Length; i++) if (!EqualityOperator(a.GetValue(i), b.GetValue(i))) return false;
				return true;
			}
			return lhs.Equals(rhs);
		}

		static bool IsNumber(object o)
		{
			return o != null && (o.GetType().IsPrimitive && !(o is bool) && !(o is char) || o is decimal);
		}

		static string Text(object o)
		{
			return o == null ? "" : Convert.ToString(o, CultureInfo.InvariantCulture);
		}
	}
}
