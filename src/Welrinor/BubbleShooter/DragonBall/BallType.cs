/*
 * The kinds of ball a dragon throws. DragonBallController draws one with Random.Range(1, count + 1),
 * so the values run from 1 up without gaps.
 */
namespace Welrinor.BubbleShooter.DragonBall
{
	public enum BallType
	{
		Stone = 1,
		Red = 2,
		Green = 3,
		Blue = 4
	}
}
