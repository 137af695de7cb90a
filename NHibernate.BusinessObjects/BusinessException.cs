/*
 * Holds an error category and an optional session beside the usual message and cause; when a
 * session and an inner exception are both given, the constructor passes the new exception to that
 * session's EvaluateException.
 */
using System;

namespace NHibernate.BusinessObjects
{
    /// <summary>
    /// Class of exceptions thrown by the framework. Applications must catch these exceptions.
    /// </summary>
    public class BusinessException : Exception
    {
        #region Private Members

        /// <summary>
        /// May be null; when it is set together with an inner exception, it must be a
        /// BusinessSession because the constructor casts it.
        /// </summary>
        private readonly IBusinessSession _session;

        /// <summary>
        /// Every constructor overwrites this default.
        /// </summary>
        private readonly EBusinessError _error = EBusinessError.Document;
        #endregion

        #region Constructors

        public BusinessException(IBusinessSession session, EBusinessError error)
        {
            _session = session;
            _error = error;
        }

        public BusinessException(IBusinessSession session, EBusinessError error, string message)
            : base(message)
        {
            _session = session;
            _error = error;
        }

        public BusinessException(IBusinessSession session, EBusinessError error, string message, Exception innerException)
            : base(message, innerException)
        {
            _session = session;
            _error = error;

            // Exceptions without a session or a cause skip session evaluation.
            if (_session != null && innerException != null)
            {
                ((BusinessSession) _session).EvaluateException(this);
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Returns the error enum from the exception.
        /// </summary>
        public EBusinessError BusinessError
        {
            get { return _error; }
        }

        #endregion
    }
}
