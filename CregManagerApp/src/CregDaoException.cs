/*
 * An exception that carries a numeric error code beside its message; CregManager raises it with
 * CREG_ERR_SQL when a database call fails.
 */
using System;

namespace CregManagerApp
{
    public class CregDaoException : Exception
    {
        int _errorCode;

        public CregDaoException(int errorCode, string message) : base(message)
        {
            _errorCode = errorCode;
        }

        public int ErrorCode
        {
            get { return _errorCode; }
        }
    }
}
