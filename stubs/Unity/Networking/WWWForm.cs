// Stands in for Unity's UnityEngine.WWWForm (url-encoded fields only).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            // A null value becomes an empty field here, whereas Unity's AddField throws on null.
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                var text = new StringBuilder();
                foreach (var pair in fields)
                {
                    if (text.Length > 0) text.Append('&');
                    text.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value));
                }
                return Encoding.UTF8.GetBytes(text.ToString());
            }
        }
    }
}
