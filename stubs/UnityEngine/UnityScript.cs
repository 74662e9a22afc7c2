// Stand-in for the UnityScript runtime (Unity's JavaScript dialect, used by scripts converted to C#): its Array and loop services.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	/// <summary>UnityScript's untyped growable array.</summary>
	public class Array : ArrayList
	{
		/// <summary>A typed .NET array holding the same elements.</summary>
		public System.Array ToBuiltin(Type type)
		{
			return ToArray(type);
		}
	}

	/// <summary>The runtime helpers that compiled UnityScript `for (x in collection)` loops call.</summary>
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null)
			{
				return new object[0].GetEnumerator();
			}
			if (obj is IList list && !list.IsReadOnly && !list.IsFixedSize)
			{
				return new ListEnumerator(list);
			}
			return ((IEnumerable)obj).GetEnumerator();
		}

		/// <summary>Writes a changed loop value back into the list being walked; other collections keep their values.</summary>
		public static void Update(IEnumerator e, object newValue)
		{
			if (e is ListEnumerator le)
			{
				le.Set(newValue);
			}
		}

		sealed class ListEnumerator : IEnumerator
		{
			readonly IList _list;
			int _index = -1;

			internal ListEnumerator(IList list)
			{
				_list = list;
			}

			public object Current => _list[_index];

			public bool MoveNext()
			{
				return ++_index < _list.Count;
			}

			public void Reset()
			{
				_index = -1;
			}

			internal void Set(object value)
			{
				_list[_index] = value;
			}
		}
	}
}
