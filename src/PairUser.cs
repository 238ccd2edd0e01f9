/*
 * Plain property bag for one user in the pair lists. JavaScriptSerializer skips the two members
 * marked ScriptIgnore, so Password and OTP can be set on the object yet never appear in JSON it
 * writes. Flags are ints and money is decimal.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;

namespace WebService
{
    /// <summary>
    /// One member of a pair: the user columns that the pair lists carry.
    /// </summary>
    public class PairUser
    {
        public int DataId { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string EmailId { get; set; }
        /// <summary>
        /// Without this attribute, the password text would go out in every serialized entry.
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
        public int IsCredited { get; set; }
        /// <summary>
        /// Amounts are decimal, so a sum such as 50 less 12.5 stays exactly 37.5.
        /// </summary>
        public decimal WalletAmount { get; set; }
        public decimal CreditAmount { get; set; }
        public string MobileNo { get; set; }
        [ScriptIgnore]
        public string OTP { get; set; }
        /// <summary>
        /// This and the other Is… flags are held as int, so the JSON carries a number here rather
        /// than true or false.
        /// </summary>
        public int IsOTPVerified { get; set; }
        public int IsEmailVerified { get; set; }
        public string ProfilePic { get; set; }
        public string Address { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string PANNoName { get; set; }
        public string PANNoStateName { get; set; }
        public string PANNo { get; set; }
        public string PANCardImage { get; set; }
        public int IsKYCVerified { get; set; }
        public int IsActive { get; set; }
        public string CreatedOn { get; set; }
        public string EndDate { get; set; }
        public int OnlineStatus { get; set; }
    }
}
