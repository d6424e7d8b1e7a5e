/*
 * Canvas sorting orders for dialogs that must show over a given layer of the game screen. The
 * pause menu sits just above the top bar (sorting order 103), and PauseMenuNext just above it.
 */
namespace Welrinor {
	public static class WelrinorDialogLayer {
		public const int PauseMenu = 104;
		public const int PauseMenuNext = PauseMenu + 1;
	}
}
