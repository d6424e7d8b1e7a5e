// Stand-in for Fabric Answers (Fabric.Answers): the game imports the namespace and calls nothing
// from it, so the namespace just has to exist.
namespace Fabric.Answers
{
	internal static class AnswersNamespace
	{
	}
}
