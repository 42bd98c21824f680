// Stand-in for WWW.UnEscapeURL, which the rich-text tag parser calls: %xx escapes and '+' decoded.
using System;

namespace UnityEngine
{
    public partial class WWW
    {
        public static string UnEscapeURL(string s)
        {
            return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
