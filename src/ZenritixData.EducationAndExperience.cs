/*
 * Three JSON web methods let a client add an education entry, delete an education entry or delete
 * an experience entry for a user, and each one replies with the user's refreshed profile. Each
 * method decrypts the supplied key and compares it with a fixed value. Only on a match does it
 * point a DBHelper at the "Conn" and "Provider" app settings and run the write through a stored
 * procedure. The rows that procedure returns are mapped into a User, and two more select calls
 * rebuild its Education and Experience arrays. The result is wrapped in a DataConfirmation,
 * serialized with JavaScriptSerializer and written straight to Context.Response, since the methods
 * return void. Any exception is caught and sent back in the same envelope shape with IsError true.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Configuration;
using Zenritix.BusinessAccess;
using Zenritix.Shared;

namespace WebService
{
    public partial class ZenritixData : System.Web.Services.WebService
    {
        /// <summary>
        /// Inserts an education row by calling uspUserEducation with OpType 'I'. Null strings
        /// become empty and single quotes are doubled before the values are placed inside quoted
        /// literals, so a college name of O'Brien is sent as 'O''Brien'. UserId is a long, so it is
        /// appended as bare digits. The reply carries the user's full profile with both lists
        /// reloaded after the insert, so the client sees the new entry without making a second
        /// call.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void AddEducation(string AuthKey, long UserId, string CollegeName, string Degree, string StartYear, string EndYear)
        {
            // Holds the JSON text; both the success path and the catch block fill it before
            // writing it to the response.
            string serializedResult = string.Empty;
            // Fallback image address, used below when the ProfilePic column comes back null,
            // DBNull or empty.
            string DefaultProfilePic = "http://media.example/backend/webservice/DefaultPics/profilepic.png";
            User objUser = new User();
            // The envelope starts as a failure (999, "No Record found.") and becomes a success
            // only inside the row loop. So a key mismatch and an empty or null result set both
            // produce this same reply.
            DataConfirmation objDataConfirmation = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                // The decrypted key is compared by exact, case-sensitive string equality. Any
                // other result skips all database work and falls through to serialize the default
                // 999 envelope.
                string strAuthKey = GeneralClass.Decrypt(AuthKey);
                // The helper is created before the key check but is only given a connection string
                // and provider inside the matching branch.
                WebService.DBAccess.DBHelper objDBHelper = new WebService.DBAccess.DBHelper();
                if (strAuthKey == "Zenritix")
                {
                    // AppSettings returns null for a missing key, so calling ToString on it
                    // throws. The catch block then reports that as error number 0 with the
                    // exception's message.
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // OpType 'I' performs the insert, and the row or rows it returns are read as
                    // the user's profile. The column names used below must match what the
                    // procedure returns exactly.
                    DataTable dtResultUser = objDBHelper.FillTable("Exec [uspUserEducation] @OpType = 'I',  @UserId=" + UserId + ", @CollegeName='" + (CollegeName ?? string.Empty).Replace("'", "''") + "', @Degree='" + (Degree ?? string.Empty).Replace("'", "''") + "', @StartYear='" + (StartYear ?? string.Empty).Replace("'", "''") + "', @EndYear='" + (EndYear ?? string.Empty).Replace("'", "''") + "'");
                    // A null or empty result leaves the default "No Record found." envelope in
                    // place.
                    if (dtResultUser != null && dtResultUser.Rows.Count > 0)
                    {
                        // Every row writes into the same objUser and the same envelope, so when
                        // several rows come back, the last row's values are the ones sent. The
                        // lists are also reloaded once per row.
                        for (int x = 0; x < dtResultUser.Rows.Count; x++)
                        {
                            // DataId and UserId both come from the UserId column. Convert.ToInt32
                            // throws on DBNull, which sends the request to the catch block.
                            objUser.DataId = Convert.ToInt32(dtResultUser.Rows[x]["UserId"]);
                            objUser.UserId = Convert.ToInt32(dtResultUser.Rows[x]["UserId"]);
                            // Convert.ToString turns DBNull into an empty string, so the text
                            // fields below never throw on missing values.
                            objUser.UserName = Convert.ToString(dtResultUser.Rows[x]["UserName"]);
                            objUser.EmailId = Convert.ToString(dtResultUser.Rows[x]["EmailId"]);
                            // The stored value is passed through GlobalFunctions.Decrypt. It uses
                            // ToString rather than Convert.ToString, so the result depends on how
                            // Decrypt handles the raw text.
                            objUser.Password = GlobalFunctions.Decrypt(dtResultUser.Rows[x]["Password"].ToString());
                            objUser.BirthDate = Convert.ToString(dtResultUser.Rows[x]["BirthDate"]);
                            objUser.Gender = Convert.ToString(dtResultUser.Rows[x]["Gender"]);
                            objUser.UserType = Convert.ToString(dtResultUser.Rows[x]["UserType"]);
                            objUser.AcTokenId = Convert.ToString(dtResultUser.Rows[x]["AcTokenId"]);
                            objUser.RegisteredBy = Convert.ToString(dtResultUser.Rows[x]["RegisteredBy"]);
                            objUser.ReferralCode = Convert.ToString(dtResultUser.Rows[x]["ReferralCode"]);
                            // Read as Int64, unlike the Int32 identifiers above. A DBNull here
                            // throws and ends in the catch block.
                            objUser.ReferralUserId = Convert.ToInt64(dtResultUser.Rows[x]["ReferralUserId"]);
                            objUser.IsCredited = Convert.ToInt32(dtResultUser.Rows[x]["IsCredited"]);
                            // WalletAmount and CreditAmount are converted to decimal, and DBNull
                            // throws just as it does for the integer fields.
                            objUser.WalletAmount = Convert.ToDecimal(dtResultUser.Rows[x]["WalletAmount"]);
                            objUser.CreditAmount = Convert.ToDecimal(dtResultUser.Rows[x]["CreditAmount"]);
                            objUser.MobileNo = Convert.ToString(dtResultUser.Rows[x]["MobileNo"]);
                            objUser.OTP = Convert.ToString(dtResultUser.Rows[x]["OTP"]);
                            objUser.IsOTPVerified = Convert.ToInt32(dtResultUser.Rows[x]["IsOTPVerified"]);
                            objUser.IsEmailVerified = Convert.ToInt32(dtResultUser.Rows[x]["IsEmailVerified"]);
                             // Both null and DBNull become empty through Convert.ToString, so
                             // either one selects DefaultProfilePic. Any other value is passed
                             // through unchanged.
                             objUser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(dtResultUser.Rows[x]["ProfilePic"])) ? DefaultProfilePic : Convert.ToString(dtResultUser.Rows[x]["ProfilePic"]);
                            objUser.Address = Convert.ToString(dtResultUser.Rows[x]["Address"]);
                            // Country, State and City are read from columns whose names contain a
                            // space ("Country Name" and so on). DataRow indexing throws if a
                            // column name does not match.
                            objUser.Country = Convert.ToString(dtResultUser.Rows[x]["Country Name"]);
                            objUser.State = Convert.ToString(dtResultUser.Rows[x]["State Name"]); ;
                            objUser.City = Convert.ToString(dtResultUser.Rows[x]["City Name"]); ;
                            objUser.PANNoName = Convert.ToString(dtResultUser.Rows[x]["PANNoName"]);
                            // The column name is "PANNoState Name", with a space, which differs in
                            // form from the PANNoName column above it.
                            objUser.PANNoStateName = Convert.ToString(dtResultUser.Rows[x]["PANNoState Name"]);
                            objUser.PANNo = Convert.ToString(dtResultUser.Rows[x]["PANNo"]); ;
                             // An empty, null or DBNull image value is normalized to an empty
                             // string rather than a fallback address.
                             objUser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(dtResultUser.Rows[x]["PANCardImage"])) ? "" : Convert.ToString(dtResultUser.Rows[x]["PANCardImage"]); ;
                            objUser.IsKYCVerified = Convert.ToInt32(dtResultUser.Rows[x]["IsKYCVerified"]);
                            objUser.IsActive = Convert.ToInt32(dtResultUser.Rows[x]["IsActive"]);
                            objUser.CreatedOn = Convert.ToString(dtResultUser.Rows[x]["CreatedOn"]);
                            objUser.EndDate = Convert.ToString(dtResultUser.Rows[x]["EndDate"]);
                            objUser.OnlineStatus = Convert.ToInt32(dtResultUser.Rows[x]["OnlineStatus"]);
                            objUser.FriendsRights = Convert.ToInt32(dtResultUser.Rows[x]["FriendsRights"]);
                            objUser.PairsRights = Convert.ToInt32(dtResultUser.Rows[x]["PairsRights"]);
                            // The properties are plural (FriendsCount, PairsCount) but the columns
                            // are singular: "FriendCount" and "PairCount".
                            objUser.FriendsCount = Convert.ToInt32(dtResultUser.Rows[x]["FriendCount"]);
                            objUser.PairsCount = Convert.ToInt32(dtResultUser.Rows[x]["PairCount"]);
                            objUser.StasticsRights = Convert.ToInt32(dtResultUser.Rows[x]["StasticsRights"]);
                            objUser.MusicSettings = Convert.ToInt32(dtResultUser.Rows[x]["MusicSettings"]);
                            objUser.MicrophoneSettings = Convert.ToInt32(dtResultUser.Rows[x]["MicrophoneSettings"]);
                            // This text marks which operation produced the profile. Each method
                            // sets its own wording here.
                            objUser.Message = "User Education Added Successfully";

                            // An empty array rather than null, so the serializer writes [] for
                            // Statistics.
                            objUser.Statistics = new Statistics[0];

                            // Education
                            DataTable dtEducation = objDBHelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(dtResultUser.Rows[x]["UserId"]) + "");
                            // The array length equals the row count, so every slot is filled by
                            // the loop below, and zero rows give an empty array. Entries keep the
                            // order the procedure returns them in.
                            objUser.Education = new Education[dtEducation.Rows.Count];
                            if (dtEducation != null && dtEducation.Rows.Count > 0)
                            {
                                for (int y = 0; y < dtEducation.Rows.Count; y++)
                                {
                                    Education objEducation = new Education();
                                    // DataId and EducationId both come from the EducationId
                                    // column. The client can use either one as the key for a later
                                    // delete.
                                    objEducation.DataId = Convert.ToInt32(dtEducation.Rows[y]["EducationId"]);
                                    objEducation.EducationId = Convert.ToInt32(dtEducation.Rows[y]["EducationId"]);
                                    objEducation.CollegeName = Convert.ToString(dtEducation.Rows[y]["CollegeName"]);
                                    objEducation.Degree = Convert.ToString(dtEducation.Rows[y]["Degree"]);
                                    objEducation.EndYear = Convert.ToString(dtEducation.Rows[y]["EndYear"]);
                                    objEducation.StartYear = Convert.ToString(dtEducation.Rows[y]["StartYear"]);

                                    // Row y goes into slot y, so with three rows, slots 0, 1 and 2
                                    // are filled in order.
                                    objUser.Education[y] = objEducation;
                                }
                            }

                            // Experience is reloaded the same way through uspUserExperience with
                            // Optype 'S', again keyed by the UserId from the result row.
                            DataTable dtExperience = objDBHelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(dtResultUser.Rows[x]["UserId"]) + "");
                            // Sized from the row count, so zero experience rows give an empty
                            // array rather than null.
                            objUser.Experience = new Experience[dtExperience.Rows.Count];
                            if (dtExperience != null && dtExperience.Rows.Count > 0)
                            {
                                for (int y = 0; y < dtExperience.Rows.Count; y++)
                                {
                                    Experience objExperience = new Experience();
                                    // DataId and ExperienceId both come from ExperienceId.
                                    // DeleteExperience takes this value as UserExperienceId.
                                    objExperience.DataId = Convert.ToInt32(dtExperience.Rows[y]["ExperienceId"]);
                                    objExperience.ExperienceId = Convert.ToInt32(dtExperience.Rows[y]["ExperienceId"]);
                                    objExperience.CompanyName = Convert.ToString(dtExperience.Rows[y]["CompanyName"]);
                                    objExperience.Location = Convert.ToString(dtExperience.Rows[y]["Location"]);
                                    objExperience.Position = Convert.ToString(dtExperience.Rows[y]["Position"]);
                                    objExperience.StartYear = Convert.ToString(dtExperience.Rows[y]["StartYear"]);
                                    objExperience.EndYear = Convert.ToString(dtExperience.Rows[y]["EndYear"]);
                                    // IsCurrent stays a string. Convert.ToString of a boolean
                                    // column yields "True" or "False", and DBNull yields "".
                                    objExperience.IsCurrent = Convert.ToString(dtExperience.Rows[y]["IsCurrent"]);

                                    objUser.Experience[y] = objExperience;
                                }
                            }

                            // The envelope DataId is read from row 0 while the user fields come
                            // from row x. With a single row, both refer to the same record.
                            objDataConfirmation.DataId = Convert.ToInt32(dtResultUser.Rows[0]["UserId"]);
                            // Switching the envelope to success (IsError false, 0, empty text)
                            // happens only here, after every conversion above has passed. A throw
                            // partway through the mapping therefore never produces a half-filled
                            // success reply.
                            objDataConfirmation.IsError = false;
                            objDataConfirmation.ErrorNumber = 0;
                            objDataConfirmation.Error = string.Empty;
                            // The whole User, including both rebuilt lists, becomes the payload.
                            objDataConfirmation.DataConfirm_DataObject = objUser;
                        }
                    }
                }

                // Reached on success, on a key mismatch and on an empty result alike. All three
                // paths write one JSON DataConfirmation to the response body.
                System.Web.Script.Serialization.JavaScriptSerializer serializer1 = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializedResult = serializer1.Serialize(objDataConfirmation);
                Context.Response.Write(serializedResult);
            }
            catch (Exception ex)
            {
                // A fresh envelope is built, so nothing set during a partly completed mapping
                // appears in the error reply.
                objDataConfirmation = new DataConfirmation();
                int ErrorNumber = 0;
                string ErrorString = string.Empty;
                // Messages shaped "50000|text" carry a numeric code and readable text. For
                // example, "50000|Degree already added" yields ErrorNumber 50000 and Error "Degree
                // already added".
                if (ex.Message.StartsWith("50000|"))
                {
                    // Split on '|' keeps only the piece before the second pipe as text, so
                    // "50000|a|b" reports just "a".
                    ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrorNumber == 50000)
                    {
                        ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        ErrorString = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    // Every other exception is reported with number 0 and its raw message,
                    // including conversion failures from DBNull columns.
                    ErrorNumber = 0;
                    ErrorString = ex.Message;
                }

                // A foreign-key conflict on DELETE is replaced with a short readable message. The
                // check looks at the text, so it applies whatever number was parsed.
                if (ErrorString.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorString = "Could not delete. Reference Exists.";

                // In the error envelope, DataId is 0 and there is no payload. Clients should check
                // IsError before reading DataConfirm_DataObject.
                objDataConfirmation.DataId = 0;
                objDataConfirmation.IsError = true;
                objDataConfirmation.ErrorNumber = ErrorNumber;
                objDataConfirmation.Error = ErrorString;
                objDataConfirmation.DataConfirm_DataObject = null;
                // The error reply is written the same way as the success reply, so the client
                // always gets one DataConfirmation JSON object.
                System.Web.Script.Serialization.JavaScriptSerializer serializer1 = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializedResult = serializer1.Serialize(objDataConfirmation);
                Context.Response.Write(serializedResult);
            }
        }

        /// <summary>
        /// Deletes one education row by calling uspUserEducation with OpType 'D', passing UserId
        /// and UserEducationId as bare numbers. It then returns the user's profile with the lists
        /// reloaded, so the deleted entry no longer appears in Education.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void DeleteEducation(string AuthKey, long UserId, long UserEducationId)
        {
            // Same starting state as AddEducation: an empty result text and a failure envelope
            // that stays in place unless rows come back.
            string serializedResult = string.Empty;
            string DefaultProfilePic = "http://media.example/backend/webservice/DefaultPics/profilepic.png";
            User objUser = new User();
            // The default 999 envelope is what the client sees when the key does not match or the
            // delete returns no rows.
            DataConfirmation objDataConfirmation = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                // The key check matches AddEducation: the decrypted value must equal the fixed
                // string exactly before any database call.
                string strAuthKey = GeneralClass.Decrypt(AuthKey);
                WebService.DBAccess.DBHelper objDBHelper = new WebService.DBAccess.DBHelper();
                if (strAuthKey == "Zenritix")
                {
                    // A missing "Conn" or "Provider" setting makes ToString throw, and the catch
                    // block reports it with number 0.
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // Both identifiers are longs, so no quoting is involved. The procedure is
                    // expected to return the owner's profile row after deleting.
                    DataTable dtResultUser = objDBHelper.FillTable("Exec [uspUserEducation] @OpType = 'D',  @UserId=" + UserId + ", @UserEducationId=" + UserEducationId + "");
                    if (dtResultUser != null && dtResultUser.Rows.Count > 0)
                    {
                        // As in AddEducation, each row overwrites the same objUser, and the last
                        // row's values are the ones sent.
                        for (int x = 0; x < dtResultUser.Rows.Count; x++)
                        {
                            objUser.DataId = Convert.ToInt32(dtResultUser.Rows[x]["UserId"]);
                            objUser.UserId = Convert.ToInt32(dtResultUser.Rows[x]["UserId"]);
                            objUser.UserName = Convert.ToString(dtResultUser.Rows[x]["UserName"]);
                            objUser.EmailId = Convert.ToString(dtResultUser.Rows[x]["EmailId"]);
                            objUser.Password = GlobalFunctions.Decrypt(dtResultUser.Rows[x]["Password"].ToString());
                            objUser.BirthDate = Convert.ToString(dtResultUser.Rows[x]["BirthDate"]);
                            objUser.Gender = Convert.ToString(dtResultUser.Rows[x]["Gender"]);
                            objUser.UserType = Convert.ToString(dtResultUser.Rows[x]["UserType"]);
                            objUser.AcTokenId = Convert.ToString(dtResultUser.Rows[x]["AcTokenId"]);
                            objUser.RegisteredBy = Convert.ToString(dtResultUser.Rows[x]["RegisteredBy"]);
                            objUser.ReferralCode = Convert.ToString(dtResultUser.Rows[x]["ReferralCode"]);
                            objUser.ReferralUserId = Convert.ToInt64(dtResultUser.Rows[x]["ReferralUserId"]);
                            objUser.IsCredited = Convert.ToInt32(dtResultUser.Rows[x]["IsCredited"]);
                            objUser.WalletAmount = Convert.ToDecimal(dtResultUser.Rows[x]["WalletAmount"]);
                            objUser.CreditAmount = Convert.ToDecimal(dtResultUser.Rows[x]["CreditAmount"]);
                            objUser.MobileNo = Convert.ToString(dtResultUser.Rows[x]["MobileNo"]);
                            objUser.OTP = Convert.ToString(dtResultUser.Rows[x]["OTP"]);
                            objUser.IsOTPVerified = Convert.ToInt32(dtResultUser.Rows[x]["IsOTPVerified"]);
                            objUser.IsEmailVerified = Convert.ToInt32(dtResultUser.Rows[x]["IsEmailVerified"]);
                              // DBNull, null and empty all fall back to DefaultProfilePic.
                              objUser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(dtResultUser.Rows[x]["ProfilePic"])) ? DefaultProfilePic : Convert.ToString(dtResultUser.Rows[x]["ProfilePic"]);
                            objUser.Address = Convert.ToString(dtResultUser.Rows[x]["Address"]);
                            objUser.Country = Convert.ToString(dtResultUser.Rows[x]["Country Name"]);
                            objUser.State = Convert.ToString(dtResultUser.Rows[x]["State Name"]); ;
                            objUser.City = Convert.ToString(dtResultUser.Rows[x]["City Name"]); ;
                            objUser.PANNoName = Convert.ToString(dtResultUser.Rows[x]["PANNoName"]);
                            objUser.PANNoStateName = Convert.ToString(dtResultUser.Rows[x]["PANNoState Name"]);
                            objUser.PANNo = Convert.ToString(dtResultUser.Rows[x]["PANNo"]); ;
                            objUser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(dtResultUser.Rows[x]["PANCardImage"])) ? "" : Convert.ToString(dtResultUser.Rows[x]["PANCardImage"]); ;
                            objUser.IsKYCVerified = Convert.ToInt32(dtResultUser.Rows[x]["IsKYCVerified"]);
                            objUser.IsActive = Convert.ToInt32(dtResultUser.Rows[x]["IsActive"]);
                            objUser.CreatedOn = Convert.ToString(dtResultUser.Rows[x]["CreatedOn"]);
                            objUser.EndDate = Convert.ToString(dtResultUser.Rows[x]["EndDate"]);
                            objUser.OnlineStatus = Convert.ToInt32(dtResultUser.Rows[x]["OnlineStatus"]);
                            objUser.FriendsRights = Convert.ToInt32(dtResultUser.Rows[x]["FriendsRights"]);
                            objUser.PairsRights = Convert.ToInt32(dtResultUser.Rows[x]["PairsRights"]);
                            // The singular column names "FriendCount" and "PairCount" are read
                            // into the plural properties.
                            objUser.FriendsCount = Convert.ToInt32(dtResultUser.Rows[x]["FriendCount"]);
                            objUser.PairsCount = Convert.ToInt32(dtResultUser.Rows[x]["PairCount"]);
                            objUser.StasticsRights = Convert.ToInt32(dtResultUser.Rows[x]["StasticsRights"]);
                            objUser.MusicSettings = Convert.ToInt32(dtResultUser.Rows[x]["MusicSettings"]);
                            objUser.MicrophoneSettings = Convert.ToInt32(dtResultUser.Rows[x]["MicrophoneSettings"]);
                            // The message marks the delete path. It is the only user field that
                            // differs from AddEducation's mapping.
                            objUser.Message = "User Education Deleted Successfully";

                            objUser.Statistics = new Statistics[0];

                            // Education
                            DataTable dtEducation = objDBHelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(dtResultUser.Rows[x]["UserId"]) + "");
                            // A user whose last education row was deleted gets an empty array
                            // here, not null.
                            objUser.Education = new Education[dtEducation.Rows.Count];
                            if (dtEducation != null && dtEducation.Rows.Count > 0)
                            {
                                for (int y = 0; y < dtEducation.Rows.Count; y++)
                                {
                                    Education objEducation = new Education();
                                    objEducation.DataId = Convert.ToInt32(dtEducation.Rows[y]["EducationId"]);
                                    objEducation.EducationId = Convert.ToInt32(dtEducation.Rows[y]["EducationId"]);
                                    objEducation.CollegeName = Convert.ToString(dtEducation.Rows[y]["CollegeName"]);
                                    objEducation.Degree = Convert.ToString(dtEducation.Rows[y]["Degree"]);
                                    objEducation.EndYear = Convert.ToString(dtEducation.Rows[y]["EndYear"]);
                                    objEducation.StartYear = Convert.ToString(dtEducation.Rows[y]["StartYear"]);

                                    objUser.Education[y] = objEducation;
                                }
                            }

                            // Experience is reloaded too, so this reply has the same shape as
                            // AddEducation's.
                            DataTable dtExperience = objDBHelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(dtResultUser.Rows[x]["UserId"]) + "");
                            objUser.Experience = new Experience[dtExperience.Rows.Count];
                            if (dtExperience != null && dtExperience.Rows.Count > 0)
                            {
                                for (int y = 0; y < dtExperience.Rows.Count; y++)
                                {
                                    Experience objExperience = new Experience();
                                    objExperience.DataId = Convert.ToInt32(dtExperience.Rows[y]["ExperienceId"]);
                                    objExperience.ExperienceId = Convert.ToInt32(dtExperience.Rows[y]["ExperienceId"]);
                                    objExperience.CompanyName = Convert.ToString(dtExperience.Rows[y]["CompanyName"]);
                                    objExperience.Location = Convert.ToString(dtExperience.Rows[y]["Location"]);
                                    objExperience.Position = Convert.ToString(dtExperience.Rows[y]["Position"]);
                                    objExperience.StartYear = Convert.ToString(dtExperience.Rows[y]["StartYear"]);
                                    objExperience.EndYear = Convert.ToString(dtExperience.Rows[y]["EndYear"]);
                                    objExperience.IsCurrent = Convert.ToString(dtExperience.Rows[y]["IsCurrent"]);

                                    objUser.Experience[y] = objExperience;
                                }
                            }

                            // Success is marked only after both lists are built, and DataId is
                            // taken from row 0 of the delete result.
                            objDataConfirmation.DataId = Convert.ToInt32(dtResultUser.Rows[0]["UserId"]);
                            objDataConfirmation.IsError = false;
                            objDataConfirmation.ErrorNumber = 0;
                            objDataConfirmation.Error = string.Empty;
                            objDataConfirmation.DataConfirm_DataObject = objUser;
                        }
                    }
                }

                System.Web.Script.Serialization.JavaScriptSerializer serializer1 = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializedResult = serializer1.Serialize(objDataConfirmation);
                Context.Response.Write(serializedResult);
            }
            catch (Exception ex)
            {
                // The catch logic matches AddEducation. The REFERENCE constraint text check below
                // is the one most likely to trigger on a delete.
                objDataConfirmation = new DataConfirmation();
                int ErrorNumber = 0;
                string ErrorString = string.Empty;
                // Only a message starting with exactly "50000|" is split into a code and text.
                // Anything else keeps number 0 and the raw message.
                if (ex.Message.StartsWith("50000|"))
                {
                    ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrorNumber == 50000)
                    {
                        ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        ErrorString = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrorNumber = 0;
                    ErrorString = ex.Message;
                }

                // If the delete is blocked by a foreign key, the client receives "Could not
                // delete. Reference Exists." instead of the database text.
                if (ErrorString.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorString = "Could not delete. Reference Exists.";

                // The error envelope has DataId 0, no payload and IsError true.
                objDataConfirmation.DataId = 0;
                objDataConfirmation.IsError = true;
                objDataConfirmation.ErrorNumber = ErrorNumber;
                objDataConfirmation.Error = ErrorString;
                objDataConfirmation.DataConfirm_DataObject = null;
                System.Web.Script.Serialization.JavaScriptSerializer serializer1 = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializedResult = serializer1.Serialize(objDataConfirmation);
                Context.Response.Write(serializedResult);
            }
        }

        /// <summary>
        /// Deletes one experience row by calling uspUserExperience with OpType 'D' and the
        /// parameter UserExperienceId. It then rebuilds and returns the same profile shape as the
        /// other two methods, with both lists reloaded.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void DeleteExperience(string AuthKey, long UserId, long UserExperienceId)
        {
            string serializedResult = string.Empty;
            string DefaultProfilePic = "http://media.example/backend/webservice/DefaultPics/profilepic.png";
            User objUser = new User();
            // A failure envelope by default, replaced only when the delete returns at least one
            // row.
            DataConfirmation objDataConfirmation = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                // Key handling is the same as in the other methods: no database work happens
                // unless the decrypted text equals the fixed value.
                string strAuthKey = GeneralClass.Decrypt(AuthKey);
                WebService.DBAccess.DBHelper objDBHelper = new WebService.DBAccess.DBHelper();
                if (strAuthKey == "Zenritix")
                {
                    // The connection string and provider are read from app settings on every call;
                    // nothing is cached between requests.
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // Unlike the education methods, this call goes to uspUserExperience, and its
                    // returned row or rows are still read as the user profile.
                    DataTable dtResultUser = objDBHelper.FillTable("Exec [uspUserExperience] @OpType = 'D',  @UserId=" + UserId + ", @UserExperienceId=" + UserExperienceId + "");
                    if (dtResultUser != null && dtResultUser.Rows.Count > 0)
                    {
                        // Fields are overwritten per row, so with more than one row the last row
                        // wins.
                        for (int x = 0; x < dtResultUser.Rows.Count; x++)
                        {
                            objUser.DataId = Convert.ToInt32(dtResultUser.Rows[x]["UserId"]);
                            objUser.UserId = Convert.ToInt32(dtResultUser.Rows[x]["UserId"]);
                            objUser.UserName = Convert.ToString(dtResultUser.Rows[x]["UserName"]);
                            objUser.EmailId = Convert.ToString(dtResultUser.Rows[x]["EmailId"]);
                            // The Password field is filled from GlobalFunctions.Decrypt applied to
                            // the column text, the same as in the education methods.
                            objUser.Password = GlobalFunctions.Decrypt(dtResultUser.Rows[x]["Password"].ToString());
                            objUser.BirthDate = Convert.ToString(dtResultUser.Rows[x]["BirthDate"]);
                            objUser.Gender = Convert.ToString(dtResultUser.Rows[x]["Gender"]);
                            objUser.UserType = Convert.ToString(dtResultUser.Rows[x]["UserType"]);
                            objUser.AcTokenId = Convert.ToString(dtResultUser.Rows[x]["AcTokenId"]);
                            objUser.RegisteredBy = Convert.ToString(dtResultUser.Rows[x]["RegisteredBy"]);
                            objUser.ReferralCode = Convert.ToString(dtResultUser.Rows[x]["ReferralCode"]);
                            objUser.ReferralUserId = Convert.ToInt64(dtResultUser.Rows[x]["ReferralUserId"]);
                            objUser.IsCredited = Convert.ToInt32(dtResultUser.Rows[x]["IsCredited"]);
                            objUser.WalletAmount = Convert.ToDecimal(dtResultUser.Rows[x]["WalletAmount"]);
                            objUser.CreditAmount = Convert.ToDecimal(dtResultUser.Rows[x]["CreditAmount"]);
                            objUser.MobileNo = Convert.ToString(dtResultUser.Rows[x]["MobileNo"]);
                            objUser.OTP = Convert.ToString(dtResultUser.Rows[x]["OTP"]);
                            objUser.IsOTPVerified = Convert.ToInt32(dtResultUser.Rows[x]["IsOTPVerified"]);
                            objUser.IsEmailVerified = Convert.ToInt32(dtResultUser.Rows[x]["IsEmailVerified"]);
                              // An empty, null or DBNull ProfilePic is replaced by the default
                              // address.
                              objUser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(dtResultUser.Rows[x]["ProfilePic"])) ? DefaultProfilePic : Convert.ToString(dtResultUser.Rows[x]["ProfilePic"]);
                            objUser.Address = Convert.ToString(dtResultUser.Rows[x]["Address"]);
                            objUser.Country = Convert.ToString(dtResultUser.Rows[x]["Country Name"]);
                            objUser.State = Convert.ToString(dtResultUser.Rows[x]["State Name"]); ;
                            objUser.City = Convert.ToString(dtResultUser.Rows[x]["City Name"]); ;
                            objUser.PANNoName = Convert.ToString(dtResultUser.Rows[x]["PANNoName"]);
                            objUser.PANNoStateName = Convert.ToString(dtResultUser.Rows[x]["PANNoState Name"]);
                            objUser.PANNo = Convert.ToString(dtResultUser.Rows[x]["PANNo"]); ;
                            objUser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(dtResultUser.Rows[x]["PANCardImage"])) ? "" : Convert.ToString(dtResultUser.Rows[x]["PANCardImage"]); ;
                             objUser.IsKYCVerified = Convert.ToInt32(dtResultUser.Rows[x]["IsKYCVerified"]);
                            objUser.IsActive = Convert.ToInt32(dtResultUser.Rows[x]["IsActive"]);
                            objUser.CreatedOn = Convert.ToString(dtResultUser.Rows[x]["CreatedOn"]);
                            objUser.EndDate = Convert.ToString(dtResultUser.Rows[x]["EndDate"]);
                            objUser.OnlineStatus = Convert.ToInt32(dtResultUser.Rows[x]["OnlineStatus"]);
                            objUser.FriendsRights = Convert.ToInt32(dtResultUser.Rows[x]["FriendsRights"]);
                            objUser.PairsRights = Convert.ToInt32(dtResultUser.Rows[x]["PairsRights"]);
                            objUser.FriendsCount = Convert.ToInt32(dtResultUser.Rows[x]["FriendCount"]);
                            objUser.PairsCount = Convert.ToInt32(dtResultUser.Rows[x]["PairCount"]);
                            objUser.StasticsRights = Convert.ToInt32(dtResultUser.Rows[x]["StasticsRights"]);
                            objUser.MusicSettings = Convert.ToInt32(dtResultUser.Rows[x]["MusicSettings"]);
                            objUser.MicrophoneSettings = Convert.ToInt32(dtResultUser.Rows[x]["MicrophoneSettings"]);
                            // The message marks the experience delete and is serialized with the
                            // rest of the User.
                            objUser.Message = "User Experience Delete Successfully";

                            // Statistics is always an empty array in these replies.
                            objUser.Statistics = new Statistics[0];

                            // Education
                            DataTable dtEducation = objDBHelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(dtResultUser.Rows[x]["UserId"]) + "");
                            objUser.Education = new Education[dtEducation.Rows.Count];
                            if (dtEducation != null && dtEducation.Rows.Count > 0)
                            {
                                for (int y = 0; y < dtEducation.Rows.Count; y++)
                                {
                                    Education objEducation = new Education();
                                    objEducation.DataId = Convert.ToInt32(dtEducation.Rows[y]["EducationId"]);
                                    objEducation.EducationId = Convert.ToInt32(dtEducation.Rows[y]["EducationId"]);
                                    objEducation.CollegeName = Convert.ToString(dtEducation.Rows[y]["CollegeName"]);
                                    objEducation.Degree = Convert.ToString(dtEducation.Rows[y]["Degree"]);
                                    objEducation.EndYear = Convert.ToString(dtEducation.Rows[y]["EndYear"]);
                                    objEducation.StartYear = Convert.ToString(dtEducation.Rows[y]["StartYear"]);

                                    objUser.Education[y] = objEducation;
                                }
                            }

                            // This reload runs after the delete, so the removed ExperienceId is
                            // absent from the returned array.
                            DataTable dtExperience = objDBHelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(dtResultUser.Rows[x]["UserId"]) + "");
                            // Deleting the only experience entry leaves a zero-length array.
                            objUser.Experience = new Experience[dtExperience.Rows.Count];
                            if (dtExperience != null && dtExperience.Rows.Count > 0)
                            {
                                for (int y = 0; y < dtExperience.Rows.Count; y++)
                                {
                                    Experience objExperience = new Experience();
                                    objExperience.DataId = Convert.ToInt32(dtExperience.Rows[y]["ExperienceId"]);
                                    objExperience.ExperienceId = Convert.ToInt32(dtExperience.Rows[y]["ExperienceId"]);
                                    objExperience.CompanyName = Convert.ToString(dtExperience.Rows[y]["CompanyName"]);
                                    objExperience.Location = Convert.ToString(dtExperience.Rows[y]["Location"]);
                                    objExperience.Position = Convert.ToString(dtExperience.Rows[y]["Position"]);
                                    objExperience.StartYear = Convert.ToString(dtExperience.Rows[y]["StartYear"]);
                                    objExperience.EndYear = Convert.ToString(dtExperience.Rows[y]["EndYear"]);
                                    objExperience.IsCurrent = Convert.ToString(dtExperience.Rows[y]["IsCurrent"]);

                                    objUser.Experience[y] = objExperience;
                                }
                            }

                            // Success is set only after every conversion for this row has passed.
                            // DataId comes from row 0.
                            objDataConfirmation.DataId = Convert.ToInt32(dtResultUser.Rows[0]["UserId"]);
                            objDataConfirmation.IsError = false;
                            objDataConfirmation.ErrorNumber = 0;
                            objDataConfirmation.Error = string.Empty;
                            objDataConfirmation.DataConfirm_DataObject = objUser;
                        }
                    }
                }

                // The same serialization path serves success, key mismatch and empty results.
                System.Web.Script.Serialization.JavaScriptSerializer serializer1 = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializedResult = serializer1.Serialize(objDataConfirmation);
                Context.Response.Write(serializedResult);
            }
            catch (Exception ex)
            {
                // Any exception, including a throw from the Decrypt call on the key, ends here
                // with a new error envelope.
                objDataConfirmation = new DataConfirmation();
                int ErrorNumber = 0;
                string ErrorString = string.Empty;
                // "50000|message" is split into 50000 and the message text. Any other message
                // keeps code 0.
                if (ex.Message.StartsWith("50000|"))
                {
                    ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrorNumber == 50000)
                    {
                        ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        ErrorString = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrorNumber = 0;
                    ErrorString = ex.Message;
                }

                // A REFERENCE constraint conflict is reported as "Could not delete. Reference
                // Exists."
                if (ErrorString.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorString = "Could not delete. Reference Exists.";

                objDataConfirmation.DataId = 0;
                objDataConfirmation.IsError = true;
                objDataConfirmation.ErrorNumber = ErrorNumber;
                objDataConfirmation.Error = ErrorString;
                // No payload is sent with an error. The client relies on IsError, ErrorNumber and
                // Error.
                objDataConfirmation.DataConfirm_DataObject = null;
                System.Web.Script.Serialization.JavaScriptSerializer serializer1 = new System.Web.Script.Serialization.JavaScriptSerializer();
                serializedResult = serializer1.Serialize(objDataConfirmation);
                Context.Response.Write(serializedResult);
            }
        }
    }
}
