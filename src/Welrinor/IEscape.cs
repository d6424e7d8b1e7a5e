/*
 * Something that reacts to the back key. WelrinorEscape hands the key to the newest one added.
 */
namespace Welrinor {
	public interface IEscape {
		void Escaped();
	}
}
