/*
 * A character on the level screen (player character, dragon, baby bird) that GameplayAnimReporter
 * tells about each moment of play, so it can play the matching animation.
 */
namespace Welrinor {
	public interface IGameplayAnim {
		void GameStarting();
		void Throw();
		void BirdLanded(bool final);
		void Normal();
		void Win();
		void WinOver();
		void Lose();
		void Continue();
		void GameOver();
		void Aim();
		void Special(SpecialState specialState);
	}
}
