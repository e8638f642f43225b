using SBCustomCertStorage;
using SBX509;
using System;

namespace QuameLor.Core
{
    public abstract class AdvancedSigning
    {
        public TElCustomCertStorage CertStorage { get; protected set; }
        public TElX509Certificate SigningCertificate
        {
            get
            {
                // The signing certificate is the first entry in the storage, or null when there is
                // no storage or it is empty.
                return (this.CertStorage != null && this.CertStorage.Count > 0) ?
                    this.CertStorage.Certificates[0] :
                    null;
            }
        }
        public string InputPIN { get; protected set; }
        public object InputObject { get; protected set; }
        public string OutputFile { get; protected set; }
        public Exception OutputException { get; protected set; }

        public void SetHSMPIN(string pin)
        {
            this.InputPIN = pin;
        }
        /// <summary>
        /// Both values are stored as given, so a file and an exception can be set together.
        /// </summary>
        public void SetResult(string outFile, Exception outException)
        {
            this.OutputFile = outFile;
            this.OutputException = outException;
        }
        /// <summary>
        /// Clearing the exception keeps a success result from also carrying an error.
        /// </summary>
        public void SetOutputFile(string outFile)
        {
            this.OutputFile = outFile;
            this.OutputException = null;
        }
        /// <summary>
        /// Clearing the file keeps a failed result from also naming an output.
        /// </summary>
        public void SetException(Exception outException)
        {
            this.OutputFile = null;
            this.OutputException = outException;
        }
        public void SetObject(object obj)
        {
            this.InputObject = obj;
        }
        public void SetCertificate(TElX509Certificate cert)
        {
            // A null certificate leaves the current storage and its contents unchanged.
            if (cert == null)
                return;

            if (this.CertStorage == null)
                this.CertStorage = new TElMemoryCertStorage { };
            else
                this.CertStorage.Clear();
            
            this.CertStorage.Add(cert, true);
            // The added certificate is the last entry, and it takes the source certificate's
            // PKCS11Label.
            this.CertStorage.Certificates[this.CertStorage.Count-1].PKCS11Label = cert.PKCS11Label;
        }
        public void SetCertStorage(TElCustomCertStorage certStorage)
        {
            this.CertStorage = certStorage;
        }
    }
}
