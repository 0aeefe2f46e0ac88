// Stand-in for BestHTTP.Forms (HTTP client plug-in): a form's fields, sent url-encoded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BestHTTP.Forms
{
    public abstract class HTTPFormBase
    {
        protected readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) =>
            Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public abstract byte[] GetData();
    }

    public sealed class HTTPUrlEncodedForm : HTTPFormBase
    {
        // name=value pairs joined with '&', both escaped, as application/x-www-form-urlencoded.
        public override byte[] GetData() => Encoding.UTF8.GetBytes(string.Join("&",
            Fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }
}
