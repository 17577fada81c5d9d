// Stand-in for BestHTTP's HTTPRequest as the game's log upload uses it: a form POST handed on to HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    public class HTTPRequest
    {
        private static readonly HttpClient _http = new HttpClient();
        private readonly Uri _uri;
        private readonly HTTPMethods _method;
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods method)
        {
            _uri = uri;
            _method = method;
        }

        public void AddField(string name, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(name, value));
        }

        public HTTPRequest Send()
        {
            var request = new HttpRequestMessage(_method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, _uri);
            if (_method == HTTPMethods.Post) request.Content = new FormUrlEncodedContent(_fields);
            // Any response or failure is dropped here. BestHTTP reports the outcome through the
            // request's callback instead.
            _http.SendAsync(request).ContinueWith(t => { var ignored = t.Exception; });
            return this;
        }
    }
}
