/*
 * Holds the result of preparing a CMS: the originating input, the signed CMS message and any
 * existing document signatures.
 */
using SBCMS;
using System.Collections.Generic;

namespace QuameLor.Core
{
    public class PrepareCMSOutput
    {
        public PrepareCMSInput Input;

        public TElSignedCMSMessage CMS;

        public List<DocumentSignature> ExistingSignatures;

        public PrepareCMSOutput(PrepareCMSInput input)
        {
            Input = input;
        }
    }
}
