/*
 * Serves five JSON web methods for this service class: generating and verifying an OTP for a
 * sign-up user, queuing an email-verification message, and reading FAQ and how-to-play content.
 * Each method decrypts AuthKey and touches the database only when the result equals a fixed
 * string. It then builds a DBHelper from the Conn and Provider app settings, runs stored
 * procedures through FillTable or ExecuteScalar, and maps the rows into domain objects. Every
 * outcome is wrapped in a DataConfirmation envelope, serialized with JavaScriptSerializer and
 * written straight to the response, which is why the methods return void. Exceptions thrown in the
 * try body are reported in the same envelope shape.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using WebService.Domain;
using WebService.DBAccess;
using System.Data;
using System.Configuration;
using System.Web.Script.Serialization;
using Zenritix.BusinessAccess;
using Zenritix.Shared.Utilities;

namespace WebService
{
    public partial class ZenritixData : System.Web.Services.WebService
    {
        /// <summary>
        /// GenerateOTP looks up the sign-up user by UserId and mobile number through uspGetUser
        /// with OpType 'OTP'. It returns that user's full profile, including the OTP column the
        /// procedure hands back, along with the user's education and experience rows. Clients must
        /// read the envelope's IsError: an AuthKey that does not decrypt to the expected constant
        /// cannot be told apart from a missing user, since both produce ErrorNumber 999.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void GenerateOTP(string AuthKey, long UserId, string MobileNo)
        {
            // blResult stays false unless a user row is mapped, and after the try body it alone
            // decides between the success envelope and the 999 envelope.
            string strResult = string.Empty;
            bool blResult = false;
            // _kUser is filled field by field below and becomes DataConfirm_DataObject on success.
            // The catch block replaces _kDataConfirmation with a fresh instance.
            User _kUser = new User();
            DataConfirmation _kDataConfirmation = new DataConfirmation();

            try
            {
                // GeneralClass.Decrypt turns the client's AuthKey into plain text. If it throws,
                // the catch reports the exception message with ErrorNumber 0 instead of 999.
                string strDecryptConst = GeneralClass.Decrypt(AuthKey);
                // Fallback picture URL, used when the user's ProfilePic column is empty or DBNull.
                string defaultprofilepic = "http://app.example/backend/webservice/DefaultPics/profilepic.png";

                // On a mismatch every query is skipped and blResult stays false.
                if (strDecryptConst == "Zenritix")
                {
                    DBHelper objDB = new DBHelper();
                    // The AppSettings indexer returns null for a missing key, so ToString then
                    // throws NullReferenceException, which reaches the client as ErrorNumber 0
                    // with the runtime's message.
                    objDB.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDB.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // Parameters are inlined into the command text. Each single quote in MobileNo
                    // is doubled so the value stays inside its T-SQL literal, and a null MobileNo
                    // becomes ''. For example, 12'34 is sent as @MobileNo = '12''34'. UserId, a
                    // long, is appended as its decimal digits.
                    DataTable dt = objDB.FillTable("Exec [uspGetUser] @OpType = 'OTP', @MobileNo = '" + (MobileNo ?? "").Replace("'", "''") + "', @SignUpUserId = " + UserId + "");
                    // Only the first row is read; any further rows in the result are ignored.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        blResult = true;
                        // DataId and UserId both come from the UserId column. Convert.ToInt32
                        // throws OverflowException for values beyond Int32.MaxValue and
                        // InvalidCastException for DBNull; both end in the catch with ErrorNumber
                        // 0.
                        _kUser.DataId = Convert.ToInt32(dt.Rows[0]["UserId"]);
                        _kUser.UserId = Convert.ToInt32(dt.Rows[0]["UserId"]);
                        _kUser.UserName = Convert.ToString(dt.Rows[0]["UserName"]);
                        _kUser.EmailId = Convert.ToString(dt.Rows[0]["EmailId"]);
                        // Password is passed through GlobalFunctions.Decrypt, a different helper
                        // from the GeneralClass.Decrypt applied to AuthKey.
                        _kUser.Password = GlobalFunctions.Decrypt(dt.Rows[0]["Password"].ToString());
                        _kUser.BirthDate = Convert.ToString(dt.Rows[0]["BirthDate"]);
                        _kUser.Gender = Convert.ToString(dt.Rows[0]["Gender"]);
                        _kUser.UserType = Convert.ToString(dt.Rows[0]["UserType"]);
                        _kUser.AcTokenId = Convert.ToString(dt.Rows[0]["AcTokenId"]);
                        _kUser.RegisteredBy = Convert.ToString(dt.Rows[0]["RegisteredBy"]);
                        _kUser.ReferralCode = Convert.ToString(dt.Rows[0]["ReferralCode"]);
                        // ReferralUserId is read as Int64, while the user's own id above is read
                        // as Int32.
                        _kUser.ReferralUserId = Convert.ToInt64(dt.Rows[0]["ReferralUserId"]);
                        _kUser.IsCredited = Convert.ToInt32(dt.Rows[0]["IsCredited"]);
                        // For these decimal columns, DBNull makes Convert.ToDecimal throw
                        // InvalidCastException rather than yield zero.
                        _kUser.WalletAmount = Convert.ToDecimal(dt.Rows[0]["WalletAmount"]);
                        _kUser.CreditAmount = Convert.ToDecimal(dt.Rows[0]["CreditAmount"]);
                        _kUser.MobileNo = Convert.ToString(dt.Rows[0]["MobileNo"]);
                        _kUser.OTP = Convert.ToString(dt.Rows[0]["OTP"]);
                        _kUser.IsOTPVerified = Convert.ToInt32(dt.Rows[0]["IsOTPVerified"]);
                        _kUser.IsEmailVerified = Convert.ToInt32(dt.Rows[0]["IsEmailVerified"]);
                        // Convert.ToString maps DBNull to an empty string, so both a NULL and an
                        // empty ProfilePic fall back to defaultprofilepic.
                        _kUser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["ProfilePic"])) ? defaultprofilepic : Convert.ToString(dt.Rows[0]["ProfilePic"]);
                        _kUser.Address = Convert.ToString(dt.Rows[0]["Address"]);
                        // These column names contain spaces and must match the procedure's result
                        // set exactly; an unknown name makes the DataRow indexer throw
                        // ArgumentException.
                        _kUser.Country = Convert.ToString(dt.Rows[0]["Country Name"]);
                        _kUser.State = Convert.ToString(dt.Rows[0]["State Name"]);
                        _kUser.City = Convert.ToString(dt.Rows[0]["City Name"]);
                        _kUser.PANNoName = Convert.ToString(dt.Rows[0]["PANNoName"]);
                        _kUser.PANNoStateName = Convert.ToString(dt.Rows[0]["PANNoState Name"]);
                        _kUser.PANNo = Convert.ToString(dt.Rows[0]["PANNo"]);
                        // PANCardImage has no default picture: an empty or NULL column is sent as
                        // an empty string.
                        _kUser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["PANCardImage"])) ? "" : Convert.ToString(dt.Rows[0]["PANCardImage"]);
                        _kUser.IsKYCVerified = Convert.ToInt32(dt.Rows[0]["IsKYCVerified"]);
                        _kUser.IsActive = Convert.ToInt32(dt.Rows[0]["IsActive"]);
                        _kUser.CreatedOn = Convert.ToString(dt.Rows[0]["CreatedOn"]);
                        _kUser.EndDate = Convert.ToString(dt.Rows[0]["EndDate"]);
                        _kUser.OnlineStatus = Convert.ToInt32(dt.Rows[0]["OnlineStatus"]);
                        _kUser.FriendsRights = Convert.ToInt32(dt.Rows[0]["FriendsRights"]);
                        _kUser.PairsRights = Convert.ToInt32(dt.Rows[0]["PairsRights"]);
                        _kUser.StasticsRights = Convert.ToInt32(dt.Rows[0]["StasticsRights"]);
                        _kUser.FriendsCount = Convert.ToInt32(dt.Rows[0]["FriendCount"]);
                        _kUser.PairsCount = Convert.ToInt32(dt.Rows[0]["PairCount"]);
                        _kUser.MusicSettings = Convert.ToInt32(dt.Rows[0]["MusicSettings"]);
                        _kUser.MicrophoneSettings = Convert.ToInt32(dt.Rows[0]["MicrophoneSettings"]);
                        // Fixed status text returned inside the user object, separate from the
                        // envelope's Error field.
                        _kUser.Message = "OTP Send Successfully";
                        // Statistics is never loaded here, so the client always receives an empty
                        // array.
                        _kUser.Statistics = new Statistics[0];
                        //Education
                        DataTable Dt_Education = objDB.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + UserId + "");
                        // The array length is fixed from the row count before the loop so that
                        // each row lands at its own index. Zero rows give an empty array, not
                        // null. The query is keyed by the request's UserId, not by the id in the
                        // user row.
                        _kUser.Education = new Education[Dt_Education.Rows.Count];
                        if (Dt_Education != null)
                        {
                            if (Dt_Education.Rows.Count > 0)
                            {
                                for (int i = 0; i < Dt_Education.Rows.Count; i++)
                                {
                                    Education objEducation = new Education();
                                    // DataId mirrors EducationId, following the DataId convention
                                    // of the other mapped objects.
                                    objEducation.DataId = Convert.ToInt32(Dt_Education.Rows[i]["EducationId"]);
                                    objEducation.EducationId = Convert.ToInt32(Dt_Education.Rows[i]["EducationId"]);
                                    objEducation.CollegeName = Convert.ToString(Dt_Education.Rows[i]["CollegeName"]);
                                    objEducation.Degree = Convert.ToString(Dt_Education.Rows[i]["Degree"]);
                                    objEducation.EndYear = Convert.ToString(Dt_Education.Rows[i]["EndYear"]);
                                    objEducation.StartYear = Convert.ToString(Dt_Education.Rows[i]["StartYear"]);
                                    // Index i equals the row position, so the output keeps the
                                    // procedure's row order.
                                    _kUser.Education[i] = objEducation;
                                }
                            }
                        }

                        //Experience
                        DataTable Dt_Experience = objDB.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + UserId + "");
                        // Experience uses the same sizing and index-filling pattern as Education
                        // and is also keyed by the request's UserId.
                        _kUser.Experience = new Experience[Dt_Experience.Rows.Count];
                        if (Dt_Experience != null)
                        {
                            if (Dt_Experience.Rows.Count > 0)
                            {
                                for (int i = 0; i < Dt_Experience.Rows.Count; i++)
                                {
                                    Experience objExperience = new Experience();
                                    objExperience.DataId = Convert.ToInt32(Dt_Experience.Rows[i]["ExperienceId"]);
                                    objExperience.ExperienceId = Convert.ToInt32(Dt_Experience.Rows[i]["ExperienceId"]);
                                    objExperience.CompanyName = Convert.ToString(Dt_Experience.Rows[i]["CompanyName"]);
                                    objExperience.Location = Convert.ToString(Dt_Experience.Rows[i]["Location"]);
                                    objExperience.Position = Convert.ToString(Dt_Experience.Rows[i]["Position"]);
                                    objExperience.StartYear = Convert.ToString(Dt_Experience.Rows[i]["StartYear"]);
                                    objExperience.EndYear = Convert.ToString(Dt_Experience.Rows[i]["EndYear"]);
                                    // IsCurrent is passed through as a string, in whatever form
                                    // the column holds it.
                                    objExperience.IsCurrent = Convert.ToString(Dt_Experience.Rows[i]["IsCurrent"]);
                                    _kUser.Experience[i] = objExperience;
                                }
                            }
                        }
                    }
                }
                // Serialization comes after the auth and lookup branch, so every path that does
                // not throw writes exactly one envelope.
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                if (blResult)
                {
                    // In the success envelope, DataId 1 flags success and the user object becomes
                    // the JSON payload.
                    _kDataConfirmation.DataId = 1;
                    _kDataConfirmation.IsError = false;
                    _kDataConfirmation.ErrorNumber = 0;
                    _kDataConfirmation.Error = string.Empty;
                    _kDataConfirmation.DataConfirm_DataObject = _kUser;
                    strResult = serializer.Serialize(_kDataConfirmation);
                }
                else
                {
                    // Failure without an exception: ErrorNumber 999 and "No Record found." cover
                    // both a rejected AuthKey and an empty lookup.
                    _kDataConfirmation.DataId = 0;
                    _kDataConfirmation.IsError = true;
                    _kDataConfirmation.ErrorNumber = 999;
                    _kDataConfirmation.Error = "No Record found.";
                    _kDataConfirmation.DataConfirm_DataObject = null;
                    strResult = serializer.Serialize(_kDataConfirmation);
                }
                // The method is void; the JSON written here is the whole response body the client
                // parses.
                Context.Response.Write(strResult);
            }
            catch (Exception ex)
            {
                // A fresh envelope is built so that no half-filled state from the try body carries
                // into the error reply.
                _kDataConfirmation = new DataConfirmation();
                int liCode = 0;
                string lsMesg = string.Empty;
                // A message shaped as "50000|text" carries a code and a text for the client. For
                // example, "50000|Mobile already registered" gives ErrorNumber 50000 and Error
                // "Mobile already registered". Only the part up to a second '|' is kept, so
                // "50000|a|b" yields "a".
                if (ex.Message.StartsWith("50000|"))
                {
                    liCode = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (liCode == 50000)
                    {
                        liCode = Convert.ToInt32(ex.Message.Split('|')[0]);
                        lsMesg = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else { liCode = 0; lsMesg = ex.Message; }

                // Foreign-key delete conflicts are replaced with a short text. This check runs for
                // both tagged and untagged messages.
                if (lsMesg.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    lsMesg = "Could not delete. Reference Exists.";

                // ErrorNumber is 50000 for tagged messages and 0 for everything else, which lets
                // clients tell exceptions apart from the 999 not-found reply.
                _kDataConfirmation.DataId = 0;
                _kDataConfirmation.IsError = true;
                _kDataConfirmation.ErrorNumber = liCode;
                _kDataConfirmation.Error = lsMesg;
                _kDataConfirmation.DataConfirm_DataObject = null;
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                strResult = serializer.Serialize(_kDataConfirmation);
                // The catch also writes to the response, so the client gets one JSON envelope
                // whether the try finished or threw.
                Context.Response.Write(strResult);
            }
        }

        /// <summary>
        /// VerifyOTP checks the submitted OTP through uspGetUser with OpType 'VerifyOTP'. When the
        /// procedure returns a row, it replies with the same profile shape as GenerateOTP. Whenever
        /// the procedure returns no row, and also when AuthKey is rejected, the reply is the 999
        /// "No Record found." envelope.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void VerifyOTP(string AuthKey, long UserId, string OTP)
        {
            string strResult = string.Empty;
            bool blResult = false;
            User _kUser = new User();
            DataConfirmation _kDataConfirmation = new DataConfirmation();

            try
            {
                string strDecryptConst = GeneralClass.Decrypt(AuthKey);
                if (strDecryptConst == "Zenritix")
                {
                    DBHelper objDB = new DBHelper();
                    objDB.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDB.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // Same fallback picture as in GenerateOTP, but declared inside the auth branch
                    // here.
                    string defaultprofilepic = "http://app.example/backend/webservice/DefaultPics/profilepic.png";
                    // OTP is quoted the same way as MobileNo in GenerateOTP: single quotes are
                    // doubled and null is sent as ''. The procedure decides whether the code
                    // matches; this method only checks whether a row came back.
                    DataTable dt = objDB.FillTable("Exec [uspGetUser] @OpType = 'VerifyOTP', @OTPVerify='" + (OTP ?? "").Replace("'", "''") + "', @SignUpUserId = " + UserId + "");
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        blResult = true;
                        // This mapping mirrors GenerateOTP column for column, so any column rename
                        // in uspGetUser has to be applied in both methods.
                        _kUser.DataId = Convert.ToInt32(dt.Rows[0]["UserId"]);
                        _kUser.UserId = Convert.ToInt32(dt.Rows[0]["UserId"]);
                        _kUser.UserName = Convert.ToString(dt.Rows[0]["UserName"]);
                        _kUser.EmailId = Convert.ToString(dt.Rows[0]["EmailId"]);
                        _kUser.Password = GlobalFunctions.Decrypt(dt.Rows[0]["Password"].ToString());
                        _kUser.BirthDate = Convert.ToString(dt.Rows[0]["BirthDate"]);
                        _kUser.Gender = Convert.ToString(dt.Rows[0]["Gender"]);
                        _kUser.UserType = Convert.ToString(dt.Rows[0]["UserType"]);
                        _kUser.AcTokenId = Convert.ToString(dt.Rows[0]["AcTokenId"]);
                        _kUser.RegisteredBy = Convert.ToString(dt.Rows[0]["RegisteredBy"]);
                        _kUser.ReferralCode = Convert.ToString(dt.Rows[0]["ReferralCode"]);
                        _kUser.ReferralUserId = Convert.ToInt64(dt.Rows[0]["ReferralUserId"]);
                        _kUser.IsCredited = Convert.ToInt32(dt.Rows[0]["IsCredited"]);
                        _kUser.WalletAmount = Convert.ToDecimal(dt.Rows[0]["WalletAmount"]);
                        _kUser.CreditAmount = Convert.ToDecimal(dt.Rows[0]["CreditAmount"]);
                        _kUser.MobileNo = Convert.ToString(dt.Rows[0]["MobileNo"]);
                        _kUser.OTP = Convert.ToString(dt.Rows[0]["OTP"]);
                        _kUser.IsOTPVerified = Convert.ToInt32(dt.Rows[0]["IsOTPVerified"]);
                        _kUser.IsEmailVerified = Convert.ToInt32(dt.Rows[0]["IsEmailVerified"]);
                        _kUser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["ProfilePic"])) ? defaultprofilepic : Convert.ToString(dt.Rows[0]["ProfilePic"]);
                        _kUser.Address = Convert.ToString(dt.Rows[0]["Address"]);
                        _kUser.Country = Convert.ToString(dt.Rows[0]["Country Name"]);
                        _kUser.State = Convert.ToString(dt.Rows[0]["State Name"]);
                        _kUser.City = Convert.ToString(dt.Rows[0]["City Name"]);
                        _kUser.PANNoName = Convert.ToString(dt.Rows[0]["PANNoName"]);
                        _kUser.PANNoStateName = Convert.ToString(dt.Rows[0]["PANNoState Name"]);
                        _kUser.PANNo = Convert.ToString(dt.Rows[0]["PANNo"]);
                        _kUser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["PANCardImage"])) ? "" : Convert.ToString(dt.Rows[0]["PANCardImage"]);
                        _kUser.IsKYCVerified = Convert.ToInt32(dt.Rows[0]["IsKYCVerified"]);
                        _kUser.IsActive = Convert.ToInt32(dt.Rows[0]["IsActive"]);
                        _kUser.CreatedOn = Convert.ToString(dt.Rows[0]["CreatedOn"]);
                        _kUser.EndDate = Convert.ToString(dt.Rows[0]["EndDate"]);
                        _kUser.OnlineStatus = Convert.ToInt32(dt.Rows[0]["OnlineStatus"]);
                        _kUser.FriendsRights = Convert.ToInt32(dt.Rows[0]["FriendsRights"]);
                        _kUser.PairsRights = Convert.ToInt32(dt.Rows[0]["PairsRights"]);
                        _kUser.StasticsRights = Convert.ToInt32(dt.Rows[0]["StasticsRights"]);
                        _kUser.FriendsCount = Convert.ToInt32(dt.Rows[0]["FriendCount"]);
                        _kUser.PairsCount = Convert.ToInt32(dt.Rows[0]["PairCount"]);
                        _kUser.MusicSettings = Convert.ToInt32(dt.Rows[0]["MusicSettings"]);
                        _kUser.MicrophoneSettings = Convert.ToInt32(dt.Rows[0]["MicrophoneSettings"]);
                        // This message text is the only difference from the GenerateOTP reply.
                        _kUser.Message = "Verify OTP Successfully";
                        _kUser.Statistics = new Statistics[0];
                        //Education
                        DataTable Dt_Education = objDB.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + UserId + "");
                        // Education and experience are reloaded on verification so that the reply
                        // is a full profile rather than just a flag.
                        _kUser.Education = new Education[Dt_Education.Rows.Count];
                        if (Dt_Education != null)
                        {
                            if (Dt_Education.Rows.Count > 0)
                            {
                                for (int i = 0; i < Dt_Education.Rows.Count; i++)
                                {
                                    Education objEducation = new Education();
                                    objEducation.DataId = Convert.ToInt32(Dt_Education.Rows[i]["EducationId"]);
                                    objEducation.EducationId = Convert.ToInt32(Dt_Education.Rows[i]["EducationId"]);
                                    objEducation.CollegeName = Convert.ToString(Dt_Education.Rows[i]["CollegeName"]);
                                    objEducation.Degree = Convert.ToString(Dt_Education.Rows[i]["Degree"]);
                                    objEducation.EndYear = Convert.ToString(Dt_Education.Rows[i]["EndYear"]);
                                    objEducation.StartYear = Convert.ToString(Dt_Education.Rows[i]["StartYear"]);
                                    _kUser.Education[i] = objEducation;
                                }
                            }
                        }

                        //Experience
                        DataTable Dt_Experience = objDB.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + UserId + "");
                        _kUser.Experience = new Experience[Dt_Experience.Rows.Count];
                        if (Dt_Experience != null)
                        {
                            if (Dt_Experience.Rows.Count > 0)
                            {
                                for (int i = 0; i < Dt_Experience.Rows.Count; i++)
                                {
                                    Experience objExperience = new Experience();
                                    objExperience.DataId = Convert.ToInt32(Dt_Experience.Rows[i]["ExperienceId"]);
                                    objExperience.ExperienceId = Convert.ToInt32(Dt_Experience.Rows[i]["ExperienceId"]);
                                    objExperience.CompanyName = Convert.ToString(Dt_Experience.Rows[i]["CompanyName"]);
                                    objExperience.Location = Convert.ToString(Dt_Experience.Rows[i]["Location"]);
                                    objExperience.Position = Convert.ToString(Dt_Experience.Rows[i]["Position"]);
                                    objExperience.StartYear = Convert.ToString(Dt_Experience.Rows[i]["StartYear"]);
                                    objExperience.EndYear = Convert.ToString(Dt_Experience.Rows[i]["EndYear"]);
                                    objExperience.IsCurrent = Convert.ToString(Dt_Experience.Rows[i]["IsCurrent"]);
                                    _kUser.Experience[i] = objExperience;
                                }
                            }
                        }

                    }
                }
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                if (blResult)
                {
                    // The success envelope carries the verified user's profile.
                    _kDataConfirmation.DataId = 1;
                    _kDataConfirmation.IsError = false;
                    _kDataConfirmation.ErrorNumber = 0;
                    _kDataConfirmation.Error = string.Empty;
                    _kDataConfirmation.DataConfirm_DataObject = _kUser;
                    strResult = serializer.Serialize(_kDataConfirmation);
                }
                else
                {
                    // As in GenerateOTP, this single 999 reply covers both a rejected AuthKey and
                    // a lookup that returned no row.
                    _kDataConfirmation.DataId = 0;
                    _kDataConfirmation.IsError = true;
                    _kDataConfirmation.ErrorNumber = 999;
                    _kDataConfirmation.Error = "No Record found.";
                    _kDataConfirmation.DataConfirm_DataObject = null;
                    strResult = serializer.Serialize(_kDataConfirmation);
                }
                Context.Response.Write(strResult);
            }
            catch (Exception ex)
            {
                // Error handling is identical to GenerateOTP's catch block.
                _kDataConfirmation = new DataConfirmation();
                int liCode = 0;
                string lsMesg = string.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    liCode = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (liCode == 50000)
                    {
                        liCode = Convert.ToInt32(ex.Message.Split('|')[0]);
                        lsMesg = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else { liCode = 0; lsMesg = ex.Message; }

                if (lsMesg.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    lsMesg = "Could not delete. Reference Exists.";

                _kDataConfirmation.DataId = 0;
                _kDataConfirmation.IsError = true;
                _kDataConfirmation.ErrorNumber = liCode;
                _kDataConfirmation.Error = lsMesg;
                _kDataConfirmation.DataConfirm_DataObject = null;
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                strResult = serializer.Serialize(_kDataConfirmation);
                Context.Response.Write(strResult);
            }
        }

        /// <summary>
        /// VerifyEmailId builds a verification email from the stored template and passes it to
        /// uspEmailSchedule with OpType 'I'; the method itself sends nothing. The reply's payload
        /// is a one-element list holding the schedule row the procedure returns. The 999 envelope
        /// comes back when the template is empty or missing, or when no row is returned.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void VerifyEmailId(string AuthKey, long UserId, string EmailId)
        {
            string strResult = string.Empty;
            bool blResult = false;
            // This is a list even though at most one entry is ever added, so clients receive a
            // JSON array.
            List<EmailSchedule> _kEmailSchedule = new List<EmailSchedule>();
            DataConfirmation _kDataConfirmation = new DataConfirmation();

            try
            {
                string strDecryptConst = GeneralClass.Decrypt(AuthKey);
                if (strDecryptConst == "Zenritix")
                {
                    DBHelper objDB = new DBHelper();
                    objDB.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDB.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // ExecuteScalar reads the template of type 2. If it yields null,
                    // Convert.ToString turns that into an empty string, which the check below
                    // treats as no template.
                    string sEmailMessage = System.Convert.ToString(objDB.ExecuteScalar("Select EmailTemplate From tblEmailTemplate Where EmailTemplateType=2"));
                    // The @@verifylink@@ placeholder is replaced by a link carrying UserId as
                    // rendered by HtmlSerializer.ObjectToHTML. A template without the placeholder
                    // is used unchanged.
                    sEmailMessage = sEmailMessage.Replace("@@verifylink@@", "http://www.app.example/emailverify.aspx?UserId=" + HtmlSerializer.ObjectToHTML(UserId));
                    // The check follows the replacement, which does not matter because replacing
                    // inside an empty string still yields an empty string.
                    if (sEmailMessage != "")
                    {
                        // Both EmailId and the whole message body have their single quotes
                        // doubled, so apostrophes in the template survive the inlined T-SQL. Every
                        // insert also sends a fixed subject and EmailStatus 0.
                        DataTable dt = objDB.FillTable("Exec [uspEmailSchedule] @OpType = 'I', @EmailId='" + (EmailId ?? "").Replace("'", "''") + "', @EmailSubject ='Zenritix Email Verification', @EmailMessage='" + sEmailMessage.Replace("'", "''") + "', @EmailStatus=0");
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            blResult = true;
                            // DataId and EmailScheduleId both come from the returned
                            // EmailScheduleId, and Subject is read from the EmailSubject column.
                            _kEmailSchedule.Add(new EmailSchedule() { DataId = Convert.ToInt32(dt.Rows[0]["EmailScheduleId"]), EmailScheduleId = Convert.ToInt32(dt.Rows[0]["EmailScheduleId"]), EmailId = Convert.ToString(dt.Rows[0]["EmailId"]), EmailMessage = Convert.ToString(dt.Rows[0]["EmailMessage"]), EmailStatus = Convert.ToInt32(dt.Rows[0]["EmailStatus"]), EmailSentOn = Convert.ToString(dt.Rows[0]["EmailSentOn"]), ScheduleDate = Convert.ToString(dt.Rows[0]["ScheduleDate"]), Subject = Convert.ToString(dt.Rows[0]["EmailSubject"]) });
                        }
                    }
                }
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                if (blResult)
                {
                    _kDataConfirmation.DataId = 1;
                    _kDataConfirmation.IsError = false;
                    _kDataConfirmation.ErrorNumber = 0;
                    _kDataConfirmation.Error = string.Empty;
                    // The payload is the list, serialized as an array holding one schedule object.
                    _kDataConfirmation.DataConfirm_DataObject = _kEmailSchedule;
                    strResult = serializer.Serialize(_kDataConfirmation);
                }
                else
                {
                    _kDataConfirmation.DataId = 0;
                    _kDataConfirmation.IsError = true;
                    _kDataConfirmation.ErrorNumber = 999;
                    _kDataConfirmation.Error = "No Record found.";
                    _kDataConfirmation.DataConfirm_DataObject = null;
                    strResult = serializer.Serialize(_kDataConfirmation);
                }
                Context.Response.Write(strResult);
            }
            catch (Exception ex)
            {
                // Same parsing of "50000|" messages and reference-conflict text as in the other
                // methods.
                _kDataConfirmation = new DataConfirmation();
                int liCode = 0;
                string lsMesg = string.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    liCode = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (liCode == 50000)
                    {
                        liCode = Convert.ToInt32(ex.Message.Split('|')[0]);
                        lsMesg = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else { liCode = 0; lsMesg = ex.Message; }

                if (lsMesg.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    lsMesg = "Could not delete. Reference Exists.";

                _kDataConfirmation.DataId = 0;
                _kDataConfirmation.IsError = true;
                _kDataConfirmation.ErrorNumber = liCode;
                _kDataConfirmation.Error = lsMesg;
                _kDataConfirmation.DataConfirm_DataObject = null;
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                strResult = serializer.Serialize(_kDataConfirmation);
                Context.Response.Write(strResult);
            }
        }

        /// <summary>
        /// GetFAQ returns every row from uspFAQ with OpType 'SAll' as a list of FAQ objects. It
        /// takes only AuthKey.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void GetFAQ(string AuthKey)
        {
            string strResult = string.Empty;
            bool blResult = false;
            List<FAQ> _kFAQList = new List<FAQ>();
            DataConfirmation _kDataConfirmation = new DataConfirmation();

            try
            {
                string strDecryptConst = GeneralClass.Decrypt(AuthKey);
                if (strDecryptConst == "Zenritix")
                {
                    DBHelper objDB = new DBHelper();
                    objDB.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDB.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    DataTable dt = objDB.FillTable("Exec [uspFAQ] @OpType = 'SAll'");
                    // blResult is set inside the loop, so an empty result leaves it false and the
                    // client gets the 999 envelope rather than an empty list.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        blResult = true;
                        // Each FAQ copies FAQId into DataId, and the procedure's row order is
                        // kept.
                        _kFAQList.Add(new FAQ() { DataId = Convert.ToInt32(dt.Rows[i]["FAQId"]), FAQId = Convert.ToInt32(dt.Rows[i]["FAQId"]), Question = Convert.ToString(dt.Rows[i]["Question"]), Answer = Convert.ToString(dt.Rows[i]["Answer"]) });
                    }
                }
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                if (blResult)
                {
                    _kDataConfirmation.DataId = 1;
                    _kDataConfirmation.IsError = false;
                    _kDataConfirmation.ErrorNumber = 0;
                    _kDataConfirmation.Error = string.Empty;
                    // On success the payload is the full list, in procedure order.
                    _kDataConfirmation.DataConfirm_DataObject = _kFAQList;
                    strResult = serializer.Serialize(_kDataConfirmation);
                }
                else
                {
                    _kDataConfirmation.DataId = 0;
                    _kDataConfirmation.IsError = true;
                    _kDataConfirmation.ErrorNumber = 999;
                    _kDataConfirmation.Error = "No Record found.";
                    _kDataConfirmation.DataConfirm_DataObject = null;
                    strResult = serializer.Serialize(_kDataConfirmation);
                }
                Context.Response.Write(strResult);
            }
            catch (Exception ex)
            {
                _kDataConfirmation = new DataConfirmation();
                int liCode = 0;
                string lsMesg = string.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    liCode = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (liCode == 50000)
                    {
                        liCode = Convert.ToInt32(ex.Message.Split('|')[0]);
                        lsMesg = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else { liCode = 0; lsMesg = ex.Message; }

                if (lsMesg.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    lsMesg = "Could not delete. Reference Exists.";

                _kDataConfirmation.DataId = 0;
                _kDataConfirmation.IsError = true;
                _kDataConfirmation.ErrorNumber = liCode;
                _kDataConfirmation.Error = lsMesg;
                _kDataConfirmation.DataConfirm_DataObject = null;
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                strResult = serializer.Serialize(_kDataConfirmation);
                Context.Response.Write(strResult);
            }
        }

        /// <summary>
        /// GetHowToPlay reads content through uspCMS with OpType 'S' and a fixed CMSId. Each
        /// returned row becomes a Description whose DescriptionName holds the CMSContent text.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void GetHowToPlay(string AuthKey)
        {
            bool blResult = false;
            string strResult = string.Empty;
            List<Description> _kDescriptionList = new List<Description>();
            DataConfirmation _kDataConfirmation = new DataConfirmation();

            try
            {
                string strDecryptConst = GeneralClass.Decrypt(AuthKey);
                if (strDecryptConst == "Zenritix")
                {
                    DBHelper objDB = new DBHelper();
                    objDB.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDB.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // The CMSId is hard-coded, so every call asks for the same entry whatever the
                    // caller sends.
                    DataTable dt = objDB.FillTable("Exec [uspCMS] @OpType = 'S', @CMSId= 2");
                    // As in GetFAQ, zero rows leave blResult false and the reply is the 999
                    // envelope.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        blResult = true;
                        // CMSId feeds both DataId and DescriptionId, and CMSContent is passed
                        // through as stored.
                        _kDescriptionList.Add(new Description() { DataId = Convert.ToInt32(dt.Rows[i]["CMSId"]), DescriptionId = Convert.ToInt32(dt.Rows[i]["CMSId"]), DescriptionName = Convert.ToString(dt.Rows[i]["CMSContent"]) });
                    }
                }
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                if (blResult)
                {
                    _kDataConfirmation.DataId = 1;
                    _kDataConfirmation.IsError = false;
                    _kDataConfirmation.ErrorNumber = 0;
                    _kDataConfirmation.Error = string.Empty;
                    // The payload is a list even though only one CMSId is requested.
                    _kDataConfirmation.DataConfirm_DataObject = _kDescriptionList;
                    strResult = serializer.Serialize(_kDataConfirmation);
                }
                else
                {
                    _kDataConfirmation.DataId = 0;
                    _kDataConfirmation.IsError = true;
                    _kDataConfirmation.ErrorNumber = 999;
                    _kDataConfirmation.Error = "No Record found.";
                    _kDataConfirmation.DataConfirm_DataObject = null;
                    strResult = serializer.Serialize(_kDataConfirmation);
                }
                Context.Response.Write(strResult);
            }
            catch (Exception ex)
            {
                // Error handling mirrors the other methods, so clients parse one envelope shape
                // across all five calls.
                _kDataConfirmation = new DataConfirmation();
                int liCode = 0;
                string lsMesg = string.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    liCode = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (liCode == 50000)
                    {
                        liCode = Convert.ToInt32(ex.Message.Split('|')[0]);
                        lsMesg = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else { liCode = 0; lsMesg = ex.Message; }

                if (lsMesg.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    lsMesg = "Could not delete. Reference Exists.";

                _kDataConfirmation.DataId = 0;
                _kDataConfirmation.IsError = true;
                _kDataConfirmation.ErrorNumber = liCode;
                _kDataConfirmation.Error = lsMesg;
                _kDataConfirmation.DataConfirm_DataObject = null;
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                strResult = serializer.Serialize(_kDataConfirmation);
                Context.Response.Write(strResult);
            }
        }

    }
}
