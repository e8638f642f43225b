using System;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace QuameLor.Core.Exceptions
{
    /// <summary>
    /// Ошибка, когда файл только для чтения
    /// </summary>
    public partial class FileReadOnlyException : Exception
    {
        #region Fields

        private string mFile;

        #endregion

        #region Properties

        /// <summary>
        /// Файл только для чтения
        /// </summary>
        public string File
        {
            get
            {
                return mFile;
            }
            private set
            {
                mFile = value;
            }
        }

        #endregion
    }
}
