// Stand-in for Unity's WWW and WWWForm (engine stand-in): GET or POST through HttpClient, file:// read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<(string field, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            files.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }

        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            var m = new MultipartFormDataContent();
            foreach (var f in fields) m.Add(new StringContent(f.Value), f.Key);
            foreach (var f in files)
            {
                var b = new ByteArrayContent(f.data);
                b.Headers.TryAddWithoutValidation("Content-Type", f.mime);
                m.Add(b, f.field, f.file);
            }
            return m;
        }
    }

    public sealed class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly Task<byte[]> task;
        byte[] result;
        string err;

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    task = Task.FromResult(File.ReadAllBytes(new Uri(url).LocalPath));
                else if (form == null) task = http.GetByteArrayAsync(url);
                else task = Post(url, form.Content());
            }
            catch (Exception e) { task = Task.FromException<byte[]>(e); }
        }

        static async Task<byte[]> Post(string url, HttpContent content)
        {
            var r = await http.PostAsync(url, content).ConfigureAwait(false);
            r.EnsureSuccessStatusCode();
            return await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
        }

        // Waits for the answer; the frame loop calls this when a coroutine yields the WWW.
        internal void Finish()
        {
            if (result != null || err != null) return;
            try { result = task.GetAwaiter().GetResult(); }
            catch (Exception e) { err = (e.InnerException ?? e).Message; result = new byte[0]; }
        }

        public string error { get { Finish(); return err; } }
        public string text { get { Finish(); return Encoding.UTF8.GetString(result); } }
        public Texture2D texture { get { Finish(); return Image(result); } }
        public void LoadImageIntoTexture(Texture2D tex) { Finish(); Fit(tex, result); }

        // A blank texture of the image's size.
        internal static Texture2D Image(byte[] b)
        {
            var t = new Texture2D(8, 8);
            Fit(t, b);
            return t;
        }
        // A PNG's size is read from its header; anything else is 8 x 8.
        static void Fit(Texture2D t, byte[] b)
        {
            // Unity decodes image data into pixels, but this stub keeps no pixels. A PNG's width
            // and height are read as big-endian ints from bytes 16 and 20 of its header, and any
            // other data, JPG included, gives 8 x 8.
            bool png = b != null && b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
            t.w = png ? Be(b, 16) : 8;
            t.h = png ? Be(b, 20) : 8;
        }
        static int Be(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
    }
}
