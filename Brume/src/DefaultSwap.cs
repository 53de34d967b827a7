/*
 * Implements ISwap with plain element assignment on any IList.
 */
namespace Brume {
	using System.Collections;

	public class DefaultSwap : ISwap {
		public void Swap(IList array, int left, int right) {
			object temp = array [left];
			array [left] = array [right];
			array [right] = temp;
		}

		public void Set(IList array, int left, int right) {
			// Copies the element at right over the one at left and leaves the element at right
			// unchanged.
			array [left] = array [right];
		}

		public void Set(IList array, int left, object obj) {
			array [left] = obj;
		}
	}
}
