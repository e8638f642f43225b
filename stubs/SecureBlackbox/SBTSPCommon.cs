// Stand-in for SecureBlackbox unit SBTSPCommon (not served): shared timestamp definitions. The
// callers import it; the timestamp clients are in SBTSPClient and SBHTTPTSPClient.
namespace SBTSPCommon
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class TSPCommonUnit
    {
    }
}
