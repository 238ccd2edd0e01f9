/*
 * Web service endpoints that edit one experience or education entry on a user's profile, set the
 * user's online status, and store or read the user's identity proof images. Each method writes a
 * JSON envelope straight into the HTTP response instead of returning a value. The path is the same
 * in every method: decrypt AuthKey and compare it with a fixed string, point a fresh DBHelper at
 * the Conn and Provider app settings, run one stored procedure call built as SQL text, map the
 * rows into model objects and wrap them in a DataConfirmation. The two profile edits then query
 * education and experience again, so the reply carries the whole refreshed profile. Any exception
 * is caught inside the method and turned into an error envelope, using a "50000|text" message
 * prefix to pick up numbered errors.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Script.Services;
using System.Web.Script.Serialization;

using Zenritix.BusinessAccess;
using Zenritix.Shared;

namespace WebService
{
    public partial class ZenritixData : System.Web.Services.WebService
    {

        #region [ Edit Profile]

        /// <summary>
        /// Update Experience
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void UpdateExperience(string AuthKey, long UserId, long ExperienceId, string CompanyName, string Position, string Location, string StartYear, string EndYear, int IsCurrent)
        {
            // Holds the serialized envelope. It is filled on exactly one path (success, no record,
            // or exception) just before the response write.
            string JsonData = string.Empty;

            // One User instance is reused for every result row. If the procedure returns several
            // rows, the fields of the last row are the ones serialized.
            User ObjUser = new User();
            // The envelope starts as error 999 "No Record found.". It reaches the client unchanged
            // when the decrypted key does not match or the update returns no rows, so the client
            // still gets a well-formed reply in those cases.
            DataConfirmation ObjDataConfirmation = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };

            try
            {
                // Fallback picture URL, used only when the ProfilePic column comes back null or
                // empty.
                string DefaultProfilePic = "http://portal.example/backend/webservice/DefaultPics/profilepic.png";

                // The caller's key is decrypted and compared with a literal. Any other value skips
                // all database work and falls through to the default error envelope. An exception
                // from Decrypt lands in the catch block.
                string AuthKeyIn = GeneralClass.Decrypt(AuthKey);
                WebService.DBAccess.DBHelper ObjDBAccess = new WebService.DBAccess.DBHelper();

                if (AuthKeyIn == "Zenritix")
                {
                    // If the Conn or Provider setting is missing, AppSettings yields null and
                    // ToString throws. The catch then reports the exception text with ErrorNumber
                    // 0.
                    ObjDBAccess.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    ObjDBAccess.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // OpType 'U' updates the experience row that UserId and ExperienceId identify,
                    // and the columns read below show it returns the user's profile row. The text
                    // values go through EscapeSql before being placed inside quotes. The numeric
                    // values are typed long and int, so they are concatenated as plain digits.
                    DataTable DTResults = ObjDBAccess.FillTable("Exec [uspUserExperience] @OpType = 'U', @UserId=" + UserId + ", @UserExperienceId=" + ExperienceId + ", @Location='"+ EscapeSql(Location) +"',@CompanyName='"+ EscapeSql(CompanyName) +"', @Position='"+ EscapeSql(Position) +"', @StartYear='"+ EscapeSql(StartYear) +"', @EndYear = '" + EscapeSql(EndYear) + "',@IsCurrent="+ IsCurrent +"");

                    // A null table or zero rows leaves the default "No Record found." envelope in
                    // place.
                    if (DTResults != null && DTResults.Rows.Count > 0)
                    {
                        for (int i = 0; i < DTResults.Rows.Count; i++)
                        {
                            #region[ User ]

                            // Convert.ToInt32 throws on DBNull and on values outside the Int32
                            // range, so a null or oversized numeric column ends in the catch
                            // block. Convert.ToString turns DBNull into an empty string instead. A
                            // column name missing from the result also throws, so these names must
                            // match the procedure's output exactly.
                            ObjUser.DataId = Convert.ToInt32(DTResults.Rows[i]["UserId"]);
                            ObjUser.UserId = Convert.ToInt32(DTResults.Rows[i]["UserId"]);
                            ObjUser.UserName = Convert.ToString(DTResults.Rows[i]["UserName"]);
                            ObjUser.EmailId = Convert.ToString(DTResults.Rows[i]["EmailId"]);
                            // The stored Password value is passed through GlobalFunctions.Decrypt
                            // before it is placed on the user object. A DBNull here becomes an
                            // empty string before decryption.
                            ObjUser.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(DTResults.Rows[i]["Password"].ToString());
                            ObjUser.BirthDate = Convert.ToString(DTResults.Rows[i]["BirthDate"]);
                            ObjUser.Gender = Convert.ToString(DTResults.Rows[i]["Gender"]);
                            ObjUser.UserType = Convert.ToString(DTResults.Rows[i]["UserType"]);
                            ObjUser.AcTokenId = Convert.ToString(DTResults.Rows[i]["AcTokenId"]);
                            ObjUser.RegisteredBy = Convert.ToString(DTResults.Rows[i]["RegisteredBy"]);
                            ObjUser.ReferralCode = Convert.ToString(DTResults.Rows[i]["ReferralCode"]);
                            ObjUser.ReferralUserId = Convert.ToInt64(DTResults.Rows[i]["ReferralUserId"]);
                            ObjUser.IsCredited = Convert.ToInt32(DTResults.Rows[i]["IsCredited"]);
                            ObjUser.WalletAmount = Convert.ToDecimal(DTResults.Rows[i]["WalletAmount"]);
                            ObjUser.CreditAmount = Convert.ToDecimal(DTResults.Rows[i]["CreditAmount"]);
                            ObjUser.MobileNo = Convert.ToString(DTResults.Rows[i]["MobileNo"]);
                            ObjUser.OTP = Convert.ToString(DTResults.Rows[i]["OTP"]);
                            ObjUser.IsOTPVerified = Convert.ToInt32(DTResults.Rows[i]["IsOTPVerified"]);
                            ObjUser.IsEmailVerified = Convert.ToInt32(DTResults.Rows[i]["IsEmailVerified"]);
                            // Example: a ProfilePic of DBNull or "" becomes the fallback URL
                            // above, and any other value is copied as it is.
                            ObjUser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(DTResults.Rows[i]["ProfilePic"])) ? DefaultProfilePic : Convert.ToString(DTResults.Rows[i]["ProfilePic"]);
                            ObjUser.Address = Convert.ToString(DTResults.Rows[i]["Address"]);
                            // These column names contain spaces, so a change in the procedure's
                            // aliases breaks the lookup at runtime, not at compile time.
                            ObjUser.Country = Convert.ToString(DTResults.Rows[i]["Country Name"]);
                            ObjUser.State = Convert.ToString(DTResults.Rows[i]["State Name"]);
                            ObjUser.City = Convert.ToString(DTResults.Rows[i]["City Name"]);
                            ObjUser.PANNoName = Convert.ToString(DTResults.Rows[i]["PANNoName"]);
                            ObjUser.PANNoStateName = Convert.ToString(DTResults.Rows[i]["PANNoState Name"]);
                            ObjUser.PANNo = Convert.ToString(DTResults.Rows[i]["PANNo"]);

                            // Null or empty PANCardImage values become "". Any other value is
                            // passed through unchanged.
                            ObjUser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(DTResults.Rows[i]["PANCardImage"])) ? "" : Convert.ToString(DTResults.Rows[i]["PANCardImage"]);

                            ObjUser.IsKYCVerified = Convert.ToInt32(DTResults.Rows[i]["IsKYCVerified"]);
                            ObjUser.IsActive = Convert.ToInt32(DTResults.Rows[i]["IsActive"]);
                            ObjUser.CreatedOn = Convert.ToString(DTResults.Rows[i]["CreatedOn"]);
                            ObjUser.EndDate = Convert.ToString(DTResults.Rows[i]["EndDate"]);
                            ObjUser.OnlineStatus = Convert.ToInt32(DTResults.Rows[i]["OnlineStatus"]);
                            ObjUser.FriendsRights = Convert.ToInt32(DTResults.Rows[i]["FriendsRights"]);
                            ObjUser.PairsRights = Convert.ToInt32(DTResults.Rows[i]["PairsRights"]);
                            ObjUser.StasticsRights = Convert.ToInt32(DTResults.Rows[i]["StasticsRights"]);
                            ObjUser.FriendsCount = Convert.ToInt32(DTResults.Rows[i]["FriendCount"]);
                            ObjUser.PairsCount = Convert.ToInt32(DTResults.Rows[i]["PairCount"]);
                            ObjUser.MusicSettings = Convert.ToInt32(DTResults.Rows[i]["MusicSettings"]);
                            ObjUser.MicrophoneSettings = Convert.ToInt32(DTResults.Rows[i]["MicrophoneSettings"]);

                            // This message tells clients which edit produced the profile.
                            // UpdateEducation sets its own text.
                            ObjUser.Message = "User Experience Updated Successfully";
                            // An empty array, not null, so the JSON carries an empty Statistics
                            // list.
                            ObjUser.Statistics = new Statistics[0];

                            #endregion

                            #region [ Education ]

                            // Education is queried again with OpType 'S', keyed by the UserId
                            // returned in the row rather than the method argument.
                            DataTable DTEducation = ObjDBAccess.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(DTResults.Rows[i]["UserId"]));
                            // The array is sized to the row count, so a user with no education
                            // rows gets an empty array.
                            ObjUser.Education = new Education[DTEducation.Rows.Count];

                            if (DTEducation != null && DTEducation.Rows.Count > 0)
                            {
                                for (int j = 0; j < DTEducation.Rows.Count; j++)
                                {
                                    Education objUserEducation = new Education();
                                    // DataId mirrors the record id, as it does on the other model
                                    // objects.
                                    objUserEducation.DataId = Convert.ToInt32(DTEducation.Rows[j]["EducationId"]);
                                    objUserEducation.EducationId = Convert.ToInt32(DTEducation.Rows[j]["EducationId"]);
                                    objUserEducation.CollegeName = Convert.ToString(DTEducation.Rows[j]["CollegeName"]);
                                    objUserEducation.Degree = Convert.ToString(DTEducation.Rows[j]["Degree"]);
                                    objUserEducation.EndYear = Convert.ToString(DTEducation.Rows[j]["EndYear"]);
                                    objUserEducation.StartYear = Convert.ToString(DTEducation.Rows[j]["StartYear"]);

                                    ObjUser.Education[j] = objUserEducation;
                                }
                            }

                            #endregion

                            #region [ Experience ]

                            // Experience is queried again after the update, so the reply shows the
                            // edited entry as stored.
                            DataTable DTExperience = ObjDBAccess.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(DTResults.Rows[i]["UserId"]));
                            ObjUser.Experience = new Experience[DTExperience.Rows.Count];

                            if (DTExperience != null && DTExperience.Rows.Count > 0)
                            {
                                for (int j = 0; j < DTExperience.Rows.Count; j++)
                                {
                                    Experience objExperience = new Experience();
                                    objExperience.DataId = Convert.ToInt32(DTExperience.Rows[j]["ExperienceId"]);
                                    objExperience.ExperienceId = Convert.ToInt32(DTExperience.Rows[j]["ExperienceId"]);
                                    objExperience.CompanyName = Convert.ToString(DTExperience.Rows[j]["CompanyName"]);
                                    objExperience.Location = Convert.ToString(DTExperience.Rows[j]["Location"]);
                                    objExperience.Position = Convert.ToString(DTExperience.Rows[j]["Position"]);
                                    objExperience.StartYear = Convert.ToString(DTExperience.Rows[j]["StartYear"]);
                                    objExperience.EndYear = Convert.ToString(DTExperience.Rows[j]["EndYear"]);
                                    // IsCurrent arrives as an int parameter but is carried back to
                                    // the client as a string.
                                    objExperience.IsCurrent = Convert.ToString(DTExperience.Rows[j]["IsCurrent"]);

                                    ObjUser.Experience[j] = objExperience;
                                }
                            }

                            #endregion


                            #region[ DataConfirmation ]

                            // The envelope's DataId comes from the first result row, whatever the
                            // loop index.
                            ObjDataConfirmation.DataId = Convert.ToInt32(DTResults.Rows[0]["UserId"]);
                            ObjDataConfirmation.IsError = false;
                            ObjDataConfirmation.ErrorNumber = 0;
                            ObjDataConfirmation.Error = string.Empty;
                            // The filled user object replaces the default error state, and the
                            // flags above clear the 999 error.
                            ObjDataConfirmation.DataConfirm_DataObject = ObjUser;

                            #endregion                            
                        }
                    }
                }

                #region [ Return ]

                // Success and "no record" both serialize here. An output longer than the
                // serializer's MaxJsonLength throws, and the catch block then reports that
                // message.
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                JsonData = serializer.Serialize(ObjDataConfirmation);
                // The JSON is written to the response body directly, so the envelope is the only
                // payload the client receives.
                Context.Response.Write(JsonData);

                #endregion
            }
            catch (Exception exception)
            {
                #region[ Data Confirmation ]

                // A new envelope discards any partly filled success data before the error is
                // described.
                ObjDataConfirmation = new DataConfirmation();
                
                int ErrorNo = 0;
                string ErrorMessage = string.Empty;

                // Example: "50000|Invalid year" gives ErrorNo 50000 and ErrorMessage "Invalid
                // year". Only the text between the first and second '|' is kept. A message without
                // the prefix gives ErrorNo 0 and the full message text.
                if (exception.Message.StartsWith("50000|"))
                {
                    ErrorNo = Convert.ToInt32(exception.Message.Split('|')[0]);

                    if (ErrorNo == 50000)
                    {
                        ErrorNo = Convert.ToInt32(exception.Message.Split('|')[0]);
                        ErrorMessage = Convert.ToString(exception.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrorNo = 0;
                    ErrorMessage = exception.Message;
                }

                // SQL Server's foreign key conflict text on DELETE is replaced by a short readable
                // message. Other messages pass through unchanged.
                if (ErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorMessage = "Could not delete. Reference Exists.";

                // Error envelopes carry DataId 0 and a null data object, so clients can branch on
                // IsError alone.
                ObjDataConfirmation.DataId = 0;
                ObjDataConfirmation.IsError = true;
                ObjDataConfirmation.ErrorNumber = ErrorNo;
                ObjDataConfirmation.Error = ErrorMessage;
                ObjDataConfirmation.DataConfirm_DataObject = null;

                #endregion

                #region [ Return ]

                // The error envelope is written the same way as the success one, so every outcome
                // produces a JSON body.
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                JsonData = serializer.Serialize(ObjDataConfirmation);
                Context.Response.Write(JsonData);

                #endregion
            }
        }

        /// <summary>
        /// Update Education
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void UpdateEducation(string AuthKey, long UserId, long EducationId, string CollegeName, string Degree, string StartYear, string EndYear)
        {
            // Same layout as UpdateExperience. This method differs only in the update call and the
            // success message.
            string JsonData = string.Empty;

            User ObjUser = new User();
            // The default error envelope is sent when the key does not match or the update returns
            // no rows.
            DataConfirmation ObjDataConfirmation = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };

            try
            {
                string DefaultProfilePic = "http://portal.example/backend/webservice/DefaultPics/profilepic.png";

                // The key check works as in UpdateExperience: only the fixed decrypted value
                // allows database access.
                string AuthKeyIn = GeneralClass.Decrypt(AuthKey);
                WebService.DBAccess.DBHelper ObjDBAccess = new WebService.DBAccess.DBHelper();

                if (AuthKeyIn == "Zenritix")
                {
                    ObjDBAccess.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    ObjDBAccess.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // OpType 'U' on uspUserEducation updates the entry that UserId and EducationId
                    // identify. CollegeName, Degree and both years are escaped and quoted, while
                    // the two ids are concatenated as numbers.
                    DataTable DTResults = ObjDBAccess.FillTable("Exec [uspUserEducation] @OpType = 'U', @UserId=" + UserId + ", @UserEducationId=" + EducationId + ", @CollegeName='" + EscapeSql(CollegeName) + "', @Degree='" + EscapeSql(Degree) + "', @StartYear='" + EscapeSql(StartYear) + "', @EndYear='" + EscapeSql(EndYear) + "'");

                    // No rows means the update matched nothing that the procedure reports back,
                    // and the 999 error is sent.
                    if (DTResults != null && DTResults.Rows.Count > 0)
                    {
                        for (int i = 0; i < DTResults.Rows.Count; i++)
                        {
                            #region[ User ]

                            // The profile mapping repeats UpdateExperience column for column. Any
                            // column added to the procedure's output must be added in both
                            // methods.
                            ObjUser.DataId = Convert.ToInt32(DTResults.Rows[i]["UserId"]);
                            ObjUser.UserId = Convert.ToInt32(DTResults.Rows[i]["UserId"]);
                            ObjUser.UserName = Convert.ToString(DTResults.Rows[i]["UserName"]);
                            ObjUser.EmailId = Convert.ToString(DTResults.Rows[i]["EmailId"]);
                            // Password is decrypted with the same helper as in UpdateExperience.
                            ObjUser.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(DTResults.Rows[i]["Password"].ToString());
                            ObjUser.BirthDate = Convert.ToString(DTResults.Rows[i]["BirthDate"]);
                            ObjUser.Gender = Convert.ToString(DTResults.Rows[i]["Gender"]);
                            ObjUser.UserType = Convert.ToString(DTResults.Rows[i]["UserType"]);
                            ObjUser.AcTokenId = Convert.ToString(DTResults.Rows[i]["AcTokenId"]);
                            ObjUser.RegisteredBy = Convert.ToString(DTResults.Rows[i]["RegisteredBy"]);
                            ObjUser.ReferralCode = Convert.ToString(DTResults.Rows[i]["ReferralCode"]);
                            ObjUser.ReferralUserId = Convert.ToInt64(DTResults.Rows[i]["ReferralUserId"]);
                            ObjUser.IsCredited = Convert.ToInt32(DTResults.Rows[i]["IsCredited"]);
                            ObjUser.WalletAmount = Convert.ToDecimal(DTResults.Rows[i]["WalletAmount"]);
                            ObjUser.CreditAmount = Convert.ToDecimal(DTResults.Rows[i]["CreditAmount"]);
                            ObjUser.MobileNo = Convert.ToString(DTResults.Rows[i]["MobileNo"]);
                            ObjUser.OTP = Convert.ToString(DTResults.Rows[i]["OTP"]);
                            ObjUser.IsOTPVerified = Convert.ToInt32(DTResults.Rows[i]["IsOTPVerified"]);
                            ObjUser.IsEmailVerified = Convert.ToInt32(DTResults.Rows[i]["IsEmailVerified"]);
                            // Missing profile pictures fall back to the fixed default URL.
                            ObjUser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(DTResults.Rows[i]["ProfilePic"])) ? DefaultProfilePic : Convert.ToString(DTResults.Rows[i]["ProfilePic"]);
                            ObjUser.Address = Convert.ToString(DTResults.Rows[i]["Address"]);
                            ObjUser.Country = Convert.ToString(DTResults.Rows[i]["Country Name"]);
                            ObjUser.State = Convert.ToString(DTResults.Rows[i]["State Name"]);
                            ObjUser.City = Convert.ToString(DTResults.Rows[i]["City Name"]);
                            ObjUser.PANNoName = Convert.ToString(DTResults.Rows[i]["PANNoName"]);
                            ObjUser.PANNoStateName = Convert.ToString(DTResults.Rows[i]["PANNoState Name"]);
                            ObjUser.PANNo = Convert.ToString(DTResults.Rows[i]["PANNo"]);

                            ObjUser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(DTResults.Rows[i]["PANCardImage"])) ? "" : Convert.ToString(DTResults.Rows[i]["PANCardImage"]);

                            ObjUser.IsKYCVerified = Convert.ToInt32(DTResults.Rows[i]["IsKYCVerified"]);
                            ObjUser.IsActive = Convert.ToInt32(DTResults.Rows[i]["IsActive"]);
                            ObjUser.CreatedOn = Convert.ToString(DTResults.Rows[i]["CreatedOn"]);
                            ObjUser.EndDate = Convert.ToString(DTResults.Rows[i]["EndDate"]);
                            ObjUser.OnlineStatus = Convert.ToInt32(DTResults.Rows[i]["OnlineStatus"]);
                            ObjUser.FriendsRights = Convert.ToInt32(DTResults.Rows[i]["FriendsRights"]);
                            ObjUser.PairsRights = Convert.ToInt32(DTResults.Rows[i]["PairsRights"]);
                            ObjUser.StasticsRights = Convert.ToInt32(DTResults.Rows[i]["StasticsRights"]);
                            ObjUser.FriendsCount = Convert.ToInt32(DTResults.Rows[i]["FriendCount"]);
                            ObjUser.PairsCount = Convert.ToInt32(DTResults.Rows[i]["PairCount"]);
                            ObjUser.MusicSettings = Convert.ToInt32(DTResults.Rows[i]["MusicSettings"]);
                            ObjUser.MicrophoneSettings = Convert.ToInt32(DTResults.Rows[i]["MicrophoneSettings"]);

                            // Success text specific to the education edit.
                            ObjUser.Message = "User Education Updated Successfully";
                            ObjUser.Statistics = new Statistics[0];

                            #endregion

                            #region [ Education ]

                            // The full education list is read back after the update, so the edited
                            // entry appears with its stored values.
                            DataTable DTEducation = ObjDBAccess.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(DTResults.Rows[i]["UserId"]));
                            // A zero-row result yields an empty Education array.
                            ObjUser.Education = new Education[DTEducation.Rows.Count];

                            if (DTEducation != null && DTEducation.Rows.Count > 0)
                            {
                                for (int j = 0; j < DTEducation.Rows.Count; j++)
                                {
                                    Education objUserEducation = new Education();
                                    objUserEducation.DataId = Convert.ToInt32(DTEducation.Rows[j]["EducationId"]);
                                    objUserEducation.EducationId = Convert.ToInt32(DTEducation.Rows[j]["EducationId"]);
                                    objUserEducation.CollegeName = Convert.ToString(DTEducation.Rows[j]["CollegeName"]);
                                    objUserEducation.Degree = Convert.ToString(DTEducation.Rows[j]["Degree"]);
                                    objUserEducation.EndYear = Convert.ToString(DTEducation.Rows[j]["EndYear"]);
                                    objUserEducation.StartYear = Convert.ToString(DTEducation.Rows[j]["StartYear"]);

                                    ObjUser.Education[j] = objUserEducation;
                                }
                            }

                            #endregion

                            #region [ Experience ]

                            // Experience is also returned so the reply describes the whole
                            // profile, not just the edited section.
                            DataTable DTExperience = ObjDBAccess.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(DTResults.Rows[i]["UserId"]));
                            ObjUser.Experience = new Experience[DTExperience.Rows.Count];

                            if (DTExperience != null && DTExperience.Rows.Count > 0)
                            {
                                for (int j = 0; j < DTExperience.Rows.Count; j++)
                                {
                                    Experience objExperience = new Experience();
                                    objExperience.DataId = Convert.ToInt32(DTExperience.Rows[j]["ExperienceId"]);
                                    objExperience.ExperienceId = Convert.ToInt32(DTExperience.Rows[j]["ExperienceId"]);
                                    objExperience.CompanyName = Convert.ToString(DTExperience.Rows[j]["CompanyName"]);
                                    objExperience.Location = Convert.ToString(DTExperience.Rows[j]["Location"]);
                                    objExperience.Position = Convert.ToString(DTExperience.Rows[j]["Position"]);
                                    objExperience.StartYear = Convert.ToString(DTExperience.Rows[j]["StartYear"]);
                                    objExperience.EndYear = Convert.ToString(DTExperience.Rows[j]["EndYear"]);
                                    objExperience.IsCurrent = Convert.ToString(DTExperience.Rows[j]["IsCurrent"]);

                                    ObjUser.Experience[j] = objExperience;
                                }
                            }

                            #endregion


                            #region[ DataConfirmation ]

                            // DataId is the user id from the first result row.
                            ObjDataConfirmation.DataId = Convert.ToInt32(DTResults.Rows[0]["UserId"]);
                            ObjDataConfirmation.IsError = false;
                            ObjDataConfirmation.ErrorNumber = 0;
                            ObjDataConfirmation.Error = string.Empty;
                            ObjDataConfirmation.DataConfirm_DataObject = ObjUser;

                            #endregion                            
                        }
                    }
                }

                #region [ Return ]

                // The serialized envelope is either the success result or the untouched 999
                // default.
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                JsonData = serializer.Serialize(ObjDataConfirmation);
                Context.Response.Write(JsonData);

                #endregion
            }
            catch (Exception exception)
            {
                #region[ Data Confirmation ]

                // A new envelope drops any data already placed on the success object.
                ObjDataConfirmation = new DataConfirmation();

                int ErrorNo = 0;
                string ErrorMessage = string.Empty;

                // "50000|message" becomes ErrorNo 50000 with the message part. Anything else
                // becomes ErrorNo 0 with the raw exception text.
                if (exception.Message.StartsWith("50000|"))
                {
                    ErrorNo = Convert.ToInt32(exception.Message.Split('|')[0]);

                    if (ErrorNo == 50000)
                    {
                        ErrorNo = Convert.ToInt32(exception.Message.Split('|')[0]);
                        ErrorMessage = Convert.ToString(exception.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrorNo = 0;
                    ErrorMessage = exception.Message;
                }

                // Maps the SQL Server delete-conflict text to a short message.
                if (ErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorMessage = "Could not delete. Reference Exists.";

                ObjDataConfirmation.DataId = 0;
                ObjDataConfirmation.IsError = true;
                ObjDataConfirmation.ErrorNumber = ErrorNo;
                ObjDataConfirmation.Error = ErrorMessage;
                ObjDataConfirmation.DataConfirm_DataObject = null;

                #endregion

                #region [ Return ]

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                JsonData = serializer.Serialize(ObjDataConfirmation);
                Context.Response.Write(JsonData);

                #endregion
            }
        }

        #endregion

        #region [ Online Status]

        /// <summary>
        /// Sets a user's online status through uspGetUser and returns the stored UserId and
        /// OnlineStatus, or error 999 when no row comes back.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void UpdateOnlineStatus(string AuthKey, long UserId, int OnlineStatus)
        {
            // Serialized output, assigned on the success, no-record or exception path.
            string JsonData = string.Empty;
            // Set only when the procedure returns at least one row. It picks between the success
            // and no-record envelopes below.
            bool IsRecord = false;

            // A small model that carries only the id and the status, not the full profile.
            UserOnlineStatus ObjUser = new UserOnlineStatus();
            // Starts empty. Every field is assigned in the return block or the catch block.
            DataConfirmation ObjDataConfirmation = new DataConfirmation();

            try
            {
                string AuthKeyIn = GeneralClass.Decrypt(AuthKey);
                WebService.DBAccess.DBHelper ObjDBAccess = new WebService.DBAccess.DBHelper();

                if (AuthKeyIn == "Zenritix")
                {
                    ObjDBAccess.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    ObjDBAccess.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // OpType 'UpdateOnlineStatus' sends the new status and the user id. The user
                    // id goes in the @SignUpUserId parameter, and both values are concatenated as
                    // numbers.
                    DataTable DTResults = ObjDBAccess.FillTable("Exec [uspGetUser] @OpType = 'UpdateOnlineStatus', @OnlineStatus=" + OnlineStatus + ", @SignUpUserId = " + UserId + "");
                    
                    // Without a row, IsRecord stays false and the 999 error is returned.
                    if (DTResults != null && DTResults.Rows.Count > 0)
                    {
                        IsRecord = true;

                        #region [ User Online Status ]

                        // Only the first row is read. Any further rows are ignored.
                        ObjUser.DataId = Convert.ToInt32(DTResults.Rows[0]["UserId"]);
                        ObjUser.UserId = Convert.ToInt32(DTResults.Rows[0]["UserId"]);                        
                        // OnlineStatus is echoed from the database row, not from the argument, so
                        // the client sees the value actually stored.
                        ObjUser.OnlineStatus = Convert.ToInt32(DTResults.Rows[0]["OnlineStatus"]);   
                        #endregion
                    }
                }

                #region [ Return ]

                // A single serializer handles both the success and the no-record case.
                JavaScriptSerializer serializer = new JavaScriptSerializer();

                if (IsRecord)
                {
                    // Success uses a fixed DataId of 1, not the user id.
                    ObjDataConfirmation.DataId = 1;
                    ObjDataConfirmation.IsError = false;
                    ObjDataConfirmation.ErrorNumber = 0;
                    ObjDataConfirmation.Error = string.Empty;
                    ObjDataConfirmation.DataConfirm_DataObject = ObjUser;
                    JsonData = serializer.Serialize(ObjDataConfirmation);
                }
                else
                {
                    // The no-record envelope: error 999 with no data object.
                    ObjDataConfirmation.DataId = 0;
                    ObjDataConfirmation.IsError = true;
                    ObjDataConfirmation.ErrorNumber = 999;
                    ObjDataConfirmation.Error = "No Record found.";
                    ObjDataConfirmation.DataConfirm_DataObject = null;
                    JsonData = serializer.Serialize(ObjDataConfirmation);

                }
                // Both branches converge here, so exactly one JSON body is written.
                Context.Response.Write(JsonData);

                #endregion
            }
            catch(Exception exception)
            {
                #region[ Data Confirmation ]

                // Exception path. The partly built envelope is replaced.
                ObjDataConfirmation = new DataConfirmation();

                int ErrorNo = 0;
                string ErrorMessage = string.Empty;

                // Example: "50000|User inactive" gives ErrorNo 50000 and message "User inactive".
                // A message without that prefix keeps ErrorNo 0 and the full text.
                if (exception.Message.StartsWith("50000|"))
                {
                    ErrorNo = Convert.ToInt32(exception.Message.Split('|')[0]);

                    if (ErrorNo == 50000)
                    {
                        ErrorNo = Convert.ToInt32(exception.Message.Split('|')[0]);
                        ErrorMessage = Convert.ToString(exception.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrorNo = 0;
                    ErrorMessage = exception.Message;
                }

                // The foreign key conflict text from SQL Server is swapped for a short message.
                if (ErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorMessage = "Could not delete. Reference Exists.";

                // Error envelopes always have DataId 0 and a null payload.
                ObjDataConfirmation.DataId = 0;
                ObjDataConfirmation.IsError = true;
                ObjDataConfirmation.ErrorNumber = ErrorNo;
                ObjDataConfirmation.Error = ErrorMessage;
                ObjDataConfirmation.DataConfirm_DataObject = null;

                #endregion

                #region [ Return ]

                // The error JSON is written in place of the success body.
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                JsonData = serializer.Serialize(ObjDataConfirmation);
                Context.Response.Write(JsonData);

                #endregion
            }
        }

        #endregion

        #region [ User Proof ]

        /// <summary>
        /// Insert, Update UserProof
        /// http://localhost:63448/WebService/ZenritixData.asmx/InsertProof?UserId="10&AuthKey"="Zenritix"&ProofId="1"&FrontImage="Test"&BackImage="Test"
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="AuthKey"></param>
        /// <param name="ProofId"></param>
        /// <param name="FrontImage"></param>
        /// <param name="BackImage"></param>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void InsertProof(string AuthKey, long UserId, int ProofId, string FrontImage, string BackImage)
        {
            // Holds whichever envelope is serialized below.
            string JsonData = string.Empty;
            // Becomes true on the first returned row and selects the success envelope.
            bool IsRecord = false;

            // One UserProof per row returned by the insert call.
            List<UserProof> lstUserProof = new List<UserProof>();
            // Fields are assigned on the success, no-record or catch path.
            DataConfirmation ObjDataConfirmation = new DataConfirmation();
            // Declared outside the try so ConvertBinaryToFile can append failure text by ref, and
            // the catch block can reuse the variable.
            string ErrorMessage = string.Empty;

            try
            {
                // These start as URLs but are overwritten with file paths and then URLs again once
                // an image is saved.
                string IMGPATH = "http://portal.example/backend/webservice/UserProofImage/Front/";
                string IMGPATHBack = "http://portal.example/backend/webservice/UserProofImage/Back/";
                // Left empty when an image is not supplied or not saved, and sent to the procedure
                // in that state.
                string ProofFrontImage = string.Empty;
                string ProofBackImage = string.Empty;

                string AuthKeyIn = GeneralClass.Decrypt(AuthKey);
                WebService.DBAccess.DBHelper ObjDBAccess = new WebService.DBAccess.DBHelper();

                // Image files are written only after the key check passes.
                if (AuthKeyIn == "Zenritix")
                {
                    ObjDBAccess.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    ObjDBAccess.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // Holds the result of the most recent save, front or back.
                    bool IsSaved = false;
                    // The front image is optional. An empty or null string skips decoding and
                    // saving.
                    if (!string.IsNullOrEmpty(FrontImage))
                    {
                        // The image arrives as base64. Invalid base64 throws FormatException,
                        // which the catch reports with ErrorNo 0.
                        byte[] imageBytes = Convert.FromBase64String(FrontImage);
                        // Example: ProofId 1 and UserId 10 give "Front_1_10.png" under
                        // UserProofImage/Front in the folder that Server.MapPath(".") resolves to.
                        // The name depends only on these two ids, so the same pair always maps to
                        // the same path.
                        IMGPATH = Server.MapPath(".") + "/UserProofImage/Front/" + "Front_" + ProofId.ToString() + "_" + UserId.ToString() + ".png";
                        // Returns whether the bytes were written. A failure message comes back
                        // through ErrorMessage.
                        IsSaved = ConvertBinaryToFile(IMGPATH, imageBytes, ref ErrorMessage);
                        if (IsSaved)
                        {
                            // After a save, the public URL of the same file name replaces the disk
                            // path. This URL is what gets stored in the database.
                            IMGPATH = "http://portal.example/backend/webservice/UserProofImage/Front/" + "Front_" + ProofId.ToString() + "_" + UserId.ToString() + ".png";
                            ProofFrontImage = "http://portal.example/backend/webservice/UserProofImage/Front/" + "Front_" + ProofId.ToString() + "_" + UserId.ToString() + ".png";
                        }


                    }

                    // The back image follows the same rules with the "Back_" prefix and the Back
                    // folder.
                    if (!string.IsNullOrEmpty(BackImage))
                    {
                        // Decoding the back image can throw on invalid base64 just as the front
                        // can.
                        byte[] imageBytes = Convert.FromBase64String(BackImage);
                        IMGPATHBack = Server.MapPath(".") + "/UserProofImage/Back/" + "Back_" + ProofId.ToString() + "_" + UserId.ToString() + ".png";
                        // IsSaved is overwritten here, so after this point it reflects only the
                        // back image save.
                        IsSaved = ConvertBinaryToFile(IMGPATHBack, imageBytes, ref ErrorMessage);
                        if (IsSaved)
                        {
                            // The public URL for the saved back image.
                            IMGPATHBack = "http://portal.example/backend/webservice/UserProofImage/Back/" + "Back_" + ProofId.ToString() + "_" + UserId.ToString() + ".png";
                            ProofBackImage = "http://portal.example/backend/webservice/UserProofImage/Back/" + "Back_" + ProofId.ToString() + "_" + UserId.ToString() + ".png";
                        }

                    }

                    // Any collected save error stops the method before the database call and is
                    // reported through the catch block.
                    if (!string.IsNullOrEmpty(ErrorMessage))
                        throw new Exception(ErrorMessage);
                    // OpType 'I' records the proof with the saved image URLs. Each URL is built
                    // only from fixed text and the numeric ids, or is empty. The procedure's
                    // result rows are mapped below.
                    DataTable DTResults = ObjDBAccess.FillTable("Exec [uspUserProof] @OpType = 'I',  @UserId=" + UserId + ", @ProofId=" + ProofId + ", @FrontImage='" + ProofFrontImage + "', @BackImage='" + ProofBackImage + "'");

                    // No rows leaves IsRecord false, and the 999 envelope is sent even though
                    // image files may already have been written.
                    if (DTResults != null && DTResults.Rows.Count > 0)
                    {
                        for (int i = 0; i < DTResults.Rows.Count; i++)
                        {
                            // Set inside the loop, so it is true only when at least one row was
                            // read.
                            IsRecord = true;

                            // Each result row becomes one UserProof. UserId and the other ids are
                            // converted to Int32, so values beyond that range throw and end in the
                            // catch block.
                            lstUserProof.Add(new UserProof
                            {
                                #region[ User Proof ]

                                DataId = Convert.ToInt32(DTResults.Rows[i]["UserProofId"]),
                                UserProofId = Convert.ToInt32(DTResults.Rows[i]["UserProofId"]),
                                UserId = Convert.ToInt32(DTResults.Rows[i]["UserId"]),
                                ProofId = Convert.ToInt32(DTResults.Rows[i]["ProofId"]),
                                FrontImage = Convert.ToString(DTResults.Rows[i]["FrontImage"]),
                                BackImage = Convert.ToString(DTResults.Rows[i]["BackImage"]),
                                Status = Convert.ToInt32(DTResults.Rows[i]["Status"])
                                #endregion
                            });
                        }
                    }
                }

                #region [ Return ]

                // Chooses between the success and no-record envelopes by IsRecord.
                JavaScriptSerializer serializer = new JavaScriptSerializer();

                if (IsRecord)
                {
                    // Success uses DataId 1 and returns the list of proof rows.
                    ObjDataConfirmation.DataId = 1;
                    ObjDataConfirmation.IsError = false;
                    ObjDataConfirmation.ErrorNumber = 0;
                    ObjDataConfirmation.Error = string.Empty;
                    // The payload is a list, so clients receive a JSON array even when only one
                    // proof row is returned.
                    ObjDataConfirmation.DataConfirm_DataObject = lstUserProof;
                    JsonData = serializer.Serialize(ObjDataConfirmation);
                }
                else
                {
                    // No-record envelope: error 999 with a null payload.
                    ObjDataConfirmation.DataId = 0;
                    ObjDataConfirmation.IsError = true;
                    ObjDataConfirmation.ErrorNumber = 999;
                    ObjDataConfirmation.Error = "No Record found.";
                    ObjDataConfirmation.DataConfirm_DataObject = null;
                    JsonData = serializer.Serialize(ObjDataConfirmation);
                }
                // Exactly one of the two envelopes is written.
                Context.Response.Write(JsonData);

                #endregion
            }
            catch (Exception exception)
            {
                #region[ Data Confirmation ]

                // A new envelope replaces any partial state from the try block.
                ObjDataConfirmation = new DataConfirmation();

                int ErrorNo = 0;
                // Reset before parsing, so text collected from image saves is not mixed with the
                // exception text. When the throw above raised the exception, the same text comes
                // back through exception.Message.
                ErrorMessage = string.Empty;

                // "50000|text" messages give ErrorNo 50000 and the text between the first and
                // second '|'. Other messages give ErrorNo 0 and the full text.
                if (exception.Message.StartsWith("50000|"))
                {
                    ErrorNo = Convert.ToInt32(exception.Message.Split('|')[0]);

                    if (ErrorNo == 50000)
                    {
                        ErrorNo = Convert.ToInt32(exception.Message.Split('|')[0]);
                        ErrorMessage = Convert.ToString(exception.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrorNo = 0;
                    ErrorMessage = exception.Message;
                }

                // Replaces SQL Server's delete conflict text with a short message.
                if (ErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorMessage = "Could not delete. Reference Exists.";

                // Error envelopes carry DataId 0 and a null data object.
                ObjDataConfirmation.DataId = 0;
                ObjDataConfirmation.IsError = true;
                ObjDataConfirmation.ErrorNumber = ErrorNo;
                ObjDataConfirmation.Error = ErrorMessage;
                ObjDataConfirmation.DataConfirm_DataObject = null;

                #endregion

                #region [ Return ]

                // The error JSON is written in place of any success body.
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                JsonData = serializer.Serialize(ObjDataConfirmation);
                Context.Response.Write(JsonData);

                #endregion
            }
        }

        /// <summary>
        /// Get UserProof Detail
        /// http://localhost:63448/WebService/ZenritixData.asmx/GetProof?UserId="1&AuthKey"="Zenritix"
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="AuthKey"></param>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetProof(string AuthKey, long UserId)
        {
            // Holds the serialized envelope for whichever path completes.
            string JsonData = string.Empty;
            // True once the select returns a row, which switches the reply to success.
            bool IsRecord = false;

            // Collects every proof row for the user, so a user with several proofs gets them all.
            List<UserProof> lstUserProof = new List<UserProof>();
            // Filled in the return block or the catch block.
            DataConfirmation ObjDataConfirmation = new DataConfirmation();

            try
            {
                // The key check works as in the other endpoints. A mismatch skips the query and
                // produces the 999 reply.
                string AuthKeyIn = GeneralClass.Decrypt(AuthKey);
                WebService.DBAccess.DBHelper ObjDBAccess = new WebService.DBAccess.DBHelper();

                if (AuthKeyIn == "Zenritix")
                {
                    ObjDBAccess.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    ObjDBAccess.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // OpType 'S' reads the proof rows for this UserId, and the id is concatenated
                    // as a number.
                    DataTable DTResults = ObjDBAccess.FillTable("Exec [uspUserProof] @OpType = 'S',  @UserId=" + UserId + "");

                    // An empty result leaves IsRecord false.
                    if (DTResults != null && DTResults.Rows.Count > 0)
                    {
                        for (int i = 0; i < DTResults.Rows.Count; i++)
                        {
                            // Setting the flag inside the loop ties success to at least one row.
                            IsRecord = true;

                            // Maps the same columns as InsertProof, so both endpoints return the
                            // same JSON shape for a proof.
                            lstUserProof.Add(new UserProof
                            {
                                #region [ User Proof ]

                                DataId = Convert.ToInt32(DTResults.Rows[i]["UserProofId"]),
                                UserProofId = Convert.ToInt32(DTResults.Rows[i]["UserProofId"]),
                                UserId = Convert.ToInt32(DTResults.Rows[i]["UserId"]),
                                ProofId = Convert.ToInt32(DTResults.Rows[i]["ProofId"]),
                                FrontImage = Convert.ToString(DTResults.Rows[i]["FrontImage"]),
                                BackImage = Convert.ToString(DTResults.Rows[i]["BackImage"]),
                                Status = Convert.ToInt32(DTResults.Rows[i]["Status"]),


                                #endregion
                            });
                        }
                    }
                }

                #region [ Return ]

                // One serializer serves both outcomes below.
                JavaScriptSerializer serializer = new JavaScriptSerializer();

                // No rows means the user has no stored proofs, which is reported as error 999.
                if (IsRecord)
                {
                    // DataId is a fixed 1 and the payload is the full list.
                    ObjDataConfirmation.DataId = 1;
                    ObjDataConfirmation.IsError = false;
                    ObjDataConfirmation.ErrorNumber = 0;
                    ObjDataConfirmation.Error = string.Empty;
                    ObjDataConfirmation.DataConfirm_DataObject = lstUserProof;
                    JsonData = serializer.Serialize(ObjDataConfirmation);
                }
                else
                {
                    // The no-record reply, with a null payload.
                    ObjDataConfirmation.DataId = 0;
                    ObjDataConfirmation.IsError = true;
                    ObjDataConfirmation.ErrorNumber = 999;
                    ObjDataConfirmation.Error = "No Record found.";
                    ObjDataConfirmation.DataConfirm_DataObject = null;
                    JsonData = serializer.Serialize(ObjDataConfirmation);
                }
                // Writes the single envelope chosen above.
                Context.Response.Write(JsonData);

                #endregion
            }
            catch (Exception exception)
            {
                #region[ Data Confirmation ]

                // The catch block starts from a new envelope.
                ObjDataConfirmation = new DataConfirmation();

                int ErrorNo = 0;
                string ErrorMessage = string.Empty;

                // A message such as "50000|User not found" becomes ErrorNo 50000 and "User not
                // found". Anything else becomes ErrorNo 0 with the raw message.
                if (exception.Message.StartsWith("50000|"))
                {
                    ErrorNo = Convert.ToInt32(exception.Message.Split('|')[0]);

                    if (ErrorNo == 50000)
                    {
                        ErrorNo = Convert.ToInt32(exception.Message.Split('|')[0]);
                        ErrorMessage = Convert.ToString(exception.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrorNo = 0;
                    ErrorMessage = exception.Message;
                }

                // Replaces SQL Server's delete conflict text with a short message.
                if (ErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorMessage = "Could not delete. Reference Exists.";

                // The error state always has a null payload and DataId 0.
                ObjDataConfirmation.DataId = 0;
                ObjDataConfirmation.IsError = true;
                ObjDataConfirmation.ErrorNumber = ErrorNo;
                ObjDataConfirmation.Error = ErrorMessage;
                ObjDataConfirmation.DataConfirm_DataObject = null;

                #endregion

                #region [ Return ]

                // The error JSON goes out through the same response write as the success path.
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                JsonData = serializer.Serialize(ObjDataConfirmation);
                Context.Response.Write(JsonData);

                #endregion
            }
        }

        #endregion
    }
}
