/*
 * Serves four JSON web methods that read pair and mega-quiz data from the database and write a
 * serialized DataConfirmation envelope straight into the HTTP response instead of returning a
 * value. Each method decrypts the AuthKey and compares it with a fixed expected string. Only on a
 * match does it configure a new DBHelper from the "Conn" and "Provider" app settings and run its
 * queries. DataTable rows are copied field by field into model objects. Success, no data and
 * exceptions all produce the same envelope shape, told apart by IsError, ErrorNumber and Error,
 * and every catch block parses exception messages the same way.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Web.Services;
using System.Xml.Serialization;
using System.Configuration;
using System.Data;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Mail;
using Zenritix.Shared;
using Zenritix.BusinessAccess;

namespace WebService
{
    public partial class ZenritixData : System.Web.Services.WebService
    {
        // Get Requested Pair List
        [System.Web.Services.WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetRequestedPairList(string AuthKey, long UserId)
        {
            // Builds the pairs returned by the GetRequestedUser operation for UserId, each with
            // its members' full profiles. It does this with a chain of queries: one for the pairs,
            // then one per pair for its member ids, then one per member for the user row. For 3
            // pairs of 2 members each, that is 1 + 3 + 6 = 10 database round trips.
            string strJson = string.Empty;
            bool IsRecordFound = false;
            List<Pair> objModelList = new List<Pair>();
            // The envelope starts in the "No Record found." state, so an AuthKey mismatch, which
            // skips the whole data block, still serializes a well-formed error reply.
            DataConfirmation objConfirmationList = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                // The decrypted key must equal the expected string exactly. Any other value leaves
                // the preset error envelope untouched and runs no query.
                string strKey = GeneralClass.Decrypt(AuthKey);
                WebService.DBAccess.DBHelper objDBHelper = new WebService.DBAccess.DBHelper();
                JavaScriptSerializer js;
                if (strKey == "Zenritix")
                {
                    // If an app-setting key is missing, the indexer returns null, so ToString
                    // throws and the catch block reports that exception's message as Error.
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // Used as ProfilePic when the user's column is null or empty. Convert.ToString
                    // turns a database null into an empty string, so both cases reach this
                    // fallback.
                    string DefaultProfilePic = "http://quizapp.example/backend/webservice/DefaultPics/profilepic.png";
                    
                    // UserId is a long, so the concatenated value is digits only, with an optional
                    // leading minus sign.
                    DataTable dt = objDBHelper.FillTable("Exec [uspUserPair] @OpType = 'GetRequestedUser', @UserId1=" + UserId + "");

                    // A null or empty table leaves IsRecordFound false, which later selects the
                    // "No Record found." branch.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        IsRecordFound = true;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // A fresh member list is created for each pair, so a pair with no rows
                            // in tblUser_Pair_User is still added, with an empty pairUser list.
                            List<PairUser> pairUser = new List<PairUser>();

                            // Convert.ToInt32 throws on a database null. The same holds for every
                            // Convert.ToInt32, ToInt64 and ToDecimal below, so a null numeric
                            // column in any row ends the whole call in the catch block rather than
                            // skipping that row.
                            DataTable dt1 = objDBHelper.FillTable("Select UserId From tblUser_Pair_User Where UserPairId = " + Convert.ToInt32(dt.Rows[i]["UserPairId"]) + "");
                            if (dt1 != null && dt1.Rows.Count > 0)
                            {
                                for (int j = 0; j < dt1.Rows.Count; j++)
                                {
                                    // Only the first row of the user result is read. A member id
                                    // with no matching user row is skipped, so pairUser can hold
                                    // fewer entries than dt1 has rows.
                                    DataTable dt2 = objDBHelper.FillTable("exec uspUser @Optype='S', @UserId=" + dt1.Rows[j]["UserId"] + "");
                                    if (dt2 != null && dt2.Rows.Count > 0)
                                    {
                                        // The location columns are read by names that contain
                                        // spaces, such as "Country Name" and "PANNoState Name".
                                        // These must match the procedure's result column names
                                        // exactly, or the indexer throws.
                                        pairUser.Add(new PairUser()
                                        {
                                            DataId = Convert.ToInt32(dt2.Rows[0]["UserId"]),
                                            UserId = Convert.ToInt32(dt2.Rows[0]["UserId"]),
                                            UserName = Convert.ToString(dt2.Rows[0]["UserName"]),
                                            EmailId = Convert.ToString(dt2.Rows[0]["EmailId"]),
                                            Password = GlobalFunctions.Decrypt(dt2.Rows[0]["Password"].ToString()),
                                            BirthDate = Convert.ToString(dt2.Rows[0]["BirthDate"]),
                                            Gender = Convert.ToString(dt2.Rows[0]["Gender"]),
                                            UserType = Convert.ToString(dt2.Rows[0]["UserType"]),
                                            AcTokenId = Convert.ToString(dt2.Rows[0]["AcTokenId"]),

                                            RegisteredBy = Convert.ToString(dt2.Rows[0]["RegisteredBy"]),
                                            ReferralCode = Convert.ToString(dt2.Rows[0]["ReferralCode"]),
                                            ReferralUserId = Convert.ToInt64(dt2.Rows[0]["ReferralUserId"]),
                                            IsCredited = Convert.ToInt32(dt2.Rows[0]["IsCredited"]),
                                            WalletAmount = Convert.ToDecimal(dt2.Rows[0]["WalletAmount"]),
                                            CreditAmount = Convert.ToDecimal(dt2.Rows[0]["CreditAmount"]),

                                            MobileNo = Convert.ToString(dt2.Rows[0]["MobileNo"]),
                                            OTP = Convert.ToString(dt2.Rows[0]["OTP"]),
                                            IsOTPVerified = Convert.ToInt32(dt2.Rows[0]["IsOTPVerified"]),
                                            IsEmailVerified = Convert.ToInt32(dt2.Rows[0]["IsEmailVerified"]),
                                            ProfilePic = string.IsNullOrEmpty(Convert.ToString(dt2.Rows[0]["ProfilePic"])) ? DefaultProfilePic : Convert.ToString(dt2.Rows[0]["ProfilePic"]),
                                            Address = Convert.ToString(dt2.Rows[0]["Address"]),
                                            Country = Convert.ToString(dt2.Rows[0]["Country Name"]),
                                            State = Convert.ToString(dt2.Rows[0]["State Name"]),
                                            City = Convert.ToString(dt2.Rows[0]["City Name"]),
                                            PANNoName = Convert.ToString(dt2.Rows[0]["PANNoName"]),
                                            PANNoStateName = Convert.ToString(dt2.Rows[0]["PANNoState Name"]),
                                            PANNo = Convert.ToString(dt2.Rows[0]["PANNo"]),
                                            PANCardImage = string.IsNullOrEmpty(Convert.ToString(dt2.Rows[0]["PANCardImage"])) ? "" : Convert.ToString(dt2.Rows[0]["PANCardImage"]),

                                            IsKYCVerified = Convert.ToInt32(dt2.Rows[0]["IsKYCVerified"]),
                                            IsActive = Convert.ToInt32(dt2.Rows[0]["IsActive"]),
                                            CreatedOn = Convert.ToString(dt2.Rows[0]["CreatedOn"]),
                                            EndDate = Convert.ToString(dt2.Rows[0]["EndDate"]),
                                            OnlineStatus = Convert.ToInt32(dt2.Rows[0]["OnlineStatus"])
                                        });
                                    }
                                }
                            }
                            // The pair is appended only after all its members are collected.
                            // DataId and PairId both carry UserPairId.
                            objModelList.Add(new Pair()
                            {
                                DataId = Convert.ToInt32(dt.Rows[i]["UserPairId"]),
                                PairId = Convert.ToInt32(dt.Rows[i]["UserPairId"]),
                                PairName = Convert.ToString(dt.Rows[i]["PairName"]),
                                RequestStatus = Convert.ToInt32(dt.Rows[i]["RequestStatus"]),
                                CreatedBy = Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                                pairUser = pairUser
                            });
                        }
                    }
                    if (IsRecordFound == true)
                    {
                        // The envelope's DataId is the first returned pair's UserPairId, not a
                        // count of pairs.
                        objConfirmationList.DataId = Convert.ToInt32(dt.Rows[0]["UserPairId"]);
                        objConfirmationList.IsError = false;
                        objConfirmationList.ErrorNumber = 0;
                        objConfirmationList.Error = string.Empty;
                        objConfirmationList.DataConfirm_DataObject = objModelList;
                    }
                    else
                    {
                        objConfirmationList.DataId = 0;
                        objConfirmationList.IsError = true;
                        objConfirmationList.ErrorNumber = 999;
                        objConfirmationList.Error = "No Record found.";
                        objConfirmationList.DataConfirm_DataObject = null;
                    }                   
                }
                // Reached on both the matched and the mismatched key path. The method returns
                // void, so the JSON is written directly to Context.Response.
                js = new System.Web.Script.Serialization.JavaScriptSerializer();
                strJson = js.Serialize(objConfirmationList);
                Context.Response.Write(strJson);
            }
            catch (Exception ex)
            {
                // A fresh envelope replaces the one from the try block, so no partly filled result
                // list is serialized with the error.
                objConfirmationList = new DataConfirmation();
                int ErrorNumber = 0;
                string ErrorMessage = string.Empty;
                // Messages beginning "50000|" carry display text after the pipe. For example,
                // "50000|Pair already exists" gives ErrorNumber 50000 and Error "Pair already
                // exists". Only the second pipe-separated segment is kept, so any text after a
                // further pipe is dropped.
                if (ex.Message.StartsWith("50000|"))
                {
                    ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrorNumber == 50000)
                    {
                        ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]); ;
                        ErrorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    // Any other exception reports ErrorNumber 0 with the exception's message as it
                    // is.
                    ErrorNumber = 0;
                    ErrorMessage = ex.Message;
                }

                // A foreign-key conflict from a DELETE is reworded. The test is a substring search
                // on whichever message was chosen above.
                if (ErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorMessage = "Could not delete. Reference Exists.";

                objConfirmationList.DataId = 0;
                objConfirmationList.IsError = true;
                objConfirmationList.ErrorNumber = ErrorNumber;
                objConfirmationList.Error = ErrorMessage;
                objConfirmationList.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                strJson = js.Serialize(objConfirmationList);
                Context.Response.Write(strJson);
            }
        }

        // Search Pair List
        [System.Web.Services.WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void SearchPairList(string AuthKey, long UserId, string Search)
        {
            // Assembles pairs with full member profiles exactly as GetRequestedPairList does. The
            // difference is the source of the pairs: the SAll operation of uspUserPairSearch,
            // filtered by a PairName prefix, rather than pairs requested by one user.
            string strJson = string.Empty;
            bool IsRecordFound = false;
            List<Pair> objModelList = new List<Pair>();
            // As in GetRequestedPairList, this preset error envelope is what a key mismatch
            // serializes.
            DataConfirmation objConfirmationList = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                string strKey = GeneralClass.Decrypt(AuthKey);
                WebService.DBAccess.DBHelper objDBHelper = new WebService.DBAccess.DBHelper();
                JavaScriptSerializer js;
                // Only a key that decrypts to the expected string reaches the search; otherwise
                // the preset envelope is written at the end of the try block.
                if (strKey == "Zenritix")
                {
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    string DefaultProfilePic = "http://quizapp.example/backend/webservice/DefaultPics/profilepic.png";

                    // Each apostrophe becomes four because the text passes through two levels of
                    // SQL quoting. The command text's string literal halves four to two inside the
                    // @SearchBy value, where two apostrophes stand for one within that value's own
                    // quoted pattern. For example, O'Ne becomes O''''Ne here, O''Ne in the value,
                    // and matches names starting with O'Ne. A null Search becomes empty.
                    string SafeSearch = (Search ?? "").Replace("'", "''''");
                    // After the outer literal is unquoted, a Search of "ab" sends the @SearchBy
                    // value PairName like 'ab%', a prefix match. An empty Search leaves the bare
                    // pattern '%', which matches every non-null PairName.
                    DataTable dt = objDBHelper.FillTable("Exec [uspUserPairSearch] @OpType = 'SAll', @SearchBy= 'PairName like ''" + SafeSearch + "%'''");

                    // No matches leaves IsRecordFound false, so the reply is the 999 "No Record
                    // found." envelope.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        IsRecordFound = true;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            List<PairUser> pairUser = new List<PairUser>();

                            // Member lookups repeat for every matched pair, so a short or empty
                            // prefix that matches many pairs multiplies the number of queries.
                            DataTable dt1 = objDBHelper.FillTable("Select UserId From tblUser_Pair_User Where UserPairId = " + Convert.ToInt32(dt.Rows[i]["UserPairId"]) + "");
                            if (dt1 != null && dt1.Rows.Count > 0)
                            {
                                for (int j = 0; j < dt1.Rows.Count; j++)
                                {
                                    // As in the requested-pair list, only the first user row is
                                    // used, and a member without a user row is left out of
                                    // pairUser.
                                    DataTable dt2 = objDBHelper.FillTable("exec uspUser @Optype='S', @UserId=" + dt1.Rows[j]["UserId"] + "");
                                    if (dt2 != null && dt2.Rows.Count > 0)
                                    {
                                        pairUser.Add(new PairUser()
                                        {
                                            DataId = Convert.ToInt32(dt2.Rows[0]["UserId"]),
                                            UserId = Convert.ToInt32(dt2.Rows[0]["UserId"]),
                                            UserName = Convert.ToString(dt2.Rows[0]["UserName"]),
                                            EmailId = Convert.ToString(dt2.Rows[0]["EmailId"]),
                                            Password = GlobalFunctions.Decrypt(dt2.Rows[0]["Password"].ToString()),
                                            BirthDate = Convert.ToString(dt2.Rows[0]["BirthDate"]),
                                            Gender = Convert.ToString(dt2.Rows[0]["Gender"]),
                                            UserType = Convert.ToString(dt2.Rows[0]["UserType"]),
                                            AcTokenId = Convert.ToString(dt2.Rows[0]["AcTokenId"]),

                                            RegisteredBy = Convert.ToString(dt2.Rows[0]["RegisteredBy"]),
                                            ReferralCode = Convert.ToString(dt2.Rows[0]["ReferralCode"]),
                                            ReferralUserId = Convert.ToInt64(dt2.Rows[0]["ReferralUserId"]),
                                            IsCredited = Convert.ToInt32(dt2.Rows[0]["IsCredited"]),
                                            WalletAmount = Convert.ToDecimal(dt2.Rows[0]["WalletAmount"]),
                                            CreditAmount = Convert.ToDecimal(dt2.Rows[0]["CreditAmount"]),

                                            MobileNo = Convert.ToString(dt2.Rows[0]["MobileNo"]),
                                            OTP = Convert.ToString(dt2.Rows[0]["OTP"]),
                                            IsOTPVerified = Convert.ToInt32(dt2.Rows[0]["IsOTPVerified"]),
                                            IsEmailVerified = Convert.ToInt32(dt2.Rows[0]["IsEmailVerified"]),
                                            ProfilePic = string.IsNullOrEmpty(Convert.ToString(dt2.Rows[0]["ProfilePic"])) ? DefaultProfilePic : Convert.ToString(dt2.Rows[0]["ProfilePic"]),
                                            Address = Convert.ToString(dt2.Rows[0]["Address"]),
                                            Country = Convert.ToString(dt2.Rows[0]["Country Name"]),
                                            State = Convert.ToString(dt2.Rows[0]["State Name"]),
                                            City = Convert.ToString(dt2.Rows[0]["City Name"]),
                                            PANNoName = Convert.ToString(dt2.Rows[0]["PANNoName"]),
                                            PANNoStateName = Convert.ToString(dt2.Rows[0]["PANNoState Name"]),
                                            PANNo = Convert.ToString(dt2.Rows[0]["PANNo"]),
                                            PANCardImage = string.IsNullOrEmpty(Convert.ToString(dt2.Rows[0]["PANCardImage"])) ? "" : Convert.ToString(dt2.Rows[0]["PANCardImage"]),

                                            IsKYCVerified = Convert.ToInt32(dt2.Rows[0]["IsKYCVerified"]),
                                            IsActive = Convert.ToInt32(dt2.Rows[0]["IsActive"]),
                                            CreatedOn = Convert.ToString(dt2.Rows[0]["CreatedOn"]),
                                            EndDate = Convert.ToString(dt2.Rows[0]["EndDate"]),
                                            OnlineStatus = Convert.ToInt32(dt2.Rows[0]["OnlineStatus"])
                                        });
                                    }
                                }
                            }
                            // Each matched pair is added even when none of its members resolved to
                            // a user row.
                            objModelList.Add(new Pair()
                            {
                                DataId = Convert.ToInt32(dt.Rows[i]["UserPairId"]),
                                PairId = Convert.ToInt32(dt.Rows[i]["UserPairId"]),
                                PairName = Convert.ToString(dt.Rows[i]["PairName"]),
                                RequestStatus = Convert.ToInt32(dt.Rows[i]["RequestStatus"]),
                                CreatedBy = Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                                pairUser = pairUser
                            });
                        }
                    }
                    if (IsRecordFound == true)
                    {
                        // DataId is taken from the first row in result order, so it depends on the
                        // ordering the search procedure returns.
                        objConfirmationList.DataId = Convert.ToInt32(dt.Rows[0]["UserPairId"]);
                        objConfirmationList.IsError = false;
                        objConfirmationList.ErrorNumber = 0;
                        objConfirmationList.Error = string.Empty;
                        objConfirmationList.DataConfirm_DataObject = objModelList;
                    }
                    else
                    {
                        objConfirmationList.DataId = 0;
                        objConfirmationList.IsError = true;
                        objConfirmationList.ErrorNumber = 999;
                        objConfirmationList.Error = "No Record found.";
                        objConfirmationList.DataConfirm_DataObject = null;
                    }                    
                }
                // The serializer writes the success, no-match or key-mismatch envelope straight to
                // the response.
                js = new System.Web.Script.Serialization.JavaScriptSerializer();
                strJson = js.Serialize(objConfirmationList);
                Context.Response.Write(strJson);
            }
            catch (Exception ex)
            {
                // The catch path rebuilds the envelope from scratch, exactly as in
                // GetRequestedPairList.
                objConfirmationList = new DataConfirmation();
                int ErrorNumber = 0;
                string ErrorMessage = string.Empty;
                // The "50000|" prefix selects pipe splitting: ErrorNumber becomes 50000 and Error
                // becomes the text between the first and second pipe.
                if (ex.Message.StartsWith("50000|"))
                {
                    ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrorNumber == 50000)
                    {
                        ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]); ;
                        ErrorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrorNumber = 0;
                    ErrorMessage = ex.Message;
                }

                // This rewording applies only when the chosen message contains the quoted
                // DELETE-conflict text; other messages pass through unchanged.
                if (ErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorMessage = "Could not delete. Reference Exists.";

                objConfirmationList.DataId = 0;
                objConfirmationList.IsError = true;
                objConfirmationList.ErrorNumber = ErrorNumber;
                objConfirmationList.Error = ErrorMessage;
                objConfirmationList.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                strJson = js.Serialize(objConfirmationList);
                Context.Response.Write(strJson);
            }
        }

        // Get Mega Quiz
        [System.Web.Services.WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetMegaQuiz(string AuthKey, long Category, int QuizType)
        {
            // Returns one MegaQuiz object for a Category, holding two lists. UpcomingMegaQuiz
            // holds quizzes that are not completed and match QuizType; CompletedMegaQuiz holds
            // completed quizzes of that Category. Both lists come from uspMegaQuizSearch, with
            // different SearchBy text.
            string strJson = string.Empty;
            bool IsRecordFound = false;
            MegaQuiz objMegaQuiz = new MegaQuiz();
            DataConfirmation objConfirmationList = new DataConfirmation();
            try
            {
                string strKey = GeneralClass.Decrypt(AuthKey);
                WebService.DBAccess.DBHelper objDBHelper = new WebService.DBAccess.DBHelper();
                JavaScriptSerializer js;
                if (strKey == "Zenritix")
                {
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // IsRecordFound is set before any query runs. An authenticated call therefore
                    // always replies with success and DataId 1, even when both lists are empty;
                    // only a key mismatch produces "No Record found."
                    IsRecordFound = true;

                    List<UpcomingMegaQuiz> UpcomingMegaQuiz = new List<UpcomingMegaQuiz>();
                    List<CompletedMegaQuiz> CompletedMegaQuiz = new List<CompletedMegaQuiz>();

                    // The date term moves StartDate by the gap between the current year and its
                    // own year, then compares the moved date's year with the current year. A quiz
                    // starting three years ago is moved three years ahead, and its year then
                    // equals the current one. The other terms restrict rows to this Category and
                    // QuizType and leave out rows whose IsCompleted is 1.
                    DataTable dt = objDBHelper.FillTable("Exec uspMegaQuizSearch @SearchBy='DATEPART( Year, DATEADD( Year, DATEPART( Year, GETDATE()) - DATEPART( Year, StartDate), StartDate))= DATEPART(Year, GETDATE()) and Category = " + Category + " and IsCompleted <> 1 and QuizType=" + QuizType + "'");

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // EntryFee is read as a decimal, while WinningAmount and TotalWinner
                            // are kept as strings. A null EntryFee or IsActive throws and ends the
                            // call in the catch block.
                            UpcomingMegaQuiz.Add(new UpcomingMegaQuiz()
                            {
                                DataId = Convert.ToInt32(dt.Rows[i]["MegaQuizId"]),
                                MegaQuizId = Convert.ToInt32(dt.Rows[i]["MegaQuizId"]),
                                MegaQuizName = Convert.ToString(dt.Rows[i]["MegaQuizName"]),
                                StartDate = Convert.ToString(dt.Rows[i]["StartDate"]),
                                StartTime = Convert.ToString(dt.Rows[i]["StartTime"]),

                                Rules = Convert.ToString(dt.Rows[i]["Rules"]),
                                QuizType = Convert.ToString(dt.Rows[i]["QuizType"]),
                                WinningAmount = Convert.ToString(dt.Rows[i]["WinningAmount"]),
                                EntryFee = Convert.ToDecimal(dt.Rows[i]["EntryFee"]),

                                IsActive = Convert.ToInt32(dt.Rows[i]["IsActive"]),
                                TotalWinner = Convert.ToString(dt.Rows[i]["TotalWinner"])
                            });
                        }
                    }

                    // The completed list filters only on Category and IsCompleted = 1. Unlike the
                    // upcoming list, it spans every QuizType and has no date condition.
                    DataTable dt1 = objDBHelper.FillTable("Exec uspMegaQuizSearch @SearchBy='Category=" + Category + " and IsCompleted=1'");
                    if (dt1 != null && dt1.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt1.Rows.Count; i++)
                        {
                            // Completed rows are mapped with the same column set as upcoming rows,
                            // so both result shapes must supply every column read here.
                            CompletedMegaQuiz.Add(new CompletedMegaQuiz()
                            {
                                DataId = Convert.ToInt32(dt1.Rows[i]["MegaQuizId"]),
                                MegaQuizId = Convert.ToInt32(dt1.Rows[i]["MegaQuizId"]),
                                MegaQuizName = Convert.ToString(dt1.Rows[i]["MegaQuizName"]),
                                StartDate = Convert.ToString(dt1.Rows[i]["StartDate"]),
                                StartTime = Convert.ToString(dt1.Rows[i]["StartTime"]),

                                Rules = Convert.ToString(dt1.Rows[i]["Rules"]),
                                QuizType = Convert.ToString(dt1.Rows[i]["QuizType"]),
                                WinningAmount = Convert.ToString(dt1.Rows[i]["WinningAmount"]),
                                EntryFee = Convert.ToDecimal(dt1.Rows[i]["EntryFee"]),

                                IsActive = Convert.ToInt32(dt1.Rows[i]["IsActive"]),
                                TotalWinner = Convert.ToString(dt1.Rows[i]["TotalWinner"])
                            });
                        }
                    }
                    // Category is echoed back as received. The lists are attached even when empty,
                    // so the client gets empty arrays rather than null.
                    objMegaQuiz.Category = Category;
                    objMegaQuiz.UpcomingMegaQuiz = UpcomingMegaQuiz;
                    objMegaQuiz.CompletedMegaQuiz = CompletedMegaQuiz;

                }

                js = new System.Web.Script.Serialization.JavaScriptSerializer();
                if (IsRecordFound == true)
                {
                    // DataId is a fixed 1 on success, not an id from the data.
                    objConfirmationList.DataId = 1;
                    objConfirmationList.IsError = false;
                    objConfirmationList.ErrorNumber = 0;
                    objConfirmationList.Error = string.Empty;
                    objConfirmationList.DataConfirm_DataObject = objMegaQuiz;
                    strJson = js.Serialize(objConfirmationList);
                }
                else
                {
                    // This branch is reached only when the key check failed, since any matched key
                    // has already set IsRecordFound.
                    objConfirmationList.DataId = 0;
                    objConfirmationList.IsError = true;
                    objConfirmationList.ErrorNumber = 999;
                    objConfirmationList.Error = "No Record found.";
                    objConfirmationList.DataConfirm_DataObject = null;
                    strJson = js.Serialize(objConfirmationList);
                }
                // A single write covers both branches; the envelope was serialized inside
                // whichever branch ran.
                Context.Response.Write(strJson);
            }
            catch (Exception ex)
            {
                // The error envelope replaces objConfirmationList, so a MegaQuiz filled before the
                // failure is not sent.
                objConfirmationList = new DataConfirmation();
                int ErrorNumber = 0;
                string ErrorMessage = string.Empty;
                // The same "50000|" convention applies: ErrorNumber 50000 and the second pipe
                // segment as Error. Otherwise ErrorNumber is 0 and Error is the full message.
                if (ex.Message.StartsWith("50000|"))
                {
                    ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrorNumber == 50000)
                    {
                        ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]); ;
                        ErrorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrorNumber = 0;
                    ErrorMessage = ex.Message;
                }

                // Only messages containing the DELETE reference-conflict text are reworded.
                if (ErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorMessage = "Could not delete. Reference Exists.";

                objConfirmationList.DataId = 0;
                objConfirmationList.IsError = true;
                objConfirmationList.ErrorNumber = ErrorNumber;
                objConfirmationList.Error = ErrorMessage;
                objConfirmationList.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                strJson = js.Serialize(objConfirmationList);
                Context.Response.Write(strJson);
            }
        }

        // Get Mega Quiz Winner
        [System.Web.Services.WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetMegaQuizWinner(string AuthKey, long MegaQuizId)
        {
            // Lists the prize rows of one mega quiz, each turned into a labelled amount. Unlike
            // GetMegaQuiz, an empty result here yields the 999 "No Record found." envelope.
            string strJson = string.Empty;
            bool IsRecordFound = false;
            List<MegaQuizWinner> objModelList = new List<MegaQuizWinner>();
            DataConfirmation objConfirmationList = new DataConfirmation();
            try
            {
                string strKey = GeneralClass.Decrypt(AuthKey);
                WebService.DBAccess.DBHelper objDBHelper = new WebService.DBAccess.DBHelper();
                JavaScriptSerializer js;
                if (strKey == "Zenritix")
                {
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // MegaQuizId is a long, so the SearchBy predicate receives digits only, with
                    // an optional leading minus sign.
                    DataTable dt = objDBHelper.FillTable("Exec uspMegaQuizWinnerSearch @SearchBy='MegaQuizId = " + MegaQuizId + "'");
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        IsRecordFound = true;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // WinnerPriceId becomes a display label with "Winner " in front, so a
                            // stored 2 is sent as "Winner 2". WinnerPrice stays a decimal and
                            // throws on a database null.
                            objModelList.Add(new MegaQuizWinner()
                            {
                                DataId = Convert.ToInt32(dt.Rows[i]["MegaQuizWinnerId"]),
                                MegaQuizWinnerId = Convert.ToInt32(dt.Rows[i]["MegaQuizWinnerId"]),
                                WinnerPriceId = "Winner "+ Convert.ToString(dt.Rows[i]["WinnerPriceId"]),
                                WinnerPrice = Convert.ToDecimal(dt.Rows[i]["WinnerPrice"])
                            });
                        }
                    }
                }
                js = new System.Web.Script.Serialization.JavaScriptSerializer();
                // IsRecordFound is true only when the winner query returned at least one row.
                if (IsRecordFound == true)
                {
                    // As in GetMegaQuiz, a successful reply always carries DataId 1.
                    objConfirmationList.DataId = 1;
                    objConfirmationList.IsError = false;
                    objConfirmationList.ErrorNumber = 0;
                    objConfirmationList.Error = string.Empty;
                    objConfirmationList.DataConfirm_DataObject = objModelList;
                    strJson = js.Serialize(objConfirmationList);
                }
                else
                {
                    // Covers both a key mismatch and a quiz with no winner rows; the client cannot
                    // tell these two cases apart.
                    objConfirmationList.DataId = 0;
                    objConfirmationList.IsError = true;
                    objConfirmationList.ErrorNumber = 999;
                    objConfirmationList.Error = "No Record found.";
                    objConfirmationList.DataConfirm_DataObject = null;
                    strJson = js.Serialize(objConfirmationList);
                }
                Context.Response.Write(strJson);
            }
            catch (Exception ex)
            {
                // A new envelope is built so the partly filled winner list is dropped.
                objConfirmationList = new DataConfirmation();
                int ErrorNumber = 0;
                string ErrorMessage = string.Empty;
                // Pipe splitting applies only to messages starting "50000|". For example,
                // "50000|Quiz not found" gives ErrorNumber 50000 and Error "Quiz not found".
                if (ex.Message.StartsWith("50000|"))
                {
                    ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrorNumber == 50000)
                    {
                        ErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]); ;
                        ErrorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrorNumber = 0;
                    ErrorMessage = ex.Message;
                }

                // The DELETE reference-conflict text is reworded here too, although this method
                // runs only a read query.
                if (ErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrorMessage = "Could not delete. Reference Exists.";
                objConfirmationList.DataId = 0;
                objConfirmationList.IsError = true;
                objConfirmationList.ErrorNumber = ErrorNumber;
                objConfirmationList.Error = ErrorMessage;
                objConfirmationList.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                strJson = js.Serialize(objConfirmationList);
                Context.Response.Write(strJson);
            }
        }
    }
}
