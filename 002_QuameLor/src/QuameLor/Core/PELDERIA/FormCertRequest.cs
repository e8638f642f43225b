using SBPKCS10;
using SBX509;
using System.IO;
         
namespace QuameLor.Core.PELDERIA
{
    /// <summary>
    /// Holds a generated request and its key. The fields are filled elsewhere in the assembly;
    /// until then every getter returns null.
    /// </summary>
    public sealed class FormCertRequest
    {
        internal TElCertificateRequest certRequest;
        internal MemoryStream requestStream;
        internal MemoryStream privateKeyStream;
        internal string stringValue;
        internal TElX509Certificate certificate;
        public FormCertRequest()
        {
            certRequest = null;
            requestStream = null;
            privateKeyStream = null;
            stringValue = StringCrypt.GetString(StringCrypt.EMPTY_STRING);
            certificate = null;
        }
        /// <summary>
        /// Returns PKCS-10 certificate request
        /// </summary>
        /// <returns>PKCS-10 in byte[] format</returns>
        public byte[] GetRequest()
        {
            if (requestStream == null)
            {
                return null;
            }
            // ToArray copies the whole stream whatever its position, and each call returns a new
            // array.
            return requestStream.ToArray();
        }

        /// <summary>
        /// Returns PKCS-10 certificate request
        /// </summary>
        /// <returns>PKCS-10 in Base64 format</returns>
        public string GetRequestInBase64()
        {
            if (requestStream == null)
            {
                return null;
            }
            // The null check above keeps a null array from reaching ToBase64String.
            return System.Convert.ToBase64String(GetRequest());
        }

        /// <summary>
        /// Returns private key
        /// </summary>
        /// <returns>Private key in byte[] format</returns>
        public byte[] GetPrivateKey()
        {
            if (privateKeyStream == null)
            {
                return null;
            }
            return privateKeyStream.ToArray();
        }

        /// <summary>
        /// Returns private key
        /// </summary>
        /// <returns>Private key in Base64 format</returns>
        public string GetPrivateKeyInBase64()
        {
            if (privateKeyStream == null)
            {
                return null;
            }
            // Same null guard as above; a missing key yields null, not an empty string.
            return System.Convert.ToBase64String(GetPrivateKey());
        }
    }
}
