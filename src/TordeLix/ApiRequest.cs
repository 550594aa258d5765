/*
 * Builds one HTTP call from a verb, extra headers, an address and parameters, and reports the
 * outcome to a callback. enqueue sends the parameters as a JSON body or a query string. It then
 * runs Send as a coroutine on the RequestHelper singleton, so it returns before any reply arrives.
 * Send waits for the reply and turns it into a Response<T> before calling Success or Error.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
namespace TordeLix
{
    public class ApiRequest<T>
    {
        private Verb httpVerb;
        private Dictionary<string, object> parameters = new Dictionary<string, object>();
        private Dictionary<string, string> extHeaders = new Dictionary<string, string>();

        /// <summary>
        /// The constructor always overwrites these defaults, and only GET query strings use them.
        /// </summary>
        private int PageSize = 10;
        private int PageIndex = 0;

        private string url;
        /// <summary>
        /// The dictionaries are stored as given. Send enumerates extraHeaders and BuildGetUrl
        /// counts par, so each must be non-null on the path that uses it.
        /// </summary>
        public ApiRequest(Verb method, Dictionary<string, string> extraHeaders,
                          string url, Dictionary<string, object> par,
                          int page,int size)
        {
            httpVerb = method;
            parameters = par;
            this.url = url;
            extHeaders = extraHeaders;
            PageSize = size;
            PageIndex = page;

        }

        public void enqueue(RequestCallback<T> reqCallback)
        {
            switch (httpVerb)
            {
                case Verb.POST:
                    {
                        var request = new UnityWebRequest(url, "POST");
                        // The whole parameters dictionary becomes the JSON body, and no page index
                        // or size is added to POST requests.
                        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(parameters)));
                        Singleton<RequestHelper>.Instance.StartCoroutine(Send(request, reqCallback));
                        break;
                    }

                case Verb.GET:
                    {
                        var request = new UnityWebRequest(BuildGetUrl(url, parameters), "GET");
                        Singleton<RequestHelper>.Instance.StartCoroutine(Send(request, reqCallback));
                        break;

                    }
            }
            // Logs the full target address: the builder's url already starts with its server's base.
            Debug.Log(url);
        }

        /// <summary>
        /// Answers with the server's Response envelope: a 2xx status is Success, anything else Error.
        /// A request that got no HTTP answer is an Error with status 0.
        /// </summary>
        private IEnumerator Send(UnityWebRequest request, RequestCallback<T> reqCallback)
        {
            request.downloadHandler = new DownloadHandlerBuffer();
            foreach (var header in extHeaders)
                request.SetRequestHeader(header.Key, header.Value);
            yield return request.SendWebRequest();
            // Only failures with no HTTP reply land here; 4xx and 5xx answers go on to body
            // parsing.
            if (request.isNetworkError)
            {
                reqCallback.Error(request.error, 0);
                yield break;
            }
            Response<T> response = null;
            // A body that is not valid JSON is swallowed here and leaves response null.
            try
            {
                response = JsonConvert.DeserializeObject<Response<T>>(request.downloadHandler.text);
            }
            catch (JsonException)
            {
            }
            // This fallback envelope uses the HTTP status and Unity's error text, so an HTML 404
            // page becomes an Error with status 404.
            if (response == null)
                response = new Response<T> { status = (int)request.responseCode, message = request.error };
            if (response.isSuccessfull())
                reqCallback.Success(response.data, response.message, response.status);
            else
                reqCallback.Error(response.message, response.status);
        }

        private string BuildGetUrl(string url, Dictionary<string, object> parameters)
        {
            // With no parameters, the url is returned unchanged and gets no paging values.
            if (parameters.Count > 0)
            {
                // TrimEnd strips every trailing slash, so "api/items//" becomes "api/items" before
                // the query starts.
                if (url.EndsWith("/"))
                    url = url.TrimEnd("/".ToCharArray());
                url += "?";
                int i = 0;
                foreach (string key in parameters.Keys)
                {
                    url += key + "=" + parameters[key];
                    // Pairs are joined with & except after the last one, and each value is written
                    // in its plain string form.
                    if (i != (parameters.Count - 1))
                    {
                        url += "&";
                    }
                    i++;
                }
                // For example, url "api/items/", parameters {q: car}, index 0 and size 10 give
                // "api/items?q=car&pageindex=0&pagesize=10".
                if (!parameters.ContainsKey("pageindex"))
                {
                    url += "&pageindex=" + PageIndex;
                }

                if (!parameters.ContainsKey("pagesize"))
                {
                    url += "&pagesize=" + PageSize;
                }
            }
            return url;
        }
    }
}
