// Stand-in for the Boo runtime helpers that compiled UnityScript calls.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static float UnboxSingle(object value) { return Convert.ToSingle(value); }

		/// <summary>The value itself where it already is of the type, else converted to it.</summary>
		public static object Coerce(object value, Type type)
		{
			return value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type);
		}
	}
}
