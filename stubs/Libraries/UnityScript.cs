// Stand-in for the UnityScript runtime library (UnityScript.Lang): the helpers that
// UnityScript-compiled code calls for `.length` and for `for (x in collection)` loops.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(string s) { return s.Length; }
		public static int get_length(Array a) { return a.Length; }
	}

	public static class UnityRuntimeServices
	{
		// Walks a list by index so that Update may write the loop variable back into it.
		class ListEnumerator : IEnumerator
		{
			readonly IList list;
			int index = -1;
			public ListEnumerator(IList l) { list = l; }
			public object Current { get { return list[index]; } }
			public bool MoveNext() { return ++index < list.Count; }
			public void Reset() { index = -1; }
			public void Update(object value) { if (!ReferenceEquals(list[index], value)) list[index] = value; }
		}

		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return Array.Empty<object>().GetEnumerator();
			if (obj is IList l) return new ListEnumerator(l);
			return ((IEnumerable)obj).GetEnumerator();
		}

		public static void Update(IEnumerator e, object newValue)
		{
			if (e is ListEnumerator le) le.Update(newValue);
		}
	}
}
