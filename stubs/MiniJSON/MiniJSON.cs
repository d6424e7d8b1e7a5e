// Stand-in for the MiniJSON package (namespace MiniJSON): the game imports the namespace and
// serializes with Newtonsoft.Json instead, so the namespace just has to exist.
namespace MiniJSON
{
	internal static class MiniJSONNamespace
	{
	}
}
