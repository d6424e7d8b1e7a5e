// Stand-in for the namespaces UnityEngine.Rendering and UnityEngine.Analytics: src/ only names them in a using
// line (GiftSharingManager, LevelsConfigDownloader), so each holds one small type of the real namespace.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }
}
