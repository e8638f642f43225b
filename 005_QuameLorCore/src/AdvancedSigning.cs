/*
 * Holds the inputs and outcome of one signing job: a certificate storage whose first entry is the
 * signing certificate, a PIN, an arbitrary input object, and a result that is either an output
 * file path or an exception. The property setters are protected, so outside callers change state
 * only through the Set methods. SetOutputFile and SetException each clear the other half of the
 * result, while SetResult stores both exactly as given.
 */
using QuameLor.Core.SigningParameters;
using SBCustomCertStorage;
using SBX509;
using System;

namespace QuameLor.Core
{
    public class AdvancedSigning
    {
        private TElCustomCertStorage certStorage;

        private string inputPIN;

        private object inputObject;

        private string outputFile;

        private System.Exception outputException;

        public TElCustomCertStorage CertStorage
        {
            get
            {
                return certStorage;
            }
            protected set
            {
                certStorage = value;
            }
        }

        /// <summary>
        /// Returns the certificate at index 0, or null when the storage is null or empty.
        /// </summary>
        public TElX509Certificate SigningCertificate
        {
            get
            {
                if (CertStorage != null)
                {
                    if (CertStorage.Count != 0)
                    {
                        return CertStorage.get_Certificates(0);
                    }
                    return null;
                }
                return null;
            }
        }

        public string InputPIN
        {
            get
            {
                return inputPIN;
            }
            protected set
            {
                inputPIN = value;
            }
        }

        public object InputObject
        {
            get
            {
                return inputObject;
            }
            protected set
            {
                inputObject = value;
            }
        }

        public string OutputFile
        {
            get
            {
                return outputFile;
            }
            protected set
            {
                outputFile = value;
            }
        }

        public System.Exception OutputException
        {
            get
            {
                return outputException;
            }
            protected set
            {
                outputException = value;
            }
        }

        public void SetHSMPIN(string pin)
        {
            InputPIN = pin;
        }

        public void SetResult(string outFile, System.Exception outException)
        {
            OutputFile = outFile;
            OutputException = outException;
        }

        public void SetOutputFile(string outFile)
        {
            OutputFile = outFile;
            OutputException = null;
        }

        public void SetException(System.Exception outException)
        {
            OutputFile = null;
            OutputException = outException;
        }

        public void SetObject(object obj)
        {
            InputObject = obj;
        }

        /// <summary>
        /// A null certificate is ignored and the current storage is left as it was. Otherwise an
        /// existing storage is cleared in place, which also empties any storage object handed in
        /// through SetCertStorage, and a new memory storage is created only when none exists.
        /// </summary>
        public void SetCertificate(TElX509Certificate cert)
        {
            if (cert == null)
            {
                return;
            }
            if (CertStorage != null)
            {
                CertStorage.Clear();
            }
            else
            {
                CertStorage = new TElMemoryCertStorage();
            }
            CertStorage.Add(cert, true);
            // Copies the argument's label onto the entry just added. Index Count - 1 is that
            // entry, and after Clear it is index 0.
            CertStorage.get_Certificates(CertStorage.Count - 1).PKCS11Label = cert.PKCS11Label;
        }

        /// <summary>
        /// Replaces the reference without copying. Passing null makes SigningCertificate return
        /// null.
        /// </summary>
        public void SetCertStorage(TElCustomCertStorage certStorage)
        {
            CertStorage = certStorage;
        }
    }
}
