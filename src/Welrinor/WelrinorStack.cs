/*
 * Last-in-first-out stack built on a List, where the end of the list is the top.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Welrinor
{
	public class WelrinorStack<T> {
		private List<T> items = new List<T>();

		// Put an item on the top of the stack.
		public void Push(T item) {
			items.Add(item);
		}

		// Pop the top item off the stack.
		public T Pop() {
			// Popping an empty stack returns default(T) instead of throwing, which looks the same
			// as a stored default value, so check IsEmpty first.
			if (!IsEmpty()) {
				T popped = items[items.Count - 1];
				items.RemoveAt(items.Count - 1);
				return popped;
			}
			return default(T);
		}

		// Show the item on the top of the stack.
		public T Peek() {
			if (!IsEmpty()) {
				return items[items.Count - 1];
			}
			return default(T);
		}

		public void Remove(T item) {
			// Removes the first match counting from the bottom, so with duplicates the oldest
			// entry is removed.
			items.Remove(item);
		}

		// Test if the stack is empty.
		public bool IsEmpty() {
			return items.Count == 0;
		}
		public int Size() {
			return items.Count;
		}

		public bool Contains(T item) {
			return items.Contains(item);
		}
	}
}
