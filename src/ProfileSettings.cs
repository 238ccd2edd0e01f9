/*
 * Carries a user's three rights flags, FriendsRights, PairsRights and StasticsRights, keyed by a
 * 64-bit UserId.
 */
using System;
using System.Web;

namespace WebService
{
    public class ProfileSettings
    {
        public int DataId { get; set; }
        public Int64 UserId { get; set; }
        public Int32 FriendsRights { get; set; }
        public Int32 PairsRights { get; set; }
        public Int32 StasticsRights { get; set; }

    }
}
