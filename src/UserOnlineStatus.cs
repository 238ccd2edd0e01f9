/*
 * Carries one user's OnlineStatus as an integer, keyed by a 64-bit UserId.
 */
using System;
using System.Web;

namespace WebService
{
    public class UserOnlineStatus
    {
        public int DataId { get; set; }

        public Int64 UserId { get; set; }

        public Int32 OnlineStatus { get; set; }

        
    }
}
