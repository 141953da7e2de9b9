// Stand-in for the BestHTTP client library: requests handed on to HttpClient. The callback runs
// before Send returns, with a null response when the request fails.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public int StatusCode { get; set; }
        public string Message { get; set; }
        public string DataAsText { get; set; }
    }

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;
        List<KeyValuePair<string, string>> fields;

        public Uri Uri { get; }

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            this.method = method;
            this.callback = callback;
        }

        /// <summary>A form field: the request goes as a form post.</summary>
        public void AddField(string name, string value)
        {
            (fields ??= new List<KeyValuePair<string, string>>()).Add(new KeyValuePair<string, string>(name, value));
        }

        public void Send()
        {
            HTTPResponse response = null;
            try
            {
                var message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, Uri);
                if (fields != null) message.Content = new FormUrlEncodedContent(fields);
                // Unlike BestHTTP, where Send returns at once and the callback comes later on
                // Unity's main thread, this HttpClient call blocks for up to the three-second
                // timeout.
                var answer = client.Send(message);
                response = new HTTPResponse
                {
                    StatusCode = (int)answer.StatusCode,
                    Message = answer.ReasonPhrase,
                    DataAsText = answer.Content.ReadAsStringAsync().Result
                };
            }
            catch (Exception e) { Console.Error.WriteLine("Request failed: " + Uri + " " + e.Message); }
            callback?.Invoke(this, response);
        }
    }
}

namespace BestHTTP.Extensions
{
    public static class Extensions
    {
        public static string CalculateMD5Hash(this string input) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public static void AppendEscapedParam(this StringBuilder sb, string param) { sb.Append(Uri.EscapeDataString(param)); }
    }
}
