// Stand-in for NGUI's BetterList<T>: a growing array; enumeration reads it live, so adding while walking is safe.
using System;
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer = new T[0];
	public int size;

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(32, size * 2));
		buffer[size++] = item;
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; i++) yield return buffer[i];
	}
}
