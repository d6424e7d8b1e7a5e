// Stand-in for GUI Animator's GUIAnimator namespace: the game imports it but uses the global
// GUIAnim classes, so it only has to exist.
namespace GUIAnimator
{
	internal static class GUIAnimatorNamespace
	{
	}
}
