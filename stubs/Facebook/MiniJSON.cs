// Stand-in for the Facebook SDK's Facebook.MiniJSON: the game imports the namespace and uses none of
// its members, so the namespace just has to exist.
namespace Facebook.MiniJSON
{
	internal static class MiniJSONNamespace
	{
	}
}
