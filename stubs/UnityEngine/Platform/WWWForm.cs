// Stand-in for Unity's UnityEngine.WWWForm: form fields for a WWW POST (multipart when it holds binary data, as in Unity).
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        readonly List<(string name, byte[] data, string fileName, string mimeType)> m_Files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

        /// Sent as a file part, named "file.dat" of type application/octet-stream unless given.
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
            m_Files.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));

        internal HttpContent ToContent()
        {
            if (m_Files.Count == 0) return new FormUrlEncodedContent(m_Fields);
            var content = new MultipartFormDataContent();
            foreach (var f in m_Fields) content.Add(new StringContent(f.Value), f.Key);
            foreach (var f in m_Files)
            {
                var part = new ByteArrayContent(f.data);
                part.Headers.ContentType = new MediaTypeHeaderValue(f.mimeType);
                content.Add(part, f.name, f.fileName);
            }
            return content;
        }
    }
}
