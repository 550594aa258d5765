using System;
using System.Collections;
using UnityEngine;

namespace TordeLix
{
    /// <summary>
    /// One request: sent at once when autoFire, otherwise when a bundle sends it. A 2xx answer runs
    /// the success handler, then callback(true, data, message, status); any other answer gives
    /// callback(false, default, message, status). With forceRetry a request that got no HTTP answer
    /// (status 0) is sent again after RetryDelay seconds.
    /// </summary>
    public class RequestClass<T>
    {
        public static float RetryDelay = 2f;

        private readonly ApiRequest<T> request;
        private readonly bool forceRetry;
        private readonly VelroraKit.VelroraGenericCallback<T> callback;
        private readonly Action<T> success;
        private Action answered;
        private bool sent;

        public bool IsDone { get; private set; }

        public RequestClass(ApiRequest<T> request, bool autoFire, bool forceRetry, VelroraKit.VelroraGenericCallback<T> callback, Action<T> success)
        {
            this.request = request;
            this.forceRetry = forceRetry;
            this.callback = callback;
            this.success = success;
            if (autoFire)
                Send();
        }

        /// <summary>
        /// Sends the request unless it was sent already; onAnswered runs once it has answered.
        /// </summary>
        public void Send(Action onAnswered = null)
        {
            if (onAnswered != null)
            {
                if (IsDone)
                    onAnswered();
                else
                    answered += onAnswered;
            }
            if (sent)
                return;
            sent = true;
            Fire();
        }

        private void Fire()
        {
            var requestCallback = new RequestCallback<T>();
            requestCallback.Success = (data, message, status) =>
            {
                try
                {
                    if (success != null)
                        success(data);
                    if (callback != null)
                        callback(true, data, message, status);
                }
                finally { Finish(); }
            };
            requestCallback.Error = (message, status) =>
            {
                if (status == 0 && forceRetry)
                {
                    Singleton<RequestHelper>.Instance.StartCoroutine(Retry());
                    return;
                }
                try
                {
                    if (callback != null)
                        callback(false, default(T), message, status);
                }
                finally { Finish(); }
            };
            request.enqueue(requestCallback);
        }

        private IEnumerator Retry()
        {
            yield return new WaitForSeconds(RetryDelay);
            Fire();
        }

        private void Finish()
        {
            IsDone = true;
            var done = answered;
            answered = null;
            if (done != null)
                done();
        }
    }
}
