using System;
using System.Collections;
using System.Globalization;

namespace Data
{
	/// <summary>
	/// Reading parsed JSON (MiniJSON: Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double,
	/// bool, string, null) into typed values.
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// The value under key converted to T, or default(T) when it is missing, null or not convertible.
		/// </summary>
		public static T CastChildWith<T>(IDictionary dict, string key)
		{
			object value;
			if (dict == null || !dict.Contains(key) || !TryParse(dict[key], typeof(T), out value))
			{
				return default(T);
			}
			return (T)value;
		}

		/// <summary>Null when dict is null or the child is missing or not an object.</summary>
		public static IDictionary GetChildAsDict(IDictionary dict, string key)
		{
			return dict != null && dict.Contains(key) ? dict[key] as IDictionary : null;
		}

		/// <summary>Null when dict is null or the child is missing or not an array.</summary>
		public static IList GetChildAsList(IDictionary dict, string key)
		{
			return dict != null && dict.Contains(key) ? dict[key] as IList : null;
		}

		public static Type CreateGenericType(Type genericDefinition, Type[] args)
		{
			return genericDefinition.MakeGenericType(args);
		}

		/// <summary>
		/// Converts a JSON scalar to target: numbers to any number type, enum or string, 0/1 to bool,
		/// strings to numbers, bools or enums (by name or number). On failure result is the default of
		/// target and false is returned.
		/// </summary>
		public static bool TryParse(object value, Type target, out object result)
		{
			result = target.IsValueType ? Activator.CreateInstance(target) : null;
			if (value == null)
			{
				return false;
			}
			try
			{
				string text = value as string;
				object parsed;
				if (target.IsInstanceOfType(value))
				{
					parsed = value;
				}
				else if (target.IsEnum)
				{
					parsed = text != null ? Enum.Parse(target, text, true) : Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
				}
				else if (target == typeof(bool) && text != null && text.Length > 0 && char.IsDigit(text[text.Length - 1]))
				{
					parsed = double.Parse(text, CultureInfo.InvariantCulture) != 0;
				}
				else
				{
					parsed = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
				}
				result = parsed;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
