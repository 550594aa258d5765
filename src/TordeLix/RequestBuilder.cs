/*
 * Collects the parts of one HTTP request and turns them into a RequestClass. The server
 * constructor copies the matching header set from the RequestHelper singleton and picks that
 * server's base url. The url constructor starts with no headers at all. Each setter changes the
 * builder and returns it, so calls chain in any order before Build.
 */
using System;
using System.Collections.Generic;

namespace TordeLix
{
    /// <summary>
    /// Gathers one request: verb (POST unless set), headers, url parts, parameters and paging. Core
    /// requests go to RequestHelper.CoreBaseUrl with its Headers, Prediction requests to
    /// FireyULR + "api/" with its PredictionHeaders; a full url is used as it is, with no headers.
    /// </summary>
    public class RequestBuilder : IBuilder
    {
        private Verb verb;
        private readonly string baseUrl;
        private readonly List<string> urlParts = new List<string>();
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>
        /// Paging defaults to index 0 with size 10, and the one-argument Page keeps the size.
        /// </summary>
        private int pageIndex = 0;
        private int pageSize = 10;

        public RequestBuilder(VelroraServer server)
        {
            var helper = Singleton<RequestHelper>.Instance;
            // The server headers are copied into this builder's own dictionary, so AddHeader
            // changes only this request.
            var serverHeaders = server == VelroraServer.Prediction ? helper.PredictionHeaders : helper.Headers;
            baseUrl = server == VelroraServer.Prediction ? helper.FireyULR + "api/" : helper.CoreBaseUrl;
            if (serverHeaders != null)
                foreach (var header in serverHeaders)
                    headers[header.Key] = header.Value;
        }

        public RequestBuilder(string url)
        {
            baseUrl = url;
        }

        public IBuilder Method(Verb verb)
        {
            this.verb = verb;
            return this;
        }

        public IBuilder AddHeader(string key, string value)
        {
            // Setting a key again replaces the earlier value, including one copied from the server
            // headers.
            headers[key] = value;
            return this;
        }

        public IBuilder AddUrlPart(string urlPart)
        {
            urlParts.Add(urlPart);
            return this;
        }

        public IBuilder AddParam(string key, object value)
        {
            parameters[key] = value;
            return this;
        }

        public IBuilder Page(int pgae, int size)
        {
            pageIndex = pgae;
            pageSize = size;
            return this;
        }

        public IBuilder Page(int pgae)
        {
            pageIndex = pgae;
            return this;
        }

        public RequestClass<T> Build<T>(bool autoFire, bool forceRetry, VelroraKit.VelroraGenericCallback<T> callback = null, Action<T> success = null)
        {
            // Parts are joined with "/" and appended straight onto the base with no separator
            // added, so parts "user" and "42" give baseUrl + "user/42".
            string url = baseUrl + string.Join("/", urlParts);
            var request = new ApiRequest<T>(verb, headers, url, parameters, pageIndex, pageSize);
            // With autoFire the RequestClass constructor sends the request at once.
            return new RequestClass<T>(request, autoFire, forceRetry, callback, success);
        }
    }
}
