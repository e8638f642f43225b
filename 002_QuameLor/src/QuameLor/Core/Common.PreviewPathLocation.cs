// Members of Common that the signing program (App.Signing: BatchSignForm) uses and that neither
// copy of Common (002 nor 005) has.
namespace QuameLor.Core
{
    public partial class Common
    {
        /// <summary>
        /// Where the preview of a batch file is taken from: the visible-signature preview of a
        /// batch uses the first R_ESignature file, else the first R_Desktop one.
        /// </summary>
        public enum PreviewPathLocation
        {
            R_ESignature,
            R_Desktop
        }
    }
}
