/*
 * A canvas kept in WelrinorBlockableCanvasManager's stack: only the top one takes input, and each
 * gets a sorting order above the ones before it while it is shown.
 */
namespace Welrinor {
	public interface IBlockableCanvas {
		void Active();
		void DeActive();
		bool IsBlockable();
		SortOrder GetOrder();
		void SetOrder(SortOrder order);
	}
}
