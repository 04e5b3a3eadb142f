// Stand-in for the Unity engine's WWW and WWWForm: real HTTP. The request goes out when the WWW is made;
// it is never done on the frame it was made, and the first look at it on a later frame waits for the
// reply, so a run takes the same frames whatever the network's speed.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly Task<HttpResponseMessage> request;
        readonly int madeOnFrame;
        bool finished;
        byte[] body = new byte[0];
        string failure;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> requestHeaders)
        {
            this.url = url;
            madeOnFrame = Time.frameCount;
            HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                message.Content = new ByteArrayContent(postData);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (requestHeaders != null)
            {
                foreach (KeyValuePair<string, string> h in requestHeaders)
                {
                    if (message.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        message.Content.Headers.Remove("Content-Type");
                        message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else
                    {
                        message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            try
            {
                request = client.SendAsync(message);
            }
            catch (Exception e)
            {
                failure = e.Message;
                request = Task.FromResult<HttpResponseMessage>(null);
            }
        }

        public string url { get; private set; }

        public bool isDone
        {
            get
            {
                if (finished) return true;
                if (Time.frameCount <= madeOnFrame) return false;
                Finish();
                return true;
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        void Finish()
        {
            finished = true;
            HttpResponseMessage reply;
            try
            {
                reply = request.GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                failure = failure ?? "Cannot connect to destination host (" + (e.InnerException ?? e).Message + ")";
                return;
            }
            if (reply == null) return;
            body = reply.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            if (!reply.IsSuccessStatusCode) failure = (int)reply.StatusCode + " " + reply.ReasonPhrase;
        }

        /// <summary>null when the reply came with a success status.</summary>
        public string error
        {
            get { return isDone ? failure : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? body : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// Does nothing, so the request keeps going; Unity's Dispose aborts a WWW that is still
        /// running and frees it.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(fields.ToString()); }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
