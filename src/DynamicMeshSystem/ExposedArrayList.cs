using System.Collections.Generic;

namespace DynamicMeshSystem {
	/// <summary>
	/// A list whose slots can be written by index: new ExposedArrayList(4) holds 4 default slots,
	/// and setting an index past the end grows the list up to it.
	/// </summary>
	public class ExposedArrayList<T> : List<T>, IList<T> {
		public ExposedArrayList() { }

		public ExposedArrayList(int count) : base(count) {
			for(int i = 0; i < count; i++) {
				Add(default(T));
			}
		}

		public new T this[int index] {
			get { return base[index]; }
			set {
				while(Count <= index) {
					Add(default(T));
				}
				base[index] = value;
			}
		}

		T IList<T>.this[int index] {
			get { return this[index]; }
			set { this[index] = value; }
		}

		/// <summary>
		/// Writes every item into arr from offset on; arr must already reach that far or grow by
		/// index.
		/// </summary>
		public void AppendToArray(IList<T> arr, int offset) {
			for(int i = 0; i < Count; i++) {
				arr[offset + i] = base[i];
			}
		}
	}
}
