// Stand-in for the UnityScript runtime's dynamic array, UnityScript.Lang.Array: a list of objects
// with the members the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();

		public int Count { get { return items.Count; } }
		public int length { get { return items.Count; } }

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Add(object value) { items.Add(value); }
		public void Push(object value) { items.Add(value); }
		public void RemoveAt(int index) { items.RemoveAt(index); }

		/// <summary>A typed array of the values, each converted to the element type.</summary>
		public System.Array ToBuiltin(Type type)
		{
			System.Array array = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
				array.SetValue(Boo.Lang.Runtime.RuntimeServices.Coerce(items[i], type), i);
			return array;
		}

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

		/// <summary>The values joined by commas, as Debug.Log shows them.</summary>
		public override string ToString() { return string.Join(",", items); }
	}
}
