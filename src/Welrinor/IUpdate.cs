/*
 * Something that WelrinorUpdateManager ticks at its own delay instead of every frame.
 */
namespace Welrinor {
	public interface IUpdate {
		void WelrinorUpdate();
	}
}
