// Stand-in for the BestHTTP package: real HTTP through HttpClient (GET, POST with AddField as a
// form, Basic credentials, timeouts), the callback run on the player loop's thread. STANDIN_SERVER,
// where set, takes every request, path and query kept. Not BestHTTP's code.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Authentication;
using UnityEngine;

namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes { Unknown, Basic, Digest }

    public class Credentials
    {
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public Credentials(string userName, string password) : this(AuthenticationTypes.Unknown, userName, password) { }
        /// <summary>
        /// The type argument is dropped, so Send always sends the credentials as a Basic header up
        /// front, whereas BestHTTP also handles Digest.
        /// </summary>
        public Credentials(AuthenticationTypes type, string userName, string password) { UserName = userName; Password = password; }
    }
}

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public byte[] Data { get; internal set; }
        public string DataAsText { get { return Data == null ? null : Encoding.UTF8.GetString(Data); } }
    }

    public class HTTPRequest
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(20) }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        private readonly OnRequestFinishedDelegate callback;
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; private set; }
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }
        public HTTPResponse Response { get; private set; }
        /// <summary>
        /// ConnectTimeout here is never read, since connects use the client's fixed 20 seconds;
        /// Timeout bounds the whole request, body included.
        /// </summary>
        public TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20), Timeout = TimeSpan.FromSeconds(60);
        public Credentials Credentials;
        /// <summary>
        /// Both flags are ignored because this stub has no cache and never retries, unlike
        /// BestHTTP, which has both.
        /// </summary>
        public bool DisableCache, DisableRetry;

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = method;
            this.callback = callback;
        }

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), StandInNet.Redirect(Uri));
            if (fields.Count > 0) message.Content = new FormUrlEncodedContent(fields);
            if (Credentials != null)
                message.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(Credentials.UserName + ":" + Credentials.Password)));
            var cts = new CancellationTokenSource(Timeout);
            Task.Run(async () =>
            {
                using (var res = await client.SendAsync(message, cts.Token))
                    return new HTTPResponse { StatusCode = (int)res.StatusCode, Data = await res.Content.ReadAsByteArrayAsync(cts.Token) };
            }).ContinueWith(t => StandInPlayer.Post(() =>
            {
                if (t.IsCompletedSuccessfully) { Response = t.Result; State = HTTPRequestStates.Finished; }
                else
                {
                    Exception = t.Exception != null ? t.Exception.GetBaseException() : new TimeoutException("Request timed out");
                    State = cts.IsCancellationRequested ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
                }
                if (callback != null) callback(this, Response);
            }));
            return this;
        }
    }
}
