/*
 * A dragon ball piece that reacts when it is hit.
 */
namespace Welrinor.BubbleShooter.DragonBall
{
	public interface IDragonBall
	{
		void Impact();
	}
}
