// Stand-in for Google2u's interfaces, which its generated database and row classes (src/Google2u)
// implement. Nothing calls through them, so they declare no members.
namespace Google2u
{
	public interface IGoogle2uRow
	{
	}

	public interface IGoogle2uDB
	{
	}
}
