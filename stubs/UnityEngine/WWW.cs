// Stand-in for the Unity engine's WWW and WWWForm (UnityEngine): real HTTP through .NET's HttpClient (which honours the http_proxy setting),
// run on a worker task from the constructor on; a GET, or a url-encoded POST of a form; 10 s timeout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWWForm {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i) {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable {
        private static readonly HttpClient s_Client = new HttpClient();
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        private volatile bool m_Done;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;
        private int m_BytesDownloaded;
        private bool m_Disposed;

        public WWW(string url) : this(url, null) {
        }

        public WWW(string url, WWWForm form) {
            Task.Run(() => Load(url, form));
        }

        public bool isDone { get { return m_Done; } }
        // Frames here are not real time: a script that waits on the request has its answer before the next frame,
        // however long the network takes (the timeout bounds it), so a typed script plays the same way each time.
        public override bool keepWaiting {
            get {
                SpinWait.SpinUntil(() => m_Done, TimeSpan.FromSeconds(11));
                return !m_Done;
            }
        }

        // Null after a 2xx answer; else the status ("404 Not Found") or what kept the request from an answer.
        public string error { get { return m_Done ? m_Error : null; } }

        public byte[] bytes {
            get {
                Ready();
                return m_Bytes;
            }
        }

        // The body as UTF-8 (a byte order mark is dropped).
        public string text {
            get {
                Ready();
                using (StreamReader reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true)) {
                    return reader.ReadToEnd();
                }
            }
        }

        public int bytesDownloaded { get { return Volatile.Read(ref m_BytesDownloaded); } }

        // Aborts a request still running.
        public void Dispose() {
            m_Disposed = true;
            m_Cancel.Cancel();
        }

        private void Ready() {
            if (!m_Done) {
                throw new UnityException("WWW is not ready downloading yet");
            }
        }

        private async Task Load(string url, WWWForm form) {
            try {
                using (HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url)) {
                    if (form != null) {
                        request.Content = new FormUrlEncodedContent(form.fields);
                    }
                    using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token)) {
                        MemoryStream data = new MemoryStream();
                        using (Stream body = await response.Content.ReadAsStreamAsync(m_Cancel.Token)) {
                            byte[] buffer = new byte[16384];
                            int n;
                            while ((n = await body.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token)) > 0) {
                                data.Write(buffer, 0, n);
                                Interlocked.Add(ref m_BytesDownloaded, n);
                            }
                        }
                        m_Bytes = data.ToArray();
                        if (!response.IsSuccessStatusCode) {
                            m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            } catch (OperationCanceledException) {
                m_Error = m_Disposed ? "Aborted" : "Request timeout";
            } catch (Exception e) {
                m_Error = e.Message;
            }
            m_Done = true;
        }
    }
}
