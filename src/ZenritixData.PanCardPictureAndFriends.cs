/*
 * Three JSON web methods on a partial web service class. The first stores a user's PAN card
 * details and image, the second stores a profile picture, and the third lists a user's friends
 * with their education and experience. Each method decrypts the caller's auth key and touches the
 * database only when it equals a fixed string. The two image methods decode a base64 upload, save
 * it under the service's folder, update tblUser, then reload the full user through uspUser,
 * uspUserEducation and uspUserExperience. Every method writes a serialized DataConfirmation
 * envelope straight to the response, and turns exceptions into that same envelope with an error
 * number and text. IsInsideFolder guards the PAN image path, which is built from caller input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Services;
using WebService.DBAccess;

namespace WebService
{
    public partial class ZenritixData : System.Web.Services.WebService
    {
        /// <summary>
        /// The method returns void and writes its JSON with Context.Response.Write, so clients read
        /// the response body rather than a serialized return value. When PANCardImage is null or
        /// empty, no UPDATE runs at all, so Name, StateId, PANNo and BirthDate are ignored and the
        /// method only reloads the user. The reloaded record is sent back either way.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void PANCardverificationInsert(string AuthKey, Int64 UserId, string Name, Int64 StateId, string PANNo, string BirthDate, string PANCardImage)
        {
            // UserData collects the final JSON text. IsData becomes true only after uspUser
            // returns at least one row, and it alone picks the success envelope over the "No
            // Record found." one.
            string UserData = string.Empty;
            bool IsData = false;
            // _objData is filled field by field from the first uspUser row. _objDataConfirmation
            // is the envelope that the success branch and the fallback branch both fill in before
            // serialization.
            User _objData = new User();
            DataConfirmation _objDataConfirmation = new DataConfirmation();

            try
            {
                // The decrypted key is compared with a fixed string. On any mismatch all database
                // work is skipped and the method falls through to the 999 "No Record found."
                // envelope. If Decrypt throws, the catch block reports its message instead.
                string Auth = GeneralClass.Decrypt(AuthKey);
                DBHelper _objDB = new DBHelper();
                // ErrorString is only ever filled through the ref parameter of
                // ConvertBinaryToFile. It must stay empty for the user reload below to run.
                string ErrorString = string.Empty;
                DataTable _dt;

                if (Auth == "Zenritix")
                {
                    // This variable first holds the disk path of the saved image and is later
                    // replaced by the public URL that goes into tblUser.
                    string PancardImageName = "";
                    string ProfilePicDefaultPath = "http://media.example/backend/webservice/DefaultPics/profilepic.png";
                    bool pancardIsCreated = false;
                    // A null or empty image skips the file write and both UPDATE statements. Only
                    // the reload further down still runs.
                    if (!string.IsNullOrEmpty(PANCardImage))
                    {
                        // Connection settings come from the "Conn" and "Provider" appSettings
                        // keys. AppSettings returns null for a missing key, so ToString then
                        // throws and the catch block reports it with error number 0.
                        _objDB.ConnectionString = System.Configuration.ConfigurationManager.AppSettings["Conn"].ToString();
                        _objDB.ProviderName = System.Configuration.ConfigurationManager.AppSettings["Provider"].ToString();

                        // Text that is not valid base64 makes FromBase64String throw a
                        // FormatException. That exception ends up in the catch block as error 0
                        // with the library's message.
                        byte[] UserPANCardImagesData = Convert.FromBase64String(PANCardImage);

                        // MapPath(".") resolves the disk folder of the current request, so PAN
                        // images are stored in a UserPANCardImages subfolder beside the service.
                        string PancardImageFolder = Server.MapPath(".") + "/UserPANCardImages/";
                        // The PAN number becomes the file name, so the same PANNo always maps to
                        // the same file path, whichever user sends it.
                        PancardImageName = PancardImageFolder + PANNo.ToString() + ".png";
                        // IsInsideFolder resolves the combined path. A PANNo such as "..\\x"
                        // resolves to a file one level above the folder, fails the check, and the
                        // ArgumentException reaches the caller as error 0 with "Invalid PAN
                        // number.".
                        if (!IsInsideFolder(PancardImageFolder, PancardImageName))
                            throw new ArgumentException("Invalid PAN number.");

                        // ConvertBinaryToFile is given the disk path and the decoded bytes. Its
                        // bool result chooses which UPDATE runs, and it may put a message into
                        // ErrorString, which later suppresses the reload.
                        pancardIsCreated = ConvertBinaryToFile(PancardImageName, UserPANCardImagesData, ref ErrorString);
                        // Either way the PAN details are saved. On a failed write the row's
                        // PancardImage is set to an empty string instead of a URL.
                        if (pancardIsCreated)
                        {
                            // The stored value is a public URL built from the same PANNo, not the
                            // disk path used for writing.
                            PancardImageName = "http://media.example/backend/webservice/UserPANCardImages/" + PANNo.ToString() + ".png";
                            // Text values pass through EscapeSql before concatenation. StateId and
                            // UserId are Int64, so they enter the statement as plain digits. Only
                            // the row whose UserId matches is updated.
                            _objDB.ExecuteNonQuery("Update tblUser Set PANNoName='" + EscapeSql(Name) + "',PANNoStateId=" + StateId + ", PancardImage = '" + EscapeSql(PancardImageName) + "', PANNo='" + EscapeSql(PANNo) + "', BirthDate='" + EscapeSql(BirthDate) + "' Where UserId = " + UserId.ToString());
                        }
                        else
                            _objDB.ExecuteNonQuery("Update tblUser Set PANNoName='" + EscapeSql(Name) + "',PANNoStateId=" + StateId + ",PancardImage = '', PANNo='" + EscapeSql(PANNo) + "', BirthDate='" + EscapeSql(BirthDate) + "' Where UserId = " + UserId.ToString());
                    }
                    
                    // When no image was sent, ErrorString is still empty and the reload runs.
                    // After a failed write that set ErrorString, the reload is skipped, IsData
                    // stays false, and this method answers "No Record found." without passing on
                    // ErrorString.
                    if (string.IsNullOrEmpty(ErrorString)) {
                        // The settings are assigned again because the block that set them above
                        // runs only when an image was supplied.
                        _objDB.ConnectionString = System.Configuration.ConfigurationManager.AppSettings["Conn"].ToString();
                        _objDB.ProviderName = System.Configuration.ConfigurationManager.AppSettings["Provider"].ToString();

                        // uspUser is called with OpType 'S' for this user. Only the first returned
                        // row is read.
                        _dt = _objDB.FillTable("Exec uspUser @OpType = 'S', @UserId = " + UserId.ToString());
                        if (_dt != null && _dt.Rows.Count > 0)
                        {
                            IsData = true;
                            // DataId and UserId both come from the UserId column. Convert.ToInt32
                            // throws OverflowException for ids above Int32.MaxValue and
                            // InvalidCastException for a DBNull value, and both go to the catch
                            // block.
                            _objData.DataId = Convert.ToInt32(_dt.Rows[0]["UserId"]);
                            _objData.UserId = Convert.ToInt32(_dt.Rows[0]["UserId"]);
                            _objData.UserName = Convert.ToString(_dt.Rows[0]["UserName"]);
                            _objData.EmailId = Convert.ToString(_dt.Rows[0]["EmailId"]);
                            _objData.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(_dt.Rows[0]["Password"].ToString());
                            // Convert.ToString turns a DBNull column into an empty string, so the
                            // string fields never fail on NULL. The Int32 and Decimal conversions
                            // below do throw on NULL.
                            _objData.BirthDate = Convert.ToString(_dt.Rows[0]["BirthDate"]);
                            _objData.Gender = Convert.ToString(_dt.Rows[0]["Gender"]);
                            _objData.UserType = Convert.ToString(_dt.Rows[0]["UserType"]);
                            _objData.AcTokenId = Convert.ToString(_dt.Rows[0]["AcTokenId"]);
                            _objData.RegisteredBy = Convert.ToString(_dt.Rows[0]["RegisteredBy"]);
                            _objData.ReferralCode = Convert.ToString(_dt.Rows[0]["ReferralCode"]);
                            // ReferralUserId is the only identifier here read as Int64. A NULL
                            // value throws InvalidCastException rather than yielding zero.
                            _objData.ReferralUserId = Convert.ToInt64(_dt.Rows[0]["ReferralUserId"]);
                            _objData.IsCredited = Convert.ToInt32(_dt.Rows[0]["IsCredited"]);
                            // WalletAmount and CreditAmount are read as decimal, which keeps
                            // whatever monetary values the procedure returns without
                            // floating-point rounding.
                            _objData.WalletAmount = Convert.ToDecimal(_dt.Rows[0]["WalletAmount"]);
                            _objData.CreditAmount = Convert.ToDecimal(_dt.Rows[0]["CreditAmount"]);
                            _objData.MobileNo = Convert.ToString(_dt.Rows[0]["MobileNo"]);
                            _objData.OTP = Convert.ToString(_dt.Rows[0]["OTP"]);
                            _objData.IsOTPVerified = Convert.ToInt32(_dt.Rows[0]["IsOTPVerified"]);
                            _objData.IsEmailVerified = Convert.ToInt32(_dt.Rows[0]["IsEmailVerified"]);
                            // An empty or NULL ProfilePic column is replaced with the default
                            // picture URL, so clients always receive a usable link.
                            _objData.ProfilePic = string.IsNullOrEmpty(Convert.ToString(_dt.Rows[0]["ProfilePic"])) ? ProfilePicDefaultPath : Convert.ToString(_dt.Rows[0]["ProfilePic"]);
                            _objData.Address = Convert.ToString(_dt.Rows[0]["Address"]);
                            // Column names containing spaces, such as "Country Name", must match
                            // the procedure's result set exactly. The DataRow indexer throws
                            // ArgumentException for any name it lacks.
                            _objData.Country = Convert.ToString(_dt.Rows[0]["Country Name"]);
                            _objData.State = Convert.ToString(_dt.Rows[0]["State Name"]);
                            _objData.City = Convert.ToString(_dt.Rows[0]["City Name"]);
                            _objData.PANNoName = Convert.ToString(_dt.Rows[0]["PANNoName"]);
                            _objData.PANNoStateName = Convert.ToString(_dt.Rows[0]["PANNoState Name"]);
                            _objData.PANNo = Convert.ToString(_dt.Rows[0]["PANNo"]);
                            // An empty PAN card image stays an empty string in this method,
                            // whereas GetUserFriend substitutes a default image URL.
                            _objData.PANCardImage = string.IsNullOrEmpty(Convert.ToString(_dt.Rows[0]["PANCardImage"])) ? "" : Convert.ToString(_dt.Rows[0]["PANCardImage"]);
                            _objData.IsKYCVerified = Convert.ToInt32(_dt.Rows[0]["IsKYCVerified"]);
                            _objData.IsActive = Convert.ToInt32(_dt.Rows[0]["IsActive"]);
                            _objData.CreatedOn = Convert.ToString(_dt.Rows[0]["CreatedOn"]);
                            _objData.EndDate = Convert.ToString(_dt.Rows[0]["EndDate"]);
                            _objData.OnlineStatus = Convert.ToInt32(_dt.Rows[0]["OnlineStatus"]);
                            _objData.FriendsRights = Convert.ToInt32(_dt.Rows[0]["FriendsRights"]);
                            _objData.PairsRights = Convert.ToInt32(_dt.Rows[0]["PairsRights"]);
                            // FriendsCount and PairsCount are read from the singular columns
                            // "FriendCount" and "PairCount".
                            _objData.FriendsCount = Convert.ToInt32(_dt.Rows[0]["FriendCount"]);
                            _objData.PairsCount = Convert.ToInt32(_dt.Rows[0]["PairCount"]);
                            _objData.StasticsRights = Convert.ToInt32(_dt.Rows[0]["StasticsRights"]);
                            _objData.MusicSettings = Convert.ToInt32(_dt.Rows[0]["MusicSettings"]);
                            _objData.MicrophoneSettings = Convert.ToInt32(_dt.Rows[0]["MicrophoneSettings"]);
                            _objData.Message = "Pancard Verification Successfully";
                            // An empty array, not null, so the JSON shows [] for Statistics.
                            _objData.Statistics = new Statistics[0];

                            // This query reuses _objDB, whose connection settings were assigned
                            // before the uspUser call.
                            DataTable _objEducation = _objDB.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + UserId + "");
                            // The array is sized from the row count, so a user with no education
                            // rows gets an empty array. The loop then fills index i from row i.
                            _objData.Education = new Education[_objEducation.Rows.Count];
                            if (_objEducation != null && _objEducation.Rows.Count > 0)
                            {
                                for (int i = 0; i < _objEducation.Rows.Count; i++)
                                {
                                    Education _objeducation = new Education();

                                    _objeducation.DataId = Convert.ToInt32(_objEducation.Rows[i]["EducationId"]);
                                    _objeducation.EducationId = Convert.ToInt32(_objEducation.Rows[i]["EducationId"]);
                                    _objeducation.CollegeName = Convert.ToString(_objEducation.Rows[i]["CollegeName"]);
                                    _objeducation.Degree = Convert.ToString(_objEducation.Rows[i]["Degree"]);
                                    _objeducation.EndYear = Convert.ToString(_objEducation.Rows[i]["EndYear"]);
                                    _objeducation.StartYear = Convert.ToString(_objEducation.Rows[i]["StartYear"]);
                                    _objData.Education[i] = _objeducation;
                                }
                            }

                            // Experience follows the same pattern: the array has one slot per row
                            // and stays empty when the procedure returns none. IsCurrent is kept
                            // as a string as returned.
                            DataTable _objExperience = _objDB.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + UserId + "");
                            _objData.Experience = new Experience[_objExperience.Rows.Count];
                            if (_objExperience != null && _objExperience.Rows.Count > 0)
                            {
                                for (int i = 0; i < _objExperience.Rows.Count; i++)
                                {
                                    Experience _objexperience = new Experience();

                                    _objexperience.DataId = Convert.ToInt32(_objExperience.Rows[i]["ExperienceId"]);
                                    _objexperience.ExperienceId = Convert.ToInt32(_objExperience.Rows[i]["ExperienceId"]);
                                    _objexperience.CompanyName = Convert.ToString(_objExperience.Rows[i]["CompanyName"]);
                                    _objexperience.Location = Convert.ToString(_objExperience.Rows[i]["Location"]);
                                    _objexperience.Position = Convert.ToString(_objExperience.Rows[i]["Position"]);
                                    _objexperience.StartYear = Convert.ToString(_objExperience.Rows[i]["StartYear"]);
                                    _objexperience.EndYear = Convert.ToString(_objExperience.Rows[i]["EndYear"]);
                                    _objexperience.IsCurrent = Convert.ToString(_objExperience.Rows[i]["IsCurrent"]);

                                    _objData.Experience[i] = _objexperience;
                                }
                            }

                            // These envelope values are set again in the IsData block below, where
                            // DataId becomes 1 instead of the user's id.
                            _objDataConfirmation.DataId = Convert.ToInt32(_dt.Rows[0]["UserId"]);
                            _objDataConfirmation.IsError = false;
                            _objDataConfirmation.ErrorNumber = 0;
                            _objDataConfirmation.Error = string.Empty;
                            _objDataConfirmation.DataConfirm_DataObject = _objData;
                        }
                    }
                }

                // One serializer handles both outcomes. IsData decides whether the envelope
                // carries the user object or the 999 error.
                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                if (IsData)
                {
                    // On success the envelope's DataId is always 1, and the user's id appears only
                    // inside the payload.
                    _objDataConfirmation.DataId = 1;
                    _objDataConfirmation.IsError = false;
                    _objDataConfirmation.ErrorNumber = 0;
                    _objDataConfirmation.Error = string.Empty;
                    _objDataConfirmation.DataConfirm_DataObject = _objData;
                    UserData = serializer.Serialize(_objDataConfirmation);
                }
                else
                {
                    // Three cases end here: an auth mismatch, a failed file write that set
                    // ErrorString, and a user id with no uspUser row. All three give error 999 and
                    // a null payload.
                    _objDataConfirmation.DataId = 0;
                    _objDataConfirmation.IsError = true;
                    _objDataConfirmation.ErrorNumber = 999;
                    _objDataConfirmation.Error = "No Record found.";
                    _objDataConfirmation.DataConfirm_DataObject = null;
                    UserData = serializer.Serialize(_objDataConfirmation);
                }

                // On the non-exception path the payload key keeps its property name
                // "DataConfirm_DataObject". Only the catch block below renames it.
                Context.Response.Write(UserData);
            }
            catch (Exception ee)
            {
                // A fresh envelope is created so that nothing partly filled before the exception
                // leaks into the error response.
                _objDataConfirmation = new DataConfirmation();
                int _ErrorNumber = 0;
                string _Error = string.Empty;

                // Messages shaped "50000|number|text" carry their own code. For example,
                // "50000|7|Bad state" becomes ErrorNumber 7 and Error "Bad state". At least three
                // pipe-separated parts are expected.
                if (ee.Message.StartsWith("50000|"))
                {
                    // Given the StartsWith test, part 0 is always "50000", so the inner branch
                    // runs for every such message.
                    _ErrorNumber = Convert.ToInt32(ee.Message.Split('|')[0]);
                    if (_ErrorNumber == 50000)
                    {
                        _ErrorNumber = Convert.ToInt32(ee.Message.Split('|')[1]);
                        _Error = Convert.ToString(ee.Message.Split('|')[2]);
                    }
                }
                else
                {
                    // Any other exception, including ones from decoding, file checks, conversions
                    // or the database, is reported with number 0 and its raw message.
                    _ErrorNumber = 0;
                    _Error = ee.Message;
                }

                // Any message containing this SQL Server foreign-key text for a DELETE is replaced
                // with a short, readable sentence.
                if (_Error.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    _Error = "Could not delete. Reference Exists.";

                _objDataConfirmation.DataId = 0;
                _objDataConfirmation.IsError = true;
                _objDataConfirmation.ErrorNumber = _ErrorNumber;
                _objDataConfirmation.Error = _Error;
                _objDataConfirmation.DataConfirm_DataObject = null;

                System.Web.Script.Serialization.JavaScriptSerializer serializerobj = new System.Web.Script.Serialization.JavaScriptSerializer();
                UserData = serializerobj.Serialize(_objDataConfirmation);
                // Replace renames every occurrence of the property name in the JSON text, so the
                // null payload appears under the method's own name.
                UserData = UserData.Replace("DataConfirm_DataObject", "PANCardverificationInsert");
                Context.Response.Write(UserData);
            }
        }

        /// <summary>
        /// This method follows the same flow as PANCardverificationInsert, but the file name comes
        /// from the numeric UserId, so no folder check is made. Unlike that method, it reports
        /// ErrorString to the client and renames the payload key on both the normal and exception
        /// paths.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void UserProfilePicUpdate(string AuthKey, Int64 UserId, string ProfilePic)
        {
            // IsData again becomes true only when uspUser returns a row. ErrorString is filled
            // only by ConvertBinaryToFile.
            string UserData = string.Empty;
            bool IsData = false;
            User _objData = new User();
            DataConfirmation _objDataConfirmation = new DataConfirmation();

            try
            {
                // A decrypted key that does not match the fixed string skips all work and leads to
                // the 999 envelope.
                string Auth = GeneralClass.Decrypt(AuthKey);
                DBHelper _objDB = new DBHelper();
                string ErrorString = string.Empty;
                DataTable _dt;

                if (Auth == "Zenritix")
                {
                    // This initial URL is never read. When a picture is sent the variable is
                    // reassigned to a disk path and then to a URL, and otherwise it goes unused.
                    string UserProfilePath = "http://media.example/backend/webservice/UserProfilePics/";
                    string ProfilePicDefaultPath = "http://media.example/backend/webservice/DefaultPics/profilepic.png";
                    bool profilePicIsCreated = false;
                    // A null or empty ProfilePic skips the file write and the UPDATE, leaving only
                    // the reload.
                    if (!string.IsNullOrEmpty(ProfilePic))
                    {

                        _objDB.ConnectionString = System.Configuration.ConfigurationManager.AppSettings["Conn"].ToString();
                        _objDB.ProviderName = System.Configuration.ConfigurationManager.AppSettings["Provider"].ToString();

                        // Invalid base64 throws a FormatException, which is reported from the
                        // catch block with number 0.
                        byte[] UserProfilePicData = Convert.FromBase64String(ProfilePic);

                        // For user 42 the disk path is the request folder plus
                        // "/UserProfilePics/42.png", so every upload by the same user targets the
                        // same file.
                        UserProfilePath = Server.MapPath(".") + "/UserProfilePics/" + UserId.ToString() + ".png";

                        // The path and bytes go to ConvertBinaryToFile. Its bool result selects
                        // the UPDATE, and any message it returns in ErrorString is sent to the
                        // client below.
                        profilePicIsCreated = ConvertBinaryToFile(UserProfilePath, UserProfilePicData, ref ErrorString);
                        // On a failed write, ProfilePic is cleared to an empty string. The reload
                        // then maps that empty value to the default picture URL.
                        if (profilePicIsCreated)
                        {
                            UserProfilePath = "http://media.example/backend/webservice/UserProfilePics/" + UserId.ToString() + ".png";
                            // The stored URL is built from fixed text plus the digits of UserId.
                            _objDB.ExecuteNonQuery("Update tblUser Set ProfilePic = '" + UserProfilePath + "' Where UserId = " + UserId.ToString());
                        }
                        else
                            _objDB.ExecuteNonQuery("Update tblUser Set ProfilePic = '' Where UserId = " + UserId.ToString());
                    }

                    // The reload is skipped when the file write reported an error. The else branch
                    // below then sends that error text.
                    if (string.IsNullOrEmpty(ErrorString))
                    {
                        // The settings are assigned again because the block above runs only when a
                        // picture was supplied.
                        _objDB.ConnectionString = System.Configuration.ConfigurationManager.AppSettings["Conn"].ToString();
                        _objDB.ProviderName = System.Configuration.ConfigurationManager.AppSettings["Provider"].ToString();

                        // The user is reloaded through uspUser with OpType 'S', and only row 0 is
                        // read.
                        _dt = _objDB.FillTable("Exec uspUser @OpType = 'S', @UserId = " + UserId.ToString());
                        if (_dt != null && _dt.Rows.Count > 0)
                        {
                            IsData = true;
                            // A NULL in any Int32, Int64 or Decimal column below throws
                            // InvalidCastException and ends in the catch block. String columns
                            // fall back to an empty string.
                            _objData.DataId = Convert.ToInt32(_dt.Rows[0]["UserId"]);
                            _objData.UserId = Convert.ToInt32(_dt.Rows[0]["UserId"]);
                            _objData.UserName = Convert.ToString(_dt.Rows[0]["UserName"]);
                            _objData.EmailId = Convert.ToString(_dt.Rows[0]["EmailId"]);
                            _objData.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(_dt.Rows[0]["Password"].ToString());
                            _objData.BirthDate = Convert.ToString(_dt.Rows[0]["BirthDate"]);
                            _objData.Gender = Convert.ToString(_dt.Rows[0]["Gender"]);
                            _objData.UserType = Convert.ToString(_dt.Rows[0]["UserType"]);
                            _objData.AcTokenId = Convert.ToString(_dt.Rows[0]["AcTokenId"]);
                            _objData.RegisteredBy = Convert.ToString(_dt.Rows[0]["RegisteredBy"]);
                            _objData.ReferralCode = Convert.ToString(_dt.Rows[0]["ReferralCode"]);
                            _objData.ReferralUserId = Convert.ToInt64(_dt.Rows[0]["ReferralUserId"]);
                            _objData.IsCredited = Convert.ToInt32(_dt.Rows[0]["IsCredited"]);
                            _objData.WalletAmount = Convert.ToDecimal(_dt.Rows[0]["WalletAmount"]);
                            _objData.CreditAmount = Convert.ToDecimal(_dt.Rows[0]["CreditAmount"]);
                            _objData.MobileNo = Convert.ToString(_dt.Rows[0]["MobileNo"]);
                            _objData.OTP = Convert.ToString(_dt.Rows[0]["OTP"]);
                            _objData.IsOTPVerified = Convert.ToInt32(_dt.Rows[0]["IsOTPVerified"]);
                            _objData.IsEmailVerified = Convert.ToInt32(_dt.Rows[0]["IsEmailVerified"]);
                            // An empty column, for example after the clearing UPDATE, is replaced
                            // with the default picture URL.
                            _objData.ProfilePic = string.IsNullOrEmpty(Convert.ToString(_dt.Rows[0]["ProfilePic"])) ? ProfilePicDefaultPath : Convert.ToString(_dt.Rows[0]["ProfilePic"]);
                            _objData.Address = Convert.ToString(_dt.Rows[0]["Address"]);
                            _objData.Country = Convert.ToString(_dt.Rows[0]["Country Name"]);
                            _objData.State = Convert.ToString(_dt.Rows[0]["State Name"]);
                            _objData.City = Convert.ToString(_dt.Rows[0]["City Name"]);
                            _objData.PANNoName = Convert.ToString(_dt.Rows[0]["PANNoName"]);
                            _objData.PANNoStateName = Convert.ToString(_dt.Rows[0]["PANNoState Name"]);
                            _objData.PANNo = Convert.ToString(_dt.Rows[0]["PANNo"]);
                            // An empty PAN card image stays an empty string in this response.
                            _objData.PANCardImage = string.IsNullOrEmpty(Convert.ToString(_dt.Rows[0]["PANCardImage"])) ? "" : Convert.ToString(_dt.Rows[0]["PANCardImage"]);
                            _objData.IsKYCVerified = Convert.ToInt32(_dt.Rows[0]["IsKYCVerified"]);
                            _objData.IsActive = Convert.ToInt32(_dt.Rows[0]["IsActive"]);
                            _objData.CreatedOn = Convert.ToString(_dt.Rows[0]["CreatedOn"]);
                            _objData.EndDate = Convert.ToString(_dt.Rows[0]["EndDate"]);
                            _objData.OnlineStatus = Convert.ToInt32(_dt.Rows[0]["OnlineStatus"]);
                            _objData.FriendsRights = Convert.ToInt32(_dt.Rows[0]["FriendsRights"]);
                            _objData.PairsRights = Convert.ToInt32(_dt.Rows[0]["PairsRights"]);
                            _objData.StasticsRights = Convert.ToInt32(_dt.Rows[0]["StasticsRights"]);
                            _objData.FriendsCount = Convert.ToInt32(_dt.Rows[0]["FriendCount"]);
                            _objData.PairsCount = Convert.ToInt32(_dt.Rows[0]["PairCount"]);
                            _objData.MusicSettings = Convert.ToInt32(_dt.Rows[0]["MusicSettings"]);
                            _objData.MicrophoneSettings = Convert.ToInt32(_dt.Rows[0]["MicrophoneSettings"]);
                            // The Message field tells the client which operation produced this
                            // user object.
                            _objData.Message = "Profile Pic Update Successfully";
                            // Statistics is an empty array, so it serializes as [].
                            _objData.Statistics = new Statistics[0];

                            // Education rows fill an array sized to the row count, and that array
                            // stays empty when the user has none.
                            DataTable _objEducation = _objDB.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + UserId + "");
                            _objData.Education = new Education[_objEducation.Rows.Count];
                            if (_objEducation != null && _objEducation.Rows.Count > 0)
                            {
                                for (int i = 0; i < _objEducation.Rows.Count; i++)
                                {
                                    Education _objeducation = new Education();

                                    _objeducation.DataId = Convert.ToInt32(_objEducation.Rows[i]["EducationId"]);
                                    _objeducation.EducationId = Convert.ToInt32(_objEducation.Rows[i]["EducationId"]);
                                    _objeducation.CollegeName = Convert.ToString(_objEducation.Rows[i]["CollegeName"]);
                                    _objeducation.Degree = Convert.ToString(_objEducation.Rows[i]["Degree"]);
                                    _objeducation.EndYear = Convert.ToString(_objEducation.Rows[i]["EndYear"]);
                                    _objeducation.StartYear = Convert.ToString(_objEducation.Rows[i]["StartYear"]);
                                    _objData.Education[i] = _objeducation;
                                }
                            }

                            // Experience rows are mapped the same way, one array slot per row.
                            DataTable _objExperience = _objDB.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + UserId + "");
                            _objData.Experience = new Experience[_objExperience.Rows.Count];
                            if (_objExperience != null && _objExperience.Rows.Count > 0)
                            {
                                for (int i = 0; i < _objExperience.Rows.Count; i++)
                                {
                                    Experience _objexperience = new Experience();

                                    _objexperience.DataId = Convert.ToInt32(_objExperience.Rows[i]["ExperienceId"]);
                                    _objexperience.ExperienceId = Convert.ToInt32(_objExperience.Rows[i]["ExperienceId"]);
                                    _objexperience.CompanyName = Convert.ToString(_objExperience.Rows[i]["CompanyName"]);
                                    _objexperience.Location = Convert.ToString(_objExperience.Rows[i]["Location"]);
                                    _objexperience.Position = Convert.ToString(_objExperience.Rows[i]["Position"]);
                                    _objexperience.StartYear = Convert.ToString(_objExperience.Rows[i]["StartYear"]);
                                    _objexperience.EndYear = Convert.ToString(_objExperience.Rows[i]["EndYear"]);
                                    _objexperience.IsCurrent = Convert.ToString(_objExperience.Rows[i]["IsCurrent"]);

                                    _objData.Experience[i] = _objexperience;
                                }
                            }

                            // These values are overwritten in the IsData block below, where DataId
                            // becomes 1.
                            _objDataConfirmation.DataId = Convert.ToInt32(_dt.Rows[0]["UserId"]);
                            _objDataConfirmation.IsError = false;
                            _objDataConfirmation.ErrorNumber = 0;
                            _objDataConfirmation.Error = string.Empty;
                            _objDataConfirmation.DataConfirm_DataObject = _objData;
                        }
                    }
                }

                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                if (IsData)
                {
                    // On success DataId is always 1, and the user's details are in the payload.
                    _objDataConfirmation.DataId = 1;
                    _objDataConfirmation.IsError = false;
                    _objDataConfirmation.ErrorNumber = 0;
                    _objDataConfirmation.Error = string.Empty;
                    _objDataConfirmation.DataConfirm_DataObject = _objData;
                    UserData = serializer.Serialize(_objDataConfirmation);
                }
                else
                {
                    _objDataConfirmation.DataId = 0;
                    _objDataConfirmation.IsError = true;
                    _objDataConfirmation.ErrorNumber = 999;
                    // The file-write message takes priority over the generic text while the number
                    // stays 999. For example, a failed write with message "X" yields Error "X" and
                    // ErrorNumber 999.
                    if (!string.IsNullOrEmpty(ErrorString))
                        _objDataConfirmation.Error = ErrorString;
                    else
                        _objDataConfirmation.Error = "No Record found.";
                    _objDataConfirmation.DataConfirm_DataObject = null;
                    UserData = serializer.Serialize(_objDataConfirmation);
                }

                // Both outcomes rename the payload key to "UserProfilePicUpdate" before writing,
                // matching the catch block.
                UserData = UserData.Replace("DataConfirm_DataObject", "UserProfilePicUpdate");
                Context.Response.Write(UserData);
            }
            catch (Exception ee)
            {
                // The exception path rebuilds the envelope from scratch and parses the message the
                // same way as the other methods.
                _objDataConfirmation = new DataConfirmation();
                int _ErrorNumber = 0;
                string _Error = string.Empty;

                // "50000|number|text" messages supply their own number and text. For example,
                // "50000|12|Not allowed" gives 12 and "Not allowed".
                if (ee.Message.StartsWith("50000|"))
                {
                    _ErrorNumber = Convert.ToInt32(ee.Message.Split('|')[0]);
                    if (_ErrorNumber == 50000)
                    {
                        _ErrorNumber = Convert.ToInt32(ee.Message.Split('|')[1]);
                        _Error = Convert.ToString(ee.Message.Split('|')[2]);
                    }
                }
                else
                {
                    // Any other exception gives number 0 and the raw message.
                    _ErrorNumber = 0;
                    _Error = ee.Message;
                }

                // Any message containing this SQL Server foreign-key text for a DELETE is replaced
                // with a short, readable sentence.
                if (_Error.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    _Error = "Could not delete. Reference Exists.";

                _objDataConfirmation.DataId = 0;
                _objDataConfirmation.IsError = true;
                _objDataConfirmation.ErrorNumber = _ErrorNumber;
                _objDataConfirmation.Error = _Error;
                _objDataConfirmation.DataConfirm_DataObject = null;

                System.Web.Script.Serialization.JavaScriptSerializer serializerobj = new System.Web.Script.Serialization.JavaScriptSerializer();
                UserData = serializerobj.Serialize(_objDataConfirmation);
                // The null payload is renamed the same way as on the normal path.
                UserData = UserData.Replace("DataConfirm_DataObject", "UserProfilePicUpdate");
                Context.Response.Write(UserData);
            }
        }

        /// <summary>
        /// For each friend row the method runs two more procedure calls, so n friends cost 1 + 2n
        /// FillTable calls; for example, three friends mean seven calls. The result is a list of
        /// Friend objects, each carrying its own education and experience lists.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void GetUserFriend(string AuthKey, Int64 UserId)
        {
            string UserData = string.Empty;
            List<Friend> _objData = new List<Friend>();
            // The envelope starts as the 999 "No Record found." error. An auth mismatch or an
            // empty friend list is therefore serialized without any else branch.
            DataConfirmation _objDataConfirmation = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };

            try
            {
                string Auth = GeneralClass.Decrypt(AuthKey);
                DBHelper _objDB = new DBHelper();

                if (Auth == "Zenritix")
                {
                    // The settings are assigned once and reused by every nested query in the loop.
                    _objDB.ConnectionString = System.Configuration.ConfigurationManager.AppSettings["Conn"].ToString();
                    _objDB.ProviderName = System.Configuration.ConfigurationManager.AppSettings["Provider"].ToString();

                    // The default PAN image URL is used only in this method. The other methods
                    // leave an empty PAN image as an empty string.
                    string PancardImagePath = "http://media.example/backend/webservice/DefaultPics/pancard.png";
                    string ProfilePicDefaultPath = "http://media.example/backend/webservice/DefaultPics/profilepic.png";

                    // uspUserFriend with OpType 'S' returns one row per friend. Each row has the
                    // same user columns as uspUser plus RequestStatus.
                    DataTable _dt = _objDB.FillTable("Exec [uspUserFriend] @OpType = 'S', @UserId=" + UserId + "");
                    if (_dt != null && _dt.Rows.Count > 0)
                    {
                        for (int j = 0; j < _dt.Rows.Count; j++)
                        {
                            // New lists are created for each friend, so one friend's education or
                            // experience never appears under another friend.
                            List<Education> _objEducationMain = new List<Education>();
                            List<Experience> _objExperienceMain = new List<Experience>();

                            // The nested query uses the friend's UserId from the current row,
                            // converted to Int32, not the requesting user's id.
                            DataTable _objEducation = _objDB.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToInt32(_dt.Rows[j]["UserId"]) + "");
                            if (_objEducation != null && _objEducation.Rows.Count > 0)
                            {
                                for (int i = 0; i < _objEducation.Rows.Count; i++)
                                {
                                    // Each education row maps to the same fields as in the
                                    // single-user methods, with DataId and EducationId both taken
                                    // from EducationId.
                                    _objEducationMain.Add(new Education()
                                    {

                                        DataId = Convert.ToInt32(_objEducation.Rows[i]["EducationId"]),
                                        EducationId = Convert.ToInt32(_objEducation.Rows[i]["EducationId"]),
                                        CollegeName = Convert.ToString(_objEducation.Rows[i]["CollegeName"]),
                                        Degree = Convert.ToString(_objEducation.Rows[i]["Degree"]),
                                        EndYear = Convert.ToString(_objEducation.Rows[i]["EndYear"]),
                                        StartYear = Convert.ToString(_objEducation.Rows[i]["StartYear"])
                                    });
                                }
                            }

                            // Experience for the same friend is fetched next and mapped the same
                            // way, including IsCurrent as a string.
                            DataTable _objExperience = _objDB.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToInt32(_dt.Rows[j]["UserId"]) + "");
                            if (_objExperience != null && _objExperience.Rows.Count > 0)
                            {
                                for (int i = 0; i < _objExperience.Rows.Count; i++)
                                {
                                    _objExperienceMain.Add(new Experience()
                                    {

                                        DataId = Convert.ToInt32(_objExperience.Rows[i]["ExperienceId"]),
                                        ExperienceId = Convert.ToInt32(_objExperience.Rows[i]["ExperienceId"]),
                                        CompanyName = Convert.ToString(_objExperience.Rows[i]["CompanyName"]),
                                        Location = Convert.ToString(_objExperience.Rows[i]["Location"]),
                                        Position = Convert.ToString(_objExperience.Rows[i]["Position"]),
                                        StartYear = Convert.ToString(_objExperience.Rows[i]["StartYear"]),
                                        EndYear = Convert.ToString(_objExperience.Rows[i]["EndYear"]),
                                        IsCurrent = Convert.ToString(_objExperience.Rows[i]["IsCurrent"])
                                    });
                                }
                            }

                            // A NULL in any numeric column of a friend row throws and aborts the
                            // whole list through the catch block. Statistics is null here, so the
                            // JSON shows null rather than [].
                            _objData.Add(new Friend()
                            {
                                RequestStatus = Convert.ToInt32(_dt.Rows[j]["RequestStatus"]),
                                UserId = Convert.ToInt32(_dt.Rows[j]["UserId"]),
                                UserName = Convert.ToString(_dt.Rows[j]["UserName"]),
                                EmailId = Convert.ToString(_dt.Rows[j]["EmailId"]),
                                Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(_dt.Rows[j]["Password"].ToString()),
                                BirthDate = Convert.ToString(_dt.Rows[j]["BirthDate"]),
                                Gender = Convert.ToString(_dt.Rows[j]["Gender"]),
                                UserType = Convert.ToString(_dt.Rows[j]["UserType"]),
                                AcTokenId = Convert.ToString(_dt.Rows[j]["AcTokenId"]),
                                RegisteredBy = Convert.ToString(_dt.Rows[j]["RegisteredBy"]),
                                ReferralCode = Convert.ToString(_dt.Rows[j]["ReferralCode"]),
                                ReferralUserId = Convert.ToInt64(_dt.Rows[j]["ReferralUserId"]),
                                IsCredited = Convert.ToInt32(_dt.Rows[j]["IsCredited"]),
                                WalletAmount = Convert.ToDecimal(_dt.Rows[j]["WalletAmount"]),
                                CreditAmount = Convert.ToDecimal(_dt.Rows[j]["CreditAmount"]),
                                MobileNo = Convert.ToString(_dt.Rows[j]["MobileNo"]),
                                OTP = Convert.ToString(_dt.Rows[j]["OTP"]),
                                IsOTPVerified = Convert.ToInt32(_dt.Rows[j]["IsOTPVerified"]),
                                IsEmailVerified = Convert.ToInt32(_dt.Rows[j]["IsEmailVerified"]),
                                ProfilePic = string.IsNullOrEmpty(Convert.ToString(_dt.Rows[j]["ProfilePic"])) ? ProfilePicDefaultPath : Convert.ToString(_dt.Rows[j]["ProfilePic"]),
                                Address = Convert.ToString(_dt.Rows[j]["Address"]),
                                Country = Convert.ToString(_dt.Rows[j]["Country Name"]),
                                State = Convert.ToString(_dt.Rows[j]["State Name"]),
                                City = Convert.ToString(_dt.Rows[j]["City Name"]),
                                PANNoName = Convert.ToString(_dt.Rows[j]["PANNoName"]),
                                PANNoStateName = Convert.ToString(_dt.Rows[j]["PANNoState Name"]),
                                PANNo = Convert.ToString(_dt.Rows[j]["PANNo"]),
                                PANCardImage = string.IsNullOrEmpty(Convert.ToString(_dt.Rows[j]["PANCardImage"])) ? PancardImagePath : Convert.ToString(_dt.Rows[j]["PANCardImage"]),
                                IsKYCVerified = Convert.ToInt32(_dt.Rows[j]["IsKYCVerified"]),
                                IsActive = Convert.ToInt32(_dt.Rows[j]["IsActive"]),
                                CreatedOn = Convert.ToString(_dt.Rows[j]["CreatedOn"]),
                                EndDate = Convert.ToString(_dt.Rows[j]["EndDate"]),
                                OnlineStatus = Convert.ToInt32(_dt.Rows[j]["OnlineStatus"]),
                                FriendsRights = Convert.ToInt32(_dt.Rows[j]["FriendsRights"]),
                                PairsRights = Convert.ToInt32(_dt.Rows[j]["PairsRights"]),
                                StasticsRights = Convert.ToInt32(_dt.Rows[j]["StasticsRights"]),
                                FriendsCount = Convert.ToInt32(_dt.Rows[j]["FriendCount"]),
                                PairsCount = Convert.ToInt32(_dt.Rows[j]["PairCount"]),
                                MusicSettings = Convert.ToInt32(_dt.Rows[j]["MusicSettings"]),
                                MicrophoneSettings = Convert.ToInt32(_dt.Rows[j]["MicrophoneSettings"]),
                                Message = "User Friend",
                                Statistics = null,
                                Education = _objEducationMain,
                                Experience = _objExperienceMain
                            });
                        }
                        // DataId is the first friend's UserId, not the id of the user who asked.
                        _objDataConfirmation.DataId = Convert.ToInt32(_dt.Rows[0]["UserId"]);
                        _objDataConfirmation.IsError = false;
                        _objDataConfirmation.ErrorNumber = 0;
                        _objDataConfirmation.Error = string.Empty;
                        // The payload is the full list in the order the procedure returned the
                        // rows.
                        _objDataConfirmation.DataConfirm_DataObject = _objData;
                    }
                }

                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                // The payload key is not renamed in this method, so clients read the list under
                // "DataConfirm_DataObject".
                UserData = serializer.Serialize(_objDataConfirmation);

                Context.Response.Write(UserData);
            }
            catch (Exception ee)
            {
                // On exception a fresh envelope replaces the preset one, so any friends gathered
                // so far are discarded.
                _objDataConfirmation = new DataConfirmation();
                int _ErrorNumber = 0;
                string _Error = string.Empty;

                // As in the other methods, "50000|number|text" messages supply the number and
                // text. For example, "50000|3|Blocked" gives 3 and "Blocked".
                if (ee.Message.StartsWith("50000|"))
                {
                    _ErrorNumber = Convert.ToInt32(ee.Message.Split('|')[0]);
                    if (_ErrorNumber == 50000)
                    {
                        _ErrorNumber = Convert.ToInt32(ee.Message.Split('|')[1]);
                        _Error = Convert.ToString(ee.Message.Split('|')[2]);
                    }
                }
                else
                {
                    // Other exceptions give number 0 and the raw message.
                    _ErrorNumber = 0;
                    _Error = ee.Message;
                }

                // Any message containing this SQL Server foreign-key text for a DELETE is replaced
                // with a short, readable sentence.
                if (_Error.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    _Error = "Could not delete. Reference Exists.";

                _objDataConfirmation.DataId = 0;
                _objDataConfirmation.IsError = true;
                _objDataConfirmation.ErrorNumber = _ErrorNumber;
                _objDataConfirmation.Error = _Error;
                _objDataConfirmation.DataConfirm_DataObject = null;

                System.Web.Script.Serialization.JavaScriptSerializer serializerobj = new System.Web.Script.Serialization.JavaScriptSerializer();
                UserData = serializerobj.Serialize(_objDataConfirmation);
                // The key is again left as "DataConfirm_DataObject", the same as on the normal
                // path.
                Context.Response.Write(UserData);
            }
        }

        /// <summary>
        /// Returns true only when the fully resolved path lies under the resolved folder.
        /// PANCardverificationInsert uses it to reject PAN numbers that lead out of the image
        /// folder.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            // Trimming and then appending exactly one separator makes "x/UserPANCardImages/" and
            // "x/UserPANCardImages" compare the same way. It also stops a sibling such as
            // "UserPANCardImagesOld" from matching as a prefix.
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves "." and ".." segments before the prefix test. The ordinal
            // ignore-case comparison treats paths that differ only in letter case as the same,
            // which matches how Windows resolves file names.
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}
