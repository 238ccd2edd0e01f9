/*
 * Holds one user's profile fields plus FriendFlag and RequestStatus, which describe that user's
 * relation to another. It carries data only: every property is an auto-property with no
 * validation, so empty strings, nulls and zero flags pass through unchanged.
 */
using System;
using System.Web;

namespace WebService
{
    public class Profile
    {
        public int DataId { get; set; }
        /// <summary>
        /// UserId and ReferralUserId are 64-bit, while the count and rights fields are 32-bit
        /// integers.
        /// </summary>
        public Int64 UserId { get; set; }
        public string UserName { get; set; }
        public string EmailId { get; set; }
        public string Password { get; set; }
        public string BirthDate { get; set; }
        public string Gender { get; set; }
        public string UserType { get; set; }
        public string AcTokenId { get; set; }
        public string RegisteredBy { get; set; }
        public string ReferralCode { get; set; }
        public Int64 ReferralUserId { get; set; }
        public Int32 IsCredited { get; set; }
        public decimal CreditAmount { get; set; }
        public decimal WalletAmount { get; set; }
        public string MobileNo { get; set; }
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
        /// <summary>
        /// CreatedOn, EndDate and BirthDate are strings, so their format is set by whoever fills
        /// them.
        /// </summary>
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
        /// <summary>
        /// Education, Experience and Statistics are typed as object here, whereas ProfileDisplay
        /// uses Education[] and Experience[] arrays; anything can be assigned to these.
        /// </summary>
        public object Education { get; set; }
        public object Experience { get; set; }
        public object Statistics { get; set; }
        public string Message { get; set; }
        public Int32 FriendFlag { get; set; }
        public Int32 RequestStatus { get; set; }
    }
}
