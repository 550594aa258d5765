/*
 * Holds a pair of delegates that a caller fills in to learn how a request ended: Success takes a T
 * value plus a string and an int, and Error takes only the string and int; both stay null until
 * assigned.
 */
using System;

namespace TordeLix
{
    /// <summary>
    /// Request callback.
    /// </summary>
    public class RequestCallback<T>
    {
        private Action<T, string, int> _Success;
        private Action<string, int> _Error;

        public RequestCallback()
        {
        }

        public Action<T, string, int> Success
        {
            get { return _Success; }
            set { _Success = value; }
        }

        public Action<string, int> Error
        {
            get { return _Error; }
            set { _Error = value; }
        }
    }
}
