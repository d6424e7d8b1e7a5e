// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: the game only names it in a using
// alias, so it is the plain object-to-object dictionary it stands for.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
	}
}
