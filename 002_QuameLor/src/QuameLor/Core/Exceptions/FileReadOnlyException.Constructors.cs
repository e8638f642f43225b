// Constructors of FileReadOnlyException that the signing engine (Signer.CreateAsicSignature) calls
// and that no copy has.
namespace QuameLor.Core.Exceptions
{
    public partial class FileReadOnlyException
    {
        public FileReadOnlyException()
        {
        }

        /// <summary>The exception names the read-only file.</summary>
        public FileReadOnlyException(string file) : base("The file is read-only: " + file)
        {
            File = file;
        }
    }
}
