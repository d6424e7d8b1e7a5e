// Stand-in for DeadMosquito's Android Goodies (DeadMosquito.AndroidGoodies): the game imports the
// namespace and calls nothing from it, so the namespace just has to exist.
namespace DeadMosquito.AndroidGoodies
{
	internal static class AndroidGoodiesNamespace
	{
	}
}
