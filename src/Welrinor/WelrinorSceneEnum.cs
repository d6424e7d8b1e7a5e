/*
 * The scenes the level screen leaves for, by build index: the same indices as Constants.Levels.
 * HomeScene is the map, where the player picks the next level.
 */
namespace Welrinor {
	public enum WelrinorSceneEnum {
		HomeScene = Constants.Levels.MAP,
		GameScene = Constants.Levels.GAME
	}
}
