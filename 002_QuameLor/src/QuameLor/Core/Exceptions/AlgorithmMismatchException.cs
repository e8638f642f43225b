using System;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace QuameLor.Core.Exceptions
{
    /// <summary>
    /// Carries only a message; no algorithm names are stored as properties.
    /// </summary>
    public class AlgorithmMismatchException : Exception
    {
        #region Constructors

        /// <summary>
        /// Создает экземпляр класса AlgorithmMismatchException
        /// </summary>
        /// <param name="msg">Сообщение ошибки</param>
        public AlgorithmMismatchException(string msg)
            : base(msg)
        {
        }
        #endregion
    }
}
