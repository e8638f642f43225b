/*
 * Records one failed attachment: the stage where it failed, its original file and the error
 * message. All three are set once in the constructor and exposed read-only afterwards.
 */
using System;

namespace App.Signing {
    public class AttachmentFailure {
        private string _originalFile;
        private string _errorMessage;

        public AttachmentFailure(FailureStage stage, string originalFile, string errorMessage) {
            Stage = stage;
            OriginalFile = originalFile;
            ErrorMessage = errorMessage;
        }

        public FailureStage Stage { get; private set; }

        public string OriginalFile {
            get => _originalFile;
            private set => _originalFile = value;
        }

        public string ErrorMessage {
            get => _errorMessage;
            private set => _errorMessage = value;
        }

        /// <summary>
        /// Unknown is 0, so it is the enum's default value.
        /// </summary>
        public enum FailureStage:int
        {
            Unknown = 0,
            Convert = 1,
            Sign = 2,
        }
    }
}
