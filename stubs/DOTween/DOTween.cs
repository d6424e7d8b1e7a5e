// Stand-in for DOTween (DG.Tweening): the game imports the namespace but tweens with LeanTween
// only, so the namespace just has to exist.
namespace DG.Tweening
{
	internal static class DOTweenNamespace
	{
	}
}
