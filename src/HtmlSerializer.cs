using System;
using System.Web;

namespace Zenritix.Shared.Utilities
{
    /// <summary>
    /// Writes a value as HTML text.
    /// </summary>
    public class HtmlSerializer
    {
        public static string ObjectToHTML(object value)
        {
            return HttpUtility.HtmlEncode(Convert.ToString(value));
        }
    }
}
