// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.Storage namespace: the game imports it
// beside CodeStage.AntiCheat.ObscuredTypes but calls nothing from it (its ObscuredPrefs calls
// resolve to the ObscuredTypes one), so it only has to exist.
namespace CodeStage.AntiCheat.Storage
{
	internal static class StorageNamespace
	{
	}
}
