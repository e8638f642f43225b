using SBCustomCertStorage;
using SBPortableCore;
using SBProgress;
using SBX509;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using QuameLor.Core.CustomUrlScheme.WebAPI;

namespace QuameLor.Core
{
    public class ASiCSigning : AdvancedSigning
    {
        public TElMemoryCertStorage CertChain { get; private set; }
        public WebAPISignData.AdvancedSignatureType ASiCMode { get; private set; }
        public WebAPISignData.ASiCSignatureType InputASiCType { get; private set; }
        public List<ASiCInputFile> InputFiles { get; private set; }
        /// <summary>
        /// This stays empty rather than null until SetProposedSaveName is called.
        /// </summary>
        public string InputProposedSaveName { get; private set; } = string.Empty;
        public string TempFile { get; private set; }

        public ASiCSigning(List<ASiCInputFile> inFiles, TElX509Certificate inCert, TElMemoryCertStorage inChain, WebAPISignData.ASiCSignatureType inASiCType)
        {
            // The list is copied, so later changes to the caller's list do not reach this job. A
            // null list throws ArgumentNullException.
            this.InputFiles = new List<ASiCInputFile>(inFiles);
            // Exactly one file gives SINGLE. Zero or several files give COMBINED.
            this.ASiCMode = this.InputFiles.Count == 1 ? WebAPISignData.AdvancedSignatureType.ASiC_S : WebAPISignData.AdvancedSignatureType.ASiC_E;
            // A null certificate leaves CertStorage null, and SigningCertificate then returns
            // null.
            this.SetCertificate(inCert);
            this.CertChain = inChain;
            this.InputASiCType = inASiCType;
        }

        public void SetProposedSaveName(string name)
        {
            this.InputProposedSaveName = name;
        }

        public void SetTempFile(string tmpFile)
        {
            this.TempFile = tmpFile;
        }

        /// <summary>
        /// Both lists follow InputFiles order, so index i in one matches index i in the other.
        /// </summary>
        public List<string> GetPhysicalInputs()
        {
            if (this.InputFiles == null)
                return new List<string>();

            return this.InputFiles.Select(f => f.PhysicalInput).ToList();
        }

        public List<string> GetOriginalPaths()
        {
            if (this.InputFiles == null)
                return new List<string>();

            return this.InputFiles.Select(f => f.OriginalPath).ToList();
        }

        public class ASiCInputFile
        {
            public string PhysicalInput { get; private set; }
            public string OriginalPath { get; private set; }

            /// <summary>
            /// With a single path, the physical input and the original path are the same.
            /// </summary>
            public ASiCInputFile(string file)
            {
                this.PhysicalInput = this.OriginalPath = file;
            }
            public ASiCInputFile(string physicalInput, string originalPath)
            {
                this.PhysicalInput = physicalInput;
                this.OriginalPath = originalPath;
            }
        }
    }
}
