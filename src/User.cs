/*
 * Defines the account record and the smaller shapes around it: OTP generation, sound settings and
 * a friend entry. The types hold data only, so callers fill them and the serializer reads them;
 * JavaScriptSerializer leaves out only the members marked ScriptIgnore. User and Friend repeat
 * most profile fields. User types Education, Experience and Statistics as arrays, while Friend
 * leaves them as object.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;

namespace WebService
{
    /// <summary>
    /// Full account record returned by the service, identity fields included; the password never
    /// leaves the server (ScriptIgnore), anything else put here does unless it is cleared first.
    /// </summary>
    public class User
    {
        public int DataId { get; set; }
        /// <summary>
        /// UserId is 32-bit here, while Profile and ProfileDisplay use a 64-bit UserId, so a value
        /// above Int32.MaxValue cannot be held.
        /// </summary>
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string EmailId { get; set; }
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
        /// CreditAmount and WalletAmount are decimal, keeping exact base-10 amounts.
        /// </summary>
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
        /// <summary>
        /// Flags such as IsActive and IsKYCVerified are 32-bit integers, not booleans, so any
        /// integer value is accepted.
        /// </summary>
        public Int32 IsActive { get; set; }
        public string CreatedOn { get; set; }
        public string EndDate { get; set; }
        public Int32 OnlineStatus { get; set; }
        public Education[] Education { get; set; }
        public Experience[] Experience { get; set; }
        public Int32 MusicSettings { get; set; }
        public Int32 MicrophoneSettings { get; set; }
        public Int32 FriendsRights { get; set; }
        public Int32 PairsRights { get; set; }
        public Int32 StasticsRights { get; set; }
        public Int32 FriendsCount { get; set; }
        public Int32 PairsCount { get; set; }
        /// <summary>
        /// An array of Statistics, a type whose only member is DataId, so each element serializes
        /// to just that field.
        /// </summary>
        public Statistics[] Statistics { get; set; }
        public string Message { get; set; }

    }
    /// <summary>
    /// Holds only DataId and serves as the element type of User.Statistics.
    /// </summary>
    public class Statistics
    {
        public Int32 DataId { get; set; }

    }
    /// <summary>
    /// Carries an OTP request or result: the user, the mobile number, the code and
    /// IsOTPVerification, which is a string rather than an integer flag.
    /// </summary>
    public class GenerateOTP
    {
        public Int32 DataId { get; set; }
        public Int32 UserId { get; set; }
        public string OTP { get; set; }
        public string IsOTPVerification { get; set; }
        public string MobileNo { get; set; }

    }
    /// <summary>
    /// Carries a user's MusicSettings and MicrophoneSettings integer values, the same pair also
    /// present on User and Friend.
    /// </summary>
    public class Settings
    {
        public Int32 DataId { get; set; }
        public Int32 UserId { get; set; }
        public Int32 MusicSettings { get; set; }
        public Int32 MicrophoneSettings { get; set; }

    }
    /// <summary>
    /// Describes another user as seen in a friend list, with RequestStatus for the link; Password
    /// and OTP carry ScriptIgnore, so JavaScriptSerializer leaves both out.
    /// </summary>
    public class Friend
    {
        public Int32 DataId { get; set; }
        public Int32 UserId { get; set; }
        public Int32 RequestStatus { get; set; }
        
        public string UserName { get; set; }
        public string EmailId { get; set; }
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
        /// <summary>
        /// Typed as object, so these accept arrays, single values or null; the serialized shape
        /// follows what is stored.
        /// </summary>
        public object Education { get; set; }
        public object Experience { get; set; }
        public object Statistics { get; set; }
        public string Message { get; set; }

    }
}
