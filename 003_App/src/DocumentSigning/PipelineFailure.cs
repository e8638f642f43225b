/*
 * Records one failed pipeline step: the stage that failed, the original file and the error
 * message, all set only through the constructor because every setter is private.
 */
using System;

namespace DocumentSigning
{
    public class PipelineFailure
    {
        private string originalFile;
        private string errorMessage;
        
        public PipelineFailure(PipelineFailure.FailureStage stage, 
            string originalFile, 
            string errorMessage)
        {
            Stage = stage;
            OriginalFile = originalFile;
            ErrorMessage = errorMessage;
        }

        public FailureStage Stage { get; private set; }
        public string OriginalFile { get { return originalFile; } private set { originalFile = value; } }
        public string ErrorMessage { get { return errorMessage; } private set { errorMessage = value; } }

        public enum FailureStage
        {
            /// <summary>
            /// Unknown is the first member, so it is the enum's default value (zero).
            /// </summary>
            Unknown,
            Convert,
            Sign
        }
    }
}
