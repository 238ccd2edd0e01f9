/*
 * Serves three JSON web methods over friend links between users: answering a friend request by
 * deleting or updating the link, searching other users by a name prefix, and listing the rows that
 * uspUserFriend returns for its 'GetRequestedUser' operation. Each web method decrypts AuthKey and
 * compares it with a fixed string, then points a DBHelper at the Conn and Provider app settings
 * and runs stored procedures as built EXEC text. For each user row it runs two more procedures to
 * attach education and experience entries. The result is wrapped in a DataConfirmation envelope,
 * serialized with JavaScriptSerializer and written straight to the HTTP response instead of being
 * returned, and every exception is mapped to an error envelope by the same catch logic.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Configuration;
using WebService.DBAccess;
using System.Web.Security;
using System.Net.Mail;
using Zenritix.BusinessAccess;
using Zenritix.Shared;
using System.Web.Script.Services;
using System.Text;



namespace WebService
{
    public partial class ZenritixData : System.Web.Services.WebService
    {
        private static string BuildUserNameLikePattern(string text)
        {
            // The two quotes open the inner literal. Inside the outer literal they collapse to a
            // single quote, which is why the closing step at the end mirrors them.
            StringBuilder sb = new StringBuilder("''");
            // A null SearchText is treated as empty, which yields ''%'' and therefore a pattern
            // that matches every user name.
            foreach (char c in text ?? string.Empty)
            {
                // An apostrophe becomes four quotes, which the outer literal reduces to two and
                // the inner literal reduces to one, so "O'B" gives ''O''''B%''. Any character
                // below 32 or above 126 closes the inner literal, is appended as NCHAR of its
                // UTF-16 code, and then reopens the literal. For example "é" (233) becomes
                // ''+NCHAR(233)+''.
                if (c == '\'')
                    sb.Append("''''");
                else if (c < 32 || c > 126)
                    sb.Append("''+NCHAR(").Append((int)c).Append(")+''");
                else
                    sb.Append(c);
            }
            // Appends the wildcard and closes the inner literal. The caller adds the final single
            // quote that ends the outer @SearchBy literal.
            return sb.Append("%''").ToString();
        }

        /// <summary>
        /// Applies a response to a friend request and replies with one user's profile.
        /// RequestStatus 0 deletes the link, and any other value updates it with that status. The
        /// profile comes from the first row that uspUserFriend returns. The education and
        /// experience entries are loaded for UserId, the caller.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void AcceptUserFriendRequest(string AuthKey, Int64 UserId, Int64 UserFriendId, int RequestStatus)
        {
            string strFinalResult = string.Empty;
            // Set only when the first uspUserFriend call returns at least one row. It alone
            // chooses between the success envelope and the "No Record found." envelope.
            bool blnIsRecordFound = false;
            // Filled only inside the found branch. On the not-found path it is never serialized,
            // because the envelope then carries null.
            FriendDisplay objResult = new FriendDisplay();

            DataConfirmation JSONResult = new DataConfirmation();
            try
            {
                // If the decrypted key does not equal the fixed string, all database work is
                // skipped and the reply is the same "No Record found." envelope as an empty
                // result, with nothing to tell the caller that authentication failed. If Decrypt
                // throws, the catch block reports the exception message instead.
                string strAuthKey = GeneralClass.Decrypt(AuthKey);

                if (strAuthKey == "Zenritix")
                {
                    DBHelper dbManager = new DBHelper();
                    // A missing Conn or Provider app setting makes ToString throw a
                    // NullReferenceException, which the catch block turns into an error envelope
                    // with ErrorNumber 0.
                    dbManager.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    dbManager.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // These images replace an empty ProfilePic or PANCardImage column further
                    // down.
                    string strPANCardImage = "http://media.example/backend/webservice/DefaultPics/pancard.png";
                    string strProfileImage = "http://media.example/backend/webservice/DefaultPics/profilepic.png";

                    DataTable dtResult = null;
                    // For a rejection the ids are passed swapped: UserId 5 and UserFriendId 9
                    // produce @UserId=9, @UserFriendId= 5. This call also omits @RequestStatus.
                    if (RequestStatus == 0)
                    {
                        dtResult = dbManager.FillTable("Exec [uspUserFriend] @OpType = 'D', @UserId=" + UserFriendId + ", @UserFriendId= " + UserId);
                    }
                    else
                    {
                        // Any non-zero status keeps the ids in their given order and passes the
                        // status through. For example, RequestStatus 1 with the same ids gives
                        // "@UserId=5, @UserFriendId= 9, @RequestStatus=1".
                        dtResult = dbManager.FillTable("Exec [uspUserFriend] @OpType = 'U', @UserId=" + UserId + ", @UserFriendId= " + UserFriendId + ", @RequestStatus=" + RequestStatus);
                    }

                    

                    // A null table and a table with zero rows are handled the same way:
                    // blnIsRecordFound stays false.
                    if (dtResult != null)
                    {
                        if (dtResult.Rows.Count > 0)
                        {
                            List<Education> lstAllEducation = new List<Education>();
                            List<Experience> lstAllExperience = new List<Experience>();

                            blnIsRecordFound = true;

                            // Loaded by the caller's UserId, not by UserFriendId or by the UserId
                            // column of the returned row.
                            DataTable dtEducation = dbManager.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + UserId);

                            if (dtEducation != null)
                            {
                                if (dtEducation.Rows.Count > 0)
                                {
                                    // The array is sized to the row count. When the procedure
                                    // returns no rows, the Education field is never assigned.
                                    objResult.Education = new Education[dtEducation.Rows.Count];
                                    for (int i = 0; i < dtEducation.Rows.Count; i++)
                                    {
                                        Education objEducation = new Education();

                                        // DataId and EducationId are both taken from the
                                        // EducationId column, so they always match here.
                                        objEducation.DataId = Convert.ToInt32(dtEducation.Rows[i]["EducationId"]);

                                        objEducation.EducationId = Convert.ToInt32(dtEducation.Rows[i]["EducationId"]);
                                        objEducation.CollegeName = Convert.ToString(dtEducation.Rows[i]["CollegeName"]);
                                        objEducation.Degree = Convert.ToString(dtEducation.Rows[i]["Degree"]);
                                        objEducation.EndYear = Convert.ToString(dtEducation.Rows[i]["EndYear"]);
                                        objEducation.StartYear = Convert.ToString(dtEducation.Rows[i]["StartYear"]);
                                        objResult.Education[i] = objEducation;
                                    }
                                }
                            }



                            // Loaded for the caller's UserId, the same user as the education rows.
                            DataTable dtExperience = dbManager.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + UserId);

                            if (dtExperience != null)
                            {
                                if (dtExperience.Rows.Count > 0)
                                {
                                    // Left unassigned when there are no experience rows, in the
                                    // same way as Education.
                                    objResult.Experience = new Experience[dtExperience.Rows.Count];
                                    for (int i = 0; i < dtExperience.Rows.Count; i++)
                                    {
                                        Experience objExperience = new Experience();

                                        // DataId mirrors ExperienceId, in the same way as for
                                        // education.
                                        objExperience.DataId = Convert.ToInt32(dtExperience.Rows[i]["ExperienceId"]);

                                        objExperience.ExperienceId = Convert.ToInt32(dtExperience.Rows[i]["ExperienceId"]);
                                        objExperience.CompanyName = Convert.ToString(dtExperience.Rows[i]["CompanyName"]);
                                        objExperience.Location = Convert.ToString(dtExperience.Rows[i]["Location"]);
                                        objExperience.Position = Convert.ToString(dtExperience.Rows[i]["Position"]);
                                        objExperience.StartYear = Convert.ToString(dtExperience.Rows[i]["StartYear"]);
                                        objExperience.EndYear = Convert.ToString(dtExperience.Rows[i]["EndYear"]);
                                        // IsCurrent stays as the column's string form. A DBNull
                                        // value becomes an empty string through Convert.ToString.
                                        objExperience.IsCurrent = Convert.ToString(dtExperience.Rows[i]["IsCurrent"]);
                                        objResult.Experience[i] = objExperience;
                                    }
                                }
                            }


                            // The Int64 argument is narrowed to Int32. An id above int.MaxValue
                            // throws OverflowException, and the catch block reports it as an
                            // error.
                            objResult.UserFriendId = Convert.ToInt32(UserFriendId);
                            // Every profile field below reads row 0 only. Any further rows from
                            // uspUserFriend are ignored.
                            objResult.RequestStatus = Convert.ToInt32(dtResult.Rows[0]["RequestStatus"]);



                            // The numeric conversions from here on throw InvalidCastException on a
                            // DBNull column. One null numeric value turns the whole reply into an
                            // error envelope, while string columns simply become empty.
                            objResult.UserId = Convert.ToInt32(dtResult.Rows[0]["UserId"]);
                            objResult.UserName = Convert.ToString(dtResult.Rows[0]["UserName"]);
                            objResult.EmailId = Convert.ToString(dtResult.Rows[0]["EmailId"]);
                            // The stored password goes through GlobalFunctions.Decrypt, which is a
                            // different routine from the GeneralClass.Decrypt used on AuthKey.
                            objResult.Password = GlobalFunctions.Decrypt(dtResult.Rows[0]["Password"].ToString());
                            objResult.BirthDate = Convert.ToString(dtResult.Rows[0]["BirthDate"]);
                            objResult.Gender = Convert.ToString(dtResult.Rows[0]["Gender"]);
                            objResult.UserType = Convert.ToString(dtResult.Rows[0]["UserType"]);
                            objResult.AcTokenId = Convert.ToString(dtResult.Rows[0]["AcTokenId"]);
                            objResult.RegisteredBy = Convert.ToString(dtResult.Rows[0]["RegisteredBy"]);
                            objResult.ReferralCode = Convert.ToString(dtResult.Rows[0]["ReferralCode"]);
                            // ReferralUserId keeps its 64-bit width, unlike UserId and
                            // UserFriendId, which are narrowed to Int32.
                            objResult.ReferralUserId = Convert.ToInt64(dtResult.Rows[0]["ReferralUserId"]);
                            objResult.IsCredited = Convert.ToInt32(dtResult.Rows[0]["IsCredited"]);
                            objResult.WalletAmount = Convert.ToDecimal(dtResult.Rows[0]["WalletAmount"]);
                            objResult.CreditAmount = Convert.ToDecimal(dtResult.Rows[0]["CreditAmount"]);
                            objResult.MobileNo = Convert.ToString(dtResult.Rows[0]["MobileNo"]);
                            objResult.OTP = Convert.ToString(dtResult.Rows[0]["OTP"]);
                            objResult.IsOTPVerified = Convert.ToInt32(dtResult.Rows[0]["IsOTPVerified"]);
                            objResult.IsEmailVerified = Convert.ToInt32(dtResult.Rows[0]["IsEmailVerified"]);
                            // Convert.ToString turns DBNull into an empty string, so both a null
                            // and an empty ProfilePic fall back to the default image.
                            objResult.ProfilePic = (string.IsNullOrEmpty(Convert.ToString(dtResult.Rows[0]["ProfilePic"])) ? strProfileImage : Convert.ToString(dtResult.Rows[0]["ProfilePic"]));
                            objResult.Address = Convert.ToString(dtResult.Rows[0]["Address"]);
                            // These column names contain spaces and must match the result set
                            // exactly. An unknown name makes the row indexer throw.
                            objResult.Country = Convert.ToString(dtResult.Rows[0]["Country Name"]);
                            objResult.State = Convert.ToString(dtResult.Rows[0]["State Name"]);
                            objResult.City = Convert.ToString(dtResult.Rows[0]["City Name"]);
                            objResult.PANNoName = Convert.ToString(dtResult.Rows[0]["PANNoName"]);
                            // Reads the "PANNoState Name" column, with its space, into
                            // PANNoStateName.
                            objResult.PANNoStateName = Convert.ToString(dtResult.Rows[0]["PANNoState Name"]);
                            objResult.PANNo = Convert.ToString(dtResult.Rows[0]["PANNo"]);
                            // Uses the same null-or-empty fallback as ProfilePic, with the PAN
                            // card default image.
                            objResult.PANCardImage = (string.IsNullOrEmpty(Convert.ToString(dtResult.Rows[0]["PANCardImage"])) ? strPANCardImage : Convert.ToString(dtResult.Rows[0]["PANCardImage"]));
                            objResult.IsKYCVerified = Convert.ToInt32(dtResult.Rows[0]["IsKYCVerified"]);
                            objResult.IsActive = Convert.ToInt32(dtResult.Rows[0]["IsActive"]);
                            objResult.CreatedOn = Convert.ToString(dtResult.Rows[0]["CreatedOn"]);
                            objResult.EndDate = Convert.ToString(dtResult.Rows[0]["EndDate"]);
                            objResult.OnlineStatus = Convert.ToInt32(dtResult.Rows[0]["OnlineStatus"]);
                            objResult.FriendsRights = Convert.ToInt32(dtResult.Rows[0]["FriendsRights"]);
                            objResult.PairsRights = Convert.ToInt32(dtResult.Rows[0]["PairsRights"]);
                            // The result columns are FriendCount and PairCount (singular), mapped
                            // into FriendsCount and PairsCount.
                            objResult.FriendsCount = Convert.ToInt32(dtResult.Rows[0]["FriendCount"]);
                            objResult.PairsCount = Convert.ToInt32(dtResult.Rows[0]["PairCount"]);
                            objResult.MusicSettings = Convert.ToInt32(dtResult.Rows[0]["MusicSettings"]);
                            objResult.MicrophoneSettings = Convert.ToInt32(dtResult.Rows[0]["MicrophoneSettings"]);
                            objResult.StasticsRights = Convert.ToInt32(dtResult.Rows[0]["StasticsRights"]);
                            objResult.Message = "User Friend";
                            // No statistics are loaded on this path. Message is a fixed label.
                            objResult.Statistics = null;
                        }
                    }
                }

                JavaScriptSerializer js = new JavaScriptSerializer();
                // On success DataId is set to the constant 1 rather than to an id from the result.
                if (blnIsRecordFound == true)
                {
                    JSONResult.DataId = 1;
                    JSONResult.IsError = false;
                    JSONResult.ErrorNumber = 0;
                    JSONResult.Error = string.Empty;
                    JSONResult.DataConfirm_DataObject = objResult;
                    strFinalResult = js.Serialize(JSONResult);
                }
                else
                {
                    // Reached both when the first query returned nothing and when the auth key did
                    // not match.
                    JSONResult.DataId = 0;
                    JSONResult.IsError = true;
                    JSONResult.ErrorNumber = 999;
                    JSONResult.Error = "No Record found.";
                    JSONResult.DataConfirm_DataObject = null;
                    strFinalResult = js.Serialize(JSONResult);
                }

                // The method returns void. The JSON text is written straight to the current HTTP
                // response, and no value is returned to the web service runtime.
                Context.Response.Write(strFinalResult);
            }
            catch (Exception ex)
            {
                // A fresh envelope replaces whatever the try block had already set, so no partial
                // data reaches the client.
                JSONResult = new DataConfirmation();
                int intErrorNumber = 0; string strError = string.Empty;
                // Messages of the form "50000|text" carry an error number and a readable text. For
                // example, "50000|Already sent" gives ErrorNumber 50000 and Error "Already sent".
                if (ex.Message.StartsWith("50000|"))
                {
                    intErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (intErrorNumber == 50000)
                    {
                        intErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        // Only the segment after the first pipe is kept, so "50000|A|B" reports
                        // "A".
                        strError = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    // Any other exception is reported with ErrorNumber 0 and its raw message.
                    intErrorNumber = 0;
                    strError = ex.Message;
                }

                // A foreign-key conflict on delete is reworded to a short fixed message. This
                // check also runs on the text taken from a 50000 message.
                if (strError.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    strError = "Could not delete. Reference Exists.";

                // The error envelope always has DataId 0 and IsError true, and a null data object.
                JSONResult.DataId = 0;
                JSONResult.IsError = true;
                JSONResult.ErrorNumber = intErrorNumber;
                JSONResult.Error = strError;
                JSONResult.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                strFinalResult = js.Serialize(JSONResult);
                // The error JSON is written in the same way as the success reply, so the client
                // parses a single envelope shape.
                Context.Response.Write(strFinalResult);
            }
        }

        /// <summary>
        /// Searches users whose name starts with SearchText, excluding the caller, and replies with
        /// a list of Friend objects. Each Friend carries its own education and experience lists.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void SearchFriend(string AuthKey, Int64 UserId, string SearchText)
        {
            string strFinalResult = string.Empty;
            List<Friend> lstFriend = new List<Friend>();

            // Pre-set to the not-found reply. When the key does not match or no rows come back,
            // this envelope is serialized unchanged.
            DataConfirmation JSONResult = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                string strAuthKey = GeneralClass.Decrypt(AuthKey);

                if (strAuthKey == "Zenritix")
                {
                    string strPANCardImage = "http://media.example/backend/webservice/DefaultPics/pancard.png";
                    string strProfileImage = "http://media.example/backend/webservice/DefaultPics/profilepic.png";
                    DBHelper dbManager = new DBHelper();
                    dbManager.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    dbManager.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // Escapes the text for the two levels of quoting in the next call. Without it,
                    // an apostrophe in SearchText would end the @SearchBy literal early.
                    string strSearchPattern = BuildUserNameLikePattern(SearchText);
                    // @SearchBy passes a filter fragment as a string. For UserId 42 and SearchText
                    // "ab" the procedure receives PM.UserId <> 42 and UserName like 'ab%'.
                    DataTable dtResult = dbManager.FillTable("Exec [uspUserFriendSearch]  @OpType='SAll',@UserId=" + UserId + ",@SearchBy='PM.UserId <> " + UserId + " and UserName like " + strSearchPattern + "'");


                    if (dtResult != null)
                    {
                        if (dtResult.Rows.Count > 0)
                        {
                            List<Education> lstAllEducation = new List<Education>();
                            List<Experience> lstAllExperience = new List<Experience>();

                            // Each result row triggers two more procedure calls, so n matches cost
                            // 1 + 2n round trips. For example, 10 matches take 21 calls.
                            for (int j = 0; j < dtResult.Rows.Count; j++)
                            {
                                // New lists are created for each row so that every Friend holds
                                // only its own entries. Reusing one list would pile all earlier
                                // users' entries into later ones.
                                lstAllEducation = new List<Education>();
                                lstAllExperience = new List<Experience>();


                                // Education is looked up by the row's UserFriendId column and
                                // narrowed to Int32, while the Friend below takes its UserId from
                                // the UserId column.
                                DataTable dtEducation = dbManager.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToInt32(dtResult.Rows[j]["UserFriendId"]));

                                if (dtEducation != null)
                                {
                                    if (dtEducation.Rows.Count > 0)
                                    {
                                        for (int i = 0; i < dtEducation.Rows.Count; i++)
                                        {
                                            Education objEducation = new Education();

                                            objEducation.DataId = Convert.ToInt32(dtEducation.Rows[i]["EducationId"]);

                                            objEducation.EducationId = Convert.ToInt32(dtEducation.Rows[i]["EducationId"]);
                                            objEducation.CollegeName = Convert.ToString(dtEducation.Rows[i]["CollegeName"]);
                                            objEducation.Degree = Convert.ToString(dtEducation.Rows[i]["Degree"]);
                                            objEducation.EndYear = Convert.ToString(dtEducation.Rows[i]["EndYear"]);
                                            objEducation.StartYear = Convert.ToString(dtEducation.Rows[i]["StartYear"]);

                                            // Appended in the order the procedure returns the
                                            // rows, with no sorting here.
                                            lstAllEducation.Add(objEducation);
                                        }
                                    }
                                }


                                // Experience is keyed by the same UserFriendId column as
                                // education.
                                DataTable dtExperience = dbManager.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToInt32(dtResult.Rows[j]["UserFriendId"]) + "");

                                if (dtExperience != null)
                                {
                                    if (dtExperience.Rows.Count > 0)
                                    {
                                        for (int i = 0; i < dtExperience.Rows.Count; i++)
                                        {
                                            Experience objExperience = new Experience();

                                            objExperience.DataId = Convert.ToInt32(dtExperience.Rows[i]["ExperienceId"]);

                                            objExperience.ExperienceId = Convert.ToInt32(dtExperience.Rows[i]["ExperienceId"]);
                                            objExperience.CompanyName = Convert.ToString(dtExperience.Rows[i]["CompanyName"]);
                                            objExperience.Location = Convert.ToString(dtExperience.Rows[i]["Location"]);
                                            objExperience.Position = Convert.ToString(dtExperience.Rows[i]["Position"]);
                                            objExperience.StartYear = Convert.ToString(dtExperience.Rows[i]["StartYear"]);
                                            objExperience.EndYear = Convert.ToString(dtExperience.Rows[i]["EndYear"]);
                                            objExperience.IsCurrent = Convert.ToString(dtExperience.Rows[i]["IsCurrent"]);

                                            // When no experience rows exist, the list stays empty
                                            // rather than null, unlike the array left unassigned
                                            // in AcceptUserFriendRequest.
                                            lstAllExperience.Add(objExperience);
                                        }
                                    }
                                }


                                // The fields are mapped from the same columns as in
                                // AcceptUserFriendRequest, including the DBNull fallbacks for
                                // images. A DBNull in any numeric column aborts the whole search
                                // through the catch block.
                                lstFriend.Add(new Friend
                                {
                                    RequestStatus = Convert.ToInt32(dtResult.Rows[j]["RequestStatus"]),
                                    UserId = Convert.ToInt32(dtResult.Rows[j]["UserId"]),
                                    UserName = Convert.ToString(dtResult.Rows[j]["UserName"]),
                                    EmailId = Convert.ToString(dtResult.Rows[j]["EmailId"]),
                                    Password = GlobalFunctions.Decrypt(dtResult.Rows[j]["Password"].ToString()),
                                    BirthDate = Convert.ToString(dtResult.Rows[j]["BirthDate"]),
                                    Gender = Convert.ToString(dtResult.Rows[j]["Gender"]),
                                    UserType = Convert.ToString(dtResult.Rows[j]["UserType"]),
                                    AcTokenId = Convert.ToString(dtResult.Rows[j]["AcTokenId"]),
                                    RegisteredBy = Convert.ToString(dtResult.Rows[j]["RegisteredBy"]),
                                    ReferralCode = Convert.ToString(dtResult.Rows[j]["ReferralCode"]),
                                    ReferralUserId = Convert.ToInt64(dtResult.Rows[j]["ReferralUserId"]),
                                    IsCredited = Convert.ToInt32(dtResult.Rows[j]["IsCredited"]),
                                    WalletAmount = Convert.ToDecimal(dtResult.Rows[j]["WalletAmount"]),
                                    CreditAmount = Convert.ToDecimal(dtResult.Rows[j]["CreditAmount"]),
                                    MobileNo = Convert.ToString(dtResult.Rows[j]["MobileNo"]),
                                    OTP = Convert.ToString(dtResult.Rows[j]["OTP"]),
                                    IsOTPVerified = Convert.ToInt32(dtResult.Rows[j]["IsOTPVerified"]),
                                    IsEmailVerified = Convert.ToInt32(dtResult.Rows[j]["IsEmailVerified"]),
                                    ProfilePic = (string.IsNullOrEmpty(Convert.ToString(dtResult.Rows[j]["ProfilePic"])) ? strProfileImage : Convert.ToString(dtResult.Rows[j]["ProfilePic"])),
                                    Address = Convert.ToString(dtResult.Rows[j]["Address"]),
                                    Country = Convert.ToString(dtResult.Rows[j]["Country Name"]),
                                    State = Convert.ToString(dtResult.Rows[j]["State Name"]),
                                    City = Convert.ToString(dtResult.Rows[j]["City Name"]),
                                    PANNoName = Convert.ToString(dtResult.Rows[j]["PANNoName"]),
                                    PANNoStateName = Convert.ToString(dtResult.Rows[j]["PANNoState Name"]),
                                    PANNo = Convert.ToString(dtResult.Rows[j]["PANNo"]),
                                    PANCardImage = (string.IsNullOrEmpty(Convert.ToString(dtResult.Rows[j]["PANCardImage"])) ? strPANCardImage : Convert.ToString(dtResult.Rows[j]["PANCardImage"])),
                                    IsKYCVerified = Convert.ToInt32(dtResult.Rows[j]["IsKYCVerified"]),
                                    IsActive = Convert.ToInt32(dtResult.Rows[j]["IsActive"]),
                                    CreatedOn = Convert.ToString(dtResult.Rows[j]["CreatedOn"]),
                                    EndDate = Convert.ToString(dtResult.Rows[j]["EndDate"]),
                                    OnlineStatus = Convert.ToInt32(dtResult.Rows[j]["OnlineStatus"]),
                                    FriendsRights = Convert.ToInt32(dtResult.Rows[j]["FriendsRights"]),
                                    PairsRights = Convert.ToInt32(dtResult.Rows[j]["PairsRights"]),
                                    StasticsRights = Convert.ToInt32(dtResult.Rows[j]["StasticsRights"]),
                                    FriendsCount = Convert.ToInt32(dtResult.Rows[j]["FriendCount"]),
                                    PairsCount = Convert.ToInt32(dtResult.Rows[j]["PairCount"]),
                                    MusicSettings = Convert.ToInt32(dtResult.Rows[j]["MusicSettings"]),
                                    MicrophoneSettings = Convert.ToInt32(dtResult.Rows[j]["MicrophoneSettings"]),
                                    Message = "User Friend",
                                    Statistics = null,
                                    Education = lstAllEducation,
                                    Experience = lstAllExperience
                                });
                            }

                            // DataId takes the UserId of the first result row, so it depends on
                            // the row order the procedure returns.
                            JSONResult.DataId = Convert.ToInt32(dtResult.Rows[0]["UserId"]);
                            JSONResult.IsError = false;
                            JSONResult.ErrorNumber = 0;
                            JSONResult.Error = string.Empty;
                            // The whole list is attached only after every row has been built, so a
                            // failure partway never sends a partial list.
                            JSONResult.DataConfirm_DataObject = lstFriend;
                        }
                    }
                }

                // Serializes either the filled success envelope or the untouched not-found
                // defaults.
                JavaScriptSerializer js = new JavaScriptSerializer();
                strFinalResult = js.Serialize(JSONResult);

                // The method writes to the response instead of returning a value, in the same way
                // as the other web methods.
                Context.Response.Write(strFinalResult);
            }
            catch (Exception ex)
            {
                // Uses the same exception mapping as AcceptUserFriendRequest: "50000|text" gives
                // number 50000 and that text, and anything else gives 0 and the raw message.
                JSONResult = new DataConfirmation();
                int intErrorNumber = 0; string strError = string.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    intErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (intErrorNumber == 50000)
                    {
                        intErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        strError = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    intErrorNumber = 0;
                    strError = ex.Message;
                }

                // Uses the same reference-constraint rewording as the other methods.
                if (strError.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    strError = "Could not delete. Reference Exists.";

                JSONResult.DataId = 0;
                JSONResult.IsError = true;
                JSONResult.ErrorNumber = intErrorNumber;
                JSONResult.Error = strError;
                JSONResult.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                strFinalResult = js.Serialize(JSONResult);
                Context.Response.Write(strFinalResult);
            }
        }



        /// <summary>
        /// Lists the users that uspUserFriend returns for its 'GetRequestedUser' operation on
        /// UserId. Each Friend comes with its education and experience entries.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetRequestedUser(string AuthKey, Int64 UserId)
        {
            string strFinalResult = string.Empty;
            List<Friend> lstFriend = new List<Friend>();

            // Starts as the not-found reply and is overwritten only when rows come back.
            DataConfirmation JSONResult = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                string strAuthKey = GeneralClass.Decrypt(AuthKey);

                if (strAuthKey == "Zenritix")
                {
                    string strPANCardImage = "http://media.example/backend/webservice/DefaultPics/pancard.png";
                    string strProfileImage = "http://media.example/backend/webservice/DefaultPics/profilepic.png";
                    DBHelper dbManager = new DBHelper();
                    dbManager.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    dbManager.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // Only the caller's id is sent. The procedure decides which rows qualify.
                    DataTable dtResult = dbManager.FillTable("Exec [uspUserFriend]  @OpType='GetRequestedUser',@UserId=" + UserId + "");

                    if (dtResult != null)
                    {
                        if (dtResult.Rows.Count > 0)
                        {
                            List<Education> lstAllEducation = new List<Education>();
                            List<Experience> lstAllExperience = new List<Experience>();

                            // Each row again costs two extra procedure calls for education and
                            // experience.
                            for (int j = 0; j < dtResult.Rows.Count; j++)
                            {
                                // New lists are created for each row, for the same reason as in
                                // SearchFriend.
                                lstAllEducation = new List<Education>();
                                lstAllExperience = new List<Experience>();


                                // Unlike SearchFriend, the per-user lookups here use the row's
                                // UserId column, not UserFriendId.
                                DataTable dtEducation = dbManager.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToInt32(dtResult.Rows[j]["UserId"]) + "");

                                if (dtEducation != null)
                                {
                                    if (dtEducation.Rows.Count > 0)
                                    {
                                        for (int i = 0; i < dtEducation.Rows.Count; i++)
                                        {
                                            Education objEducation = new Education();

                                            objEducation.DataId = Convert.ToInt32(dtEducation.Rows[i]["EducationId"]);

                                            objEducation.EducationId = Convert.ToInt32(dtEducation.Rows[i]["EducationId"]);
                                            objEducation.CollegeName = Convert.ToString(dtEducation.Rows[i]["CollegeName"]);
                                            objEducation.Degree = Convert.ToString(dtEducation.Rows[i]["Degree"]);
                                            objEducation.EndYear = Convert.ToString(dtEducation.Rows[i]["EndYear"]);
                                            objEducation.StartYear = Convert.ToString(dtEducation.Rows[i]["StartYear"]);

                                            lstAllEducation.Add(objEducation);
                                        }
                                    }
                                }


                                // Experience is keyed by the same UserId column as the education
                                // lookup above.
                                DataTable dtExperience = dbManager.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToInt32(dtResult.Rows[j]["UserId"]) + "");

                                if (dtExperience != null)
                                {
                                    if (dtExperience.Rows.Count > 0)
                                    {
                                        for (int i = 0; i < dtExperience.Rows.Count; i++)
                                        {
                                            Experience objExperience = new Experience();

                                            objExperience.DataId = Convert.ToInt32(dtExperience.Rows[i]["ExperienceId"]);

                                            objExperience.ExperienceId = Convert.ToInt32(dtExperience.Rows[i]["ExperienceId"]);
                                            objExperience.CompanyName = Convert.ToString(dtExperience.Rows[i]["CompanyName"]);
                                            objExperience.Location = Convert.ToString(dtExperience.Rows[i]["Location"]);
                                            objExperience.Position = Convert.ToString(dtExperience.Rows[i]["Position"]);
                                            objExperience.StartYear = Convert.ToString(dtExperience.Rows[i]["StartYear"]);
                                            objExperience.EndYear = Convert.ToString(dtExperience.Rows[i]["EndYear"]);
                                            objExperience.IsCurrent = Convert.ToString(dtExperience.Rows[i]["IsCurrent"]);

                                            lstAllExperience.Add(objExperience);
                                        }
                                    }
                                }


                                // Built from the same column set as SearchFriend, so a renamed
                                // column in either procedure result breaks both methods the same
                                // way.
                                lstFriend.Add(new Friend
                                {
                                    RequestStatus = Convert.ToInt32(dtResult.Rows[j]["RequestStatus"]),
                                    UserId = Convert.ToInt32(dtResult.Rows[j]["UserId"]),
                                    UserName = Convert.ToString(dtResult.Rows[j]["UserName"]),
                                    EmailId = Convert.ToString(dtResult.Rows[j]["EmailId"]),
                                    Password = GlobalFunctions.Decrypt(dtResult.Rows[j]["Password"].ToString()),
                                    BirthDate = Convert.ToString(dtResult.Rows[j]["BirthDate"]),
                                    Gender = Convert.ToString(dtResult.Rows[j]["Gender"]),
                                    UserType = Convert.ToString(dtResult.Rows[j]["UserType"]),
                                    AcTokenId = Convert.ToString(dtResult.Rows[j]["AcTokenId"]),
                                    RegisteredBy = Convert.ToString(dtResult.Rows[j]["RegisteredBy"]),
                                    ReferralCode = Convert.ToString(dtResult.Rows[j]["ReferralCode"]),
                                    ReferralUserId = Convert.ToInt64(dtResult.Rows[j]["ReferralUserId"]),
                                    IsCredited = Convert.ToInt32(dtResult.Rows[j]["IsCredited"]),
                                    WalletAmount = Convert.ToDecimal(dtResult.Rows[j]["WalletAmount"]),
                                    CreditAmount = Convert.ToDecimal(dtResult.Rows[j]["CreditAmount"]),
                                    MobileNo = Convert.ToString(dtResult.Rows[j]["MobileNo"]),
                                    OTP = Convert.ToString(dtResult.Rows[j]["OTP"]),
                                    IsOTPVerified = Convert.ToInt32(dtResult.Rows[j]["IsOTPVerified"]),
                                    IsEmailVerified = Convert.ToInt32(dtResult.Rows[j]["IsEmailVerified"]),
                                    ProfilePic = (string.IsNullOrEmpty(Convert.ToString(dtResult.Rows[j]["ProfilePic"])) ? strProfileImage : Convert.ToString(dtResult.Rows[j]["ProfilePic"])),
                                    Address = Convert.ToString(dtResult.Rows[j]["Address"]),
                                    Country = Convert.ToString(dtResult.Rows[j]["Country Name"]),
                                    State = Convert.ToString(dtResult.Rows[j]["State Name"]),
                                    City = Convert.ToString(dtResult.Rows[j]["City Name"]),
                                    PANNoName = Convert.ToString(dtResult.Rows[j]["PANNoName"]),
                                    PANNoStateName = Convert.ToString(dtResult.Rows[j]["PANNoState Name"]),
                                    PANNo = Convert.ToString(dtResult.Rows[j]["PANNo"]),
                                    PANCardImage = (string.IsNullOrEmpty(Convert.ToString(dtResult.Rows[j]["PANCardImage"])) ? strPANCardImage : Convert.ToString(dtResult.Rows[j]["PANCardImage"])),
                                    IsKYCVerified = Convert.ToInt32(dtResult.Rows[j]["IsKYCVerified"]),
                                    IsActive = Convert.ToInt32(dtResult.Rows[j]["IsActive"]),
                                    CreatedOn = Convert.ToString(dtResult.Rows[j]["CreatedOn"]),
                                    EndDate = Convert.ToString(dtResult.Rows[j]["EndDate"]),
                                    OnlineStatus = Convert.ToInt32(dtResult.Rows[j]["OnlineStatus"]),
                                    FriendsRights = Convert.ToInt32(dtResult.Rows[j]["FriendsRights"]),
                                    PairsRights = Convert.ToInt32(dtResult.Rows[j]["PairsRights"]),
                                    StasticsRights = Convert.ToInt32(dtResult.Rows[j]["StasticsRights"]),
                                    FriendsCount = Convert.ToInt32(dtResult.Rows[j]["FriendCount"]),
                                    PairsCount = Convert.ToInt32(dtResult.Rows[j]["PairCount"]),
                                    MusicSettings = Convert.ToInt32(dtResult.Rows[j]["MusicSettings"]),
                                    MicrophoneSettings = Convert.ToInt32(dtResult.Rows[j]["MicrophoneSettings"]),
                                    Message = "User Friend",
                                    Statistics = null,
                                    Education = lstAllEducation,
                                    Experience = lstAllExperience
                                });
                            }

                            // DataId is the first row's UserId, which depends on the procedure's
                            // row order.
                            JSONResult.DataId = Convert.ToInt32(dtResult.Rows[0]["UserId"]);
                            JSONResult.IsError = false;
                            JSONResult.ErrorNumber = 0;
                            JSONResult.Error = string.Empty;
                            JSONResult.DataConfirm_DataObject = lstFriend;
                        }
                    }
                }

                // With no rows or a wrong key, the pre-set not-found envelope is what gets
                // written.
                JavaScriptSerializer js = new JavaScriptSerializer();
                strFinalResult = js.Serialize(JSONResult);

                Context.Response.Write(strFinalResult);
            }
            catch (Exception ex)
            {
                // Catch logic identical to the other two methods. Exception text can reach the
                // client as the Error field.
                JSONResult = new DataConfirmation();
                int intErrorNumber = 0; string strError = string.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    intErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (intErrorNumber == 50000)
                    {
                        intErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        strError = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    intErrorNumber = 0;
                    strError = ex.Message;
                }

                // Replaces the constraint text with the short fixed message, as elsewhere.
                if (strError.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    strError = "Could not delete. Reference Exists.";

                JSONResult.DataId = 0;
                JSONResult.IsError = true;
                JSONResult.ErrorNumber = intErrorNumber;
                JSONResult.Error = strError;
                JSONResult.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                strFinalResult = js.Serialize(JSONResult);
                // Ends the request with the error JSON. Nothing is rethrown, so the HTTP call
                // itself completes normally.
                Context.Response.Write(strFinalResult);
            }
        }
    }
}
