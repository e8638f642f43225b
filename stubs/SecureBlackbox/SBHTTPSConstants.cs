// Stand-in for SecureBlackbox unit SBHTTPSConstants (not served): the HTTP protocol versions the
// HTTPS client offers; both spellings the callers use name the same version.
namespace SBHTTPSConstants
{
    public enum TSBHTTPVersion
    {
        hvHTTP10 = 0,
        hvHTTP11 = 1,
        hv10 = hvHTTP10,
        hv11 = hvHTTP11,
    }
}
