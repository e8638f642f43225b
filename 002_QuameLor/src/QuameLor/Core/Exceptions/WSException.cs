using System;
using QuameLor.Core;

namespace QuameLor.Core.Exceptions
{
    /// <summary>
    /// Ошибка КриптоПро при вызове методов с префиксом plugin.*
    /// </summary>
    public class WSException : Exception
    {
        #region Fields

        private int mErrorCode;
        private string mErrorMessage;

        #endregion

        #region Constructors

        /// <summary>
        /// Создает экземпляр класса WSException
        /// </summary>
        /// <param name="msg">Сообщение ошибки</param>
        public WSException(string msg)
            : this(msg, 0, null)
        {
        }

        /// <summary>
        /// Создает экземпляр класса WSException
        /// </summary>
        /// <param name="msg">Сообщение ошибки</param>
        /// <param name="errorCode">Код ошибки</param>
        /// <param name="errorMessage">Описание ошибки</param>
        public WSException(string msg, int errorCode, string errorMessage)
            : base(msg)
        {
            // Both values are set only here. The message-only constructor leaves ErrorCode 0 and
            // ErrorMessage null, so a code of 0 alone does not identify a platform error.
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Код ошибки которую вернул метод на платформенной стороне
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return mErrorCode;
            }
            private set
            {
                mErrorCode = value;
            }
        }

        /// <summary>
        /// Сообщение об ошибке которое вернул метод на платформенной стороне
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return mErrorMessage;
            }
            private set
            {
                mErrorMessage = value;
            }
        }

        #endregion
    }
}
