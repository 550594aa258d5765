/*
 * Wraps a server reply as a status code, a typed data payload, a message and a totalpage count;
 * isSuccessfull treats any status from 200 through 299 as success.
 */
using System;

namespace TordeLix
{
    /// <summary>
    /// Response.
    /// </summary>
    [Serializable]
    public class Response<T>
    {
        public int status;
        public T data;
        public string message;
        public int totalpage;

        public Response()
        {
        }

        public bool isSuccessfull()
        {
            return (status >= 200 && status < 300);
        }
    }
}
