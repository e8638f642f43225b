/*
 * Holds one ForceReload flag, which stays false until a caller sets it.
 */
namespace CertificateFilters
{
    internal class ReloadOptions
    {
        private bool _forceReload;

        public ReloadOptions()
        {
        }

        public bool ForceReload
        {
            get => _forceReload;
            set => _forceReload = value;
        }
    }
}
