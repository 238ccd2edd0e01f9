/*
 * Carries a single Message string, the only member this type defines.
 */
using System.Web;

namespace WebService
{
    public class ChatUserDetail
    {
        public string Message { get; set; }
    }
}
