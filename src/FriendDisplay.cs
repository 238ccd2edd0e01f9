/*
 * Shapes one friend entry for output by combining the related user's profile fields with the link
 * data in UserId, UserFriendId and RequestStatus. It is a plain property bag with no logic, so the
 * caller decides what goes out by what it fills in. Education and Experience are typed arrays
 * here. Statistics stays an object, so its serialized shape follows whatever value is stored in
 * it.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;

namespace WebService
{
    public class FriendDisplay
    {
       

        public int DataId { get; set; }
        /// <summary>
        /// UserId and UserFriendId are 32-bit here, unlike the 64-bit UserId in ProfileDisplay and
        /// Profile, so values above Int32.MaxValue do not fit.
        /// </summary>
        public Int32 UserId { get; set; }
        public Int32 UserFriendId { get; set; }
        public Int32 RequestStatus { get; set; }
        public string UserName { get; set; }
        public string EmailId { get; set; }
        /// <summary>
        /// Password and OTP never reach the client (ScriptIgnore); the other identity fields do.
        /// </summary>
        [ScriptIgnore]
        public string Password { get; set; }
        public string BirthDate { get; set; }
        public string Gender { get; set; }
        public string UserType { get; set; }
        public string AcTokenId { get; set; }
        public string RegisteredBy { get; set; }
        public string ReferralCode { get; set; }
        public Int64 ReferralUserId { get; set; }
        public Int32 IsCredited { get; set; }
        /// <summary>
        /// Money amounts use decimal, so they keep exact base-10 values rather than binary
        /// floating-point approximations.
        /// </summary>
        public decimal CreditAmount { get; set; }
        public decimal WalletAmount { get; set; }
        public string MobileNo { get; set; }
        [ScriptIgnore]
        public string OTP { get; set; }
        public Int32 IsOTPVerified { get; set; }
        public Int32 IsEmailVerified { get; set; }
        public string ProfilePic { get; set; }
        public string Address { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string PANNoName { get; set; }
        public string PANNoStateName { get; set; }
        public string PANNo { get; set; }
        public string PANCardImage { get; set; }
        public Int32 IsKYCVerified { get; set; }
        public Int32 IsActive { get; set; }
        public string CreatedOn { get; set; }
        public string EndDate { get; set; }
        public Int32 OnlineStatus { get; set; }
        public Int32 MusicSettings { get; set; }
        public Int32 MicrophoneSettings { get; set; }
        public Int32 FriendsRights { get; set; }
        public Int32 PairsRights { get; set; }
        public Int32 StasticsRights { get; set; }
        public Int32 FriendsCount { get; set; }
        public Int32 PairsCount { get; set; }
        public Education[] Education { get; set; }
        public Experience[] Experience { get; set; }
        public object Statistics { get; set; }
        public string Message { get; set; }
    }
}
