// Stand-in for Unity's WWW and WWWForm: a request a coroutine can wait on; it reaches only this machine (localhost, 127.x.x.x, file://) and answers on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// A request's results are filled in by a transport callback on a later frame.
    /// </summary>
    public class WWWForm
    {
        readonly List<(string name, string value)> fields = new List<(string, string)>();
        public void AddField(string fieldName, string value) => fields.Add((fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(f.value ?? ""))));
    }

    public class WWW : CustomYieldInstruction
    {
        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Http.Send(url, postData == null ? "GET" : "POST", postData, headers, (code, data, err) => { bytes = data; error = err; isDone = true; });
        }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        /// <summary>
        /// Data that is not a PNG gives an 8 by 8 blank here, not Unity's question-mark image.
        /// </summary>
        public Texture2D texture => error == null && bytes != null ? Texture2D.FromImage(bytes) : null;
        public override bool keepWaiting => !isDone;
    }
}
