/*
 * Exposes JSON web methods that return quiz types, record a user deposit, pick a random user and
 * add a work-experience entry, each answering with a DataConfirmation envelope written straight to
 * the HTTP response. Every method decrypts AuthKey with GeneralClass.Decrypt and touches the
 * database only when the result equals the expected literal; otherwise it falls through to the
 * same "No Record found." reply that an empty result gives. Connection string and provider come
 * from the Conn and Provider app settings on each call, and DBHelper.FillTable runs a concatenated
 * Exec statement. The user-returning methods build a full User from the first proc's row, then
 * issue two more queries for education and experience rows. Failures are caught per method and
 * turned into an error envelope whose number and text are parsed from a pipe-separated exception
 * message.
 */
using Zenritix.BusinessAccess;
using Zenritix.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Configuration;
using System.Data;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebService.DBAccess;

namespace WebService
{
    /// <summary>
    /// Summary description for ZenritixData
    /// </summary>
    public partial class ZenritixData : System.Web.Services.WebService
    {
        #region Quiz Type
        /// <summary>
        /// Returns every quiz type for one category as a list of QuizType objects. The reply is
        /// always a single JSON DataConfirmation written to Context.Response rather than a return
        /// value, so callers must read the response body. An empty category and a wrong AuthKey
        /// give the same reply: DataId 0, IsError true, ErrorNumber 999.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void GetQuizType(string AuthKey, int Category)
        {
            string JsonString = string.Empty;
            bool IsRecord = false;
            // Filled only inside the key check, so it stays empty when the key does not match, and
            // IsRecord then stays false.
            List<QuizType> objQuizTypes = new List<QuizType>();
            DataConfirmation objDataConfirm = new DataConfirmation();
            try
            {
                // The decrypted text is compared to a fixed literal below. A key that decrypts to
                // anything else skips the database entirely but still reaches the serialization
                // step.
                string key = GeneralClass.Decrypt(AuthKey);

                DBHelper dbhelper = new WebService.DBAccess.DBHelper();
                if (key == "Zenritix")
                {
                    // Both settings are read on every request. A missing key makes AppSettings
                    // return null, and ToString then throws, which is reported through the catch
                    // block with ErrorNumber 0.
                    dbhelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    dbhelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // Category is an int, so only digits or a minus sign can reach the Exec text.
                    // For example, Category 3 produces "@Category=3".
                    string q = "Exec [uspQuizType] @OpType = 'GetData',@Category=" + Category + "";
                    DataTable Result = dbhelper.FillTable(q);

                    // IsRecord is set inside the loop body, so it becomes true exactly when at
                    // least one row comes back. Zero rows leave it false and lead to the 999
                    // reply.
                    for (int Cnt = 0; Cnt < Result.Rows.Count; Cnt++)
                    {
                        IsRecord = true;
                        // DataId and QuizTypeId are both taken from the QuizTypeId column, so a
                        // client can key on either. Prices and the interval are sent as strings
                        // via Convert.ToString, which turns DBNull into an empty string.
                        objQuizTypes.Add(new QuizType
                        {
                            DataId = Convert.ToInt32(Result.Rows[Cnt]["QuizTypeId"]),
                            QuizTypeId = Convert.ToInt32(Result.Rows[Cnt]["QuizTypeId"]),
                            QuizTypeName = Convert.ToString(Result.Rows[Cnt]["QuizTypeName"]),
                            QuizPrice = Convert.ToString(Result.Rows[Cnt]["QuizPrice"]),
                            QuizWinningPrice = Convert.ToString(Result.Rows[Cnt]["QuizWinningPrice"]),
                            IntervalSecond = Convert.ToString(Result.Rows[Cnt]["IntervalSecond"])
                        });
                    }
                }
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                // DataId 1 marks success in this method. The other user methods below put the user
                // id there instead.
                if (IsRecord)
                {
                    objDataConfirm.DataId = 1;
                    objDataConfirm.IsError = false;
                    objDataConfirm.ErrorNumber = 0;
                    objDataConfirm.Error = string.Empty;
                    objDataConfirm.DataConfirm_DataObject = objQuizTypes;
                    JsonString = js.Serialize(objDataConfirm);
                }
                else
                {
                    // Reached both when the proc returned no rows and when the AuthKey did not
                    // decrypt to the expected value; the envelope does not tell these cases apart.
                    objDataConfirm.DataId = 0;
                    objDataConfirm.IsError = true;
                    objDataConfirm.ErrorNumber = 999;
                    objDataConfirm.Error = "No Record found.";
                    objDataConfirm.DataConfirm_DataObject = null;
                    JsonString = js.Serialize(objDataConfirm);
                }
                // The JSON is written directly, and the method returns void. The ScriptMethod JSON
                // format has no wrapper to add around this text.
                Context.Response.Write(JsonString);
            }
            catch (Exception ex)
            {
                // A new envelope is built so that no partial state from the try block leaks into
                // the error reply.
                objDataConfirm = new DataConfirmation();
                int errorNumber = 0;
                string errorMessage = string.Empty;
                // Expects a "50000|text" message from the database layer. For example,
                // "50000|Category closed" gives ErrorNumber 50000 and Error "Category closed",
                // because the code reads segment 0 as the number and segment 1 as the text.
                if (ex.Message.StartsWith("50000|"))
                {
                    errorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (errorNumber == 50000)
                    {
                        errorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        errorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    // Any other exception passes its raw message to the client with ErrorNumber 0.
                    errorNumber = 0;
                    errorMessage = ex.Message;
                }
                // The foreign-key delete message from the server is swapped for a short fixed
                // text. The check is a substring search, so it also matches when that text sits
                // inside a longer message.
                if (errorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    errorMessage = "Could not delete. Reference Exists.";
                objDataConfirm.DataId = 0;
                objDataConfirm.IsError = true;
                objDataConfirm.ErrorNumber = errorNumber;
                objDataConfirm.Error = errorMessage;
                objDataConfirm.DataConfirm_DataObject = null;
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                JsonString = js.Serialize(objDataConfirm);
                // The error reply goes out through the same Response.Write path as success, so the
                // HTTP status is not changed here.
                Context.Response.Write(JsonString);
            }
        }
        #endregion

        /// <summary>
        /// Runs uspDeposit with OpType 'I' for a user and an amount, then returns the user row the
        /// proc sends back, with that user's education and experience lists attached. The amount is
        /// appended to the Exec text using decimal's default ToString, so the literal the proc
        /// receives follows the server's current culture formatting.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void Individual_EntryFee(string AuthKey, int UserId, decimal CashAmount)
        {
            // Used whenever the ProfilePic column is null or empty, so clients always receive some
            // picture URL.
            string sDefaultProfile = "http://media.example/backend/webservice/DefaultPics/profilepic.png";
            string JsonString = string.Empty;
            bool IsRecord = false;
            User objUser = new User();
            DataConfirmation objDataConfirm = new DataConfirmation();
            try
            {
                string key = GeneralClass.Decrypt(AuthKey);
                DBHelper dbhelper = new WebService.DBAccess.DBHelper();
                if (key == "Zenritix")
                {
                    dbhelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    dbhelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();


                    // Both values are numeric parameters. For example, UserId 42 and CashAmount
                    // 150.50 produce "@UserId = 42, @CashAmount = 150.50, @OpType = 'I'" under a
                    // culture that uses a dot as the decimal separator.
                    string q = "Exec [dbo].[uspDeposit] @UserId = " + UserId + ", @CashAmount = " + CashAmount + ", @OpType = 'I'";
                    DataTable Result = dbhelper.FillTable(q);

                    // Only row 0 is read. Any extra rows the proc returns are ignored, and a null
                    // or empty table leads to the 999 reply.
                    if (Result != null && Result.Rows.Count > 0)
                    {
                        IsRecord = true;

                        objUser.DataId = Convert.ToInt32(Result.Rows[0]["UserId"]);
                        objUser.UserId = Convert.ToInt32(Result.Rows[0]["UserId"]);
                        objUser.UserName = Convert.ToString(Result.Rows[0]["UserName"]);
                        objUser.EmailId = Convert.ToString(Result.Rows[0]["EmailId"]);
                        // The stored Password column is passed through GlobalFunctions.Decrypt,
                        // and the output is placed on the User that gets serialized into the
                        // response.
                        objUser.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(Result.Rows[0]["Password"].ToString());
                        objUser.BirthDate = Convert.ToString(Result.Rows[0]["BirthDate"]);
                        objUser.Gender = Convert.ToString(Result.Rows[0]["Gender"]);
                        objUser.UserType = Convert.ToString(Result.Rows[0]["UserType"]);
                        objUser.AcTokenId = Convert.ToString(Result.Rows[0]["AcTokenId"]);
                        objUser.RegisteredBy = Convert.ToString(Result.Rows[0]["RegisteredBy"]);
                        objUser.ReferralCode = Convert.ToString(Result.Rows[0]["ReferralCode"]);
                        // Convert.ToInt64 and the other numeric conversions below throw on DBNull.
                        // Such a row ends up in the catch block instead of producing a partial
                        // user.
                        objUser.ReferralUserId = Convert.ToInt64(Result.Rows[0]["ReferralUserId"]);
                        objUser.IsCredited = Convert.ToInt32(Result.Rows[0]["IsCredited"]);
                        objUser.WalletAmount = Convert.ToDecimal(Result.Rows[0]["WalletAmount"]);
                        objUser.CreditAmount = Convert.ToDecimal(Result.Rows[0]["CreditAmount"]);
                        objUser.MobileNo = Convert.ToString(Result.Rows[0]["MobileNo"]);
                        objUser.OTP = Convert.ToString(Result.Rows[0]["OTP"]);
                        objUser.IsOTPVerified = Convert.ToInt32(Result.Rows[0]["IsOTPVerified"]);
                        objUser.IsEmailVerified = Convert.ToInt32(Result.Rows[0]["IsEmailVerified"]);
                        // Convert.ToString turns DBNull into an empty string, so both NULL and ''
                        // fall back to the default picture.
                        objUser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(Result.Rows[0]["ProfilePic"])) ?
                                                                        sDefaultProfile : Convert.ToString(Result.Rows[0]["ProfilePic"]);
                        objUser.Address = Convert.ToString(Result.Rows[0]["Address"]);
                        objUser.Country = Convert.ToString(Result.Rows[0]["Country Name"]);
                        objUser.State = Convert.ToString(Result.Rows[0]["State Name"]);
                        objUser.City = Convert.ToString(Result.Rows[0]["City Name"]);
                        objUser.PANNoName = Convert.ToString(Result.Rows[0]["PANNoName"]);
                        objUser.PANNoStateName = Convert.ToString(Result.Rows[0]["PANNoState Name"]);
                        objUser.PANNo = Convert.ToString(Result.Rows[0]["PANNo"]);
                        // Both branches give the column's string form, because Convert.ToString
                        // already maps DBNull to an empty string. The field therefore ends up
                        // either empty or holding the stored value.
                        objUser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(Result.Rows[0]["PANCardImage"])) ?
                                                                                                "" : Convert.ToString(Result.Rows[0]["PANCardImage"]);
                        objUser.IsKYCVerified = Convert.ToInt32(Result.Rows[0]["IsKYCVerified"]);
                        objUser.IsActive = Convert.ToInt32(Result.Rows[0]["IsActive"]);
                        objUser.CreatedOn = Convert.ToString(Result.Rows[0]["CreatedOn"]);
                        objUser.EndDate = Convert.ToString(Result.Rows[0]["EndDate"]);
                        objUser.OnlineStatus = Convert.ToInt32(Result.Rows[0]["OnlineStatus"]);
                        objUser.FriendsCount = Convert.ToInt32(Result.Rows[0]["FriendCount"]);
                        objUser.PairsCount = Convert.ToInt32(Result.Rows[0]["PairCount"]);
                        objUser.FriendsRights = Convert.ToInt32(Result.Rows[0]["FriendsRights"]);
                        objUser.PairsRights = Convert.ToInt32(Result.Rows[0]["PairsRights"]);
                        objUser.StasticsRights = Convert.ToInt32(Result.Rows[0]["StasticsRights"]);
                        objUser.MusicSettings = Convert.ToInt32(Result.Rows[0]["MusicSettings"]);
                        objUser.MicrophoneSettings = Convert.ToInt32(Result.Rows[0]["MicrophoneSettings"]);
                        // This fixed text is sent to the client as part of the user object.
                        objUser.Message = "User SignIn Successfully";
                        // An empty array rather than null, so the serializer emits "Statistics":[]
                        // for this user.
                        objUser.Statistics = new Statistics[0];

                        // A second round trip that uses the UserId from the deposit result, not
                        // the UserId argument. It runs on the same DBHelper, whose connection
                        // settings were already set above.
                        DataTable objEdu = dbhelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(Result.Rows[0]["UserId"]) + "");
                        // The array is sized from the row count before filling, so index Cnt lines
                        // up with the row order. Zero rows give an empty array, which serializes
                        // as [].
                        objUser.Education = new Education[objEdu.Rows.Count];
                        if (objEdu != null && objEdu.Rows.Count > 0)
                        {
                            for (int Cnt = 0; Cnt < objEdu.Rows.Count; Cnt++)
                            {
                                Education objEducation = new Education();
                                objEducation.DataId = Convert.ToInt32(objEdu.Rows[Cnt]["EducationId"]);
                                objEducation.EducationId = Convert.ToInt32(objEdu.Rows[Cnt]["EducationId"]);
                                objEducation.CollegeName = Convert.ToString(objEdu.Rows[Cnt]["CollegeName"]);
                                objEducation.Degree = Convert.ToString(objEdu.Rows[Cnt]["Degree"]);
                                objEducation.EndYear = Convert.ToString(objEdu.Rows[Cnt]["EndYear"]);
                                objEducation.StartYear = Convert.ToString(objEdu.Rows[Cnt]["StartYear"]);
                                // Each row becomes its own Education instance. DataId mirrors
                                // EducationId, following the same pattern as the user and quiz
                                // types.
                                objUser.Education[Cnt] = objEducation;

                            }
                        }


                        // Same pattern as the education lookup: a third query keyed by the
                        // returned UserId, with rows copied by index into a pre-sized array.
                        DataTable objExper = dbhelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(Result.Rows[0]["UserId"]) + "");
                        objUser.Experience = new Experience[objExper.Rows.Count];
                        if (objExper != null && objExper.Rows.Count > 0)
                        {
                            for (int Cnt = 0; Cnt < objExper.Rows.Count; Cnt++)
                            {
                                Experience objExperience = new Experience();
                                objExperience.DataId = Convert.ToInt32(objExper.Rows[Cnt]["ExperienceId"]);
                                objExperience.ExperienceId = Convert.ToInt32(objExper.Rows[Cnt]["ExperienceId"]);
                                objExperience.CompanyName = Convert.ToString(objExper.Rows[Cnt]["CompanyName"]);
                                objExperience.Location = Convert.ToString(objExper.Rows[Cnt]["Location"]);
                                objExperience.Position = Convert.ToString(objExper.Rows[Cnt]["Position"]);
                                objExperience.StartYear = Convert.ToString(objExper.Rows[Cnt]["StartYear"]);
                                objExperience.EndYear = Convert.ToString(objExper.Rows[Cnt]["EndYear"]);
                                // IsCurrent is sent as the string form of the column, not as a
                                // number or boolean.
                                objExperience.IsCurrent = Convert.ToString(objExper.Rows[Cnt]["IsCurrent"]);
                                objUser.Experience[Cnt] = objExperience;

                            }
                        }

                    }
                }
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                // On success, DataId is 1 rather than the user id, unlike GetRandomUser and
                // AddExperience.
                if (IsRecord)
                {
                    objDataConfirm.DataId = 1;
                    objDataConfirm.IsError = false;
                    objDataConfirm.ErrorNumber = 0;
                    objDataConfirm.Error = string.Empty;
                    objDataConfirm.DataConfirm_DataObject = objUser;
                    JsonString = js.Serialize(objDataConfirm);
                }
                else
                {
                    objDataConfirm.DataId = 0;
                    objDataConfirm.IsError = true;
                    objDataConfirm.ErrorNumber = 999;
                    objDataConfirm.Error = "No Record found.";
                    objDataConfirm.DataConfirm_DataObject = null;
                    JsonString = js.Serialize(objDataConfirm);
                }
                // Success and the no-record reply both keep the DataConfirm_DataObject property
                // name. Only the error path below renames it.
                Context.Response.Write(JsonString);
            }
            catch (Exception ex)
            {
                objDataConfirm = new DataConfirmation();
                int errorNumber = 0;
                string errorMessage = string.Empty;
                // Here the message is read as three segments, number then text. For example,
                // "50000|12|Low balance" gives ErrorNumber 12 and Error "Low balance", whereas the
                // other methods keep 50000 and read segment 1 as the text.
                if (ex.Message.StartsWith("50000|"))
                {
                    errorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (errorNumber == 50000)
                    {
                        errorNumber = Convert.ToInt32(ex.Message.Split('|')[1]);
                        errorMessage = Convert.ToString(ex.Message.Split('|')[2]);
                    }
                }
                else
                {
                    errorNumber = 0;
                    errorMessage = ex.Message;
                }
                if (errorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    errorMessage = "Could not delete. Reference Exists.";
                objDataConfirm.DataId = 0;
                objDataConfirm.IsError = true;
                objDataConfirm.ErrorNumber = errorNumber;
                objDataConfirm.Error = errorMessage;
                objDataConfirm.DataConfirm_DataObject = null;
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                JsonString = js.Serialize(objDataConfirm);
                // A plain text replace over the whole JSON string. It renames the payload key to
                // ChatUserInsert in error replies, and it would also rewrite that word wherever it
                // appears inside the error text.
                JsonString = JsonString.Replace("DataConfirm_DataObject", "ChatUserInsert");
                Context.Response.Write(JsonString);
            }
        }


        #region "List Data"
        #region "List Data - User"

        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void GetRandomUser(string AuthKey, long UserId)
        {
            string JsonString = string.Empty;
            User objUser = new User();
            // Starts as the no-record reply, and is flipped to success only inside the row loop. A
            // wrong key, a null table or zero rows therefore all serialize this default.
            DataConfirmation objDataConfirm = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                // Same default-picture fallback as in Individual_EntryFee, declared inside the try
                // block here.
                string sDefaultProfile = "http://media.example/backend/webservice/DefaultPics/profilepic.png";

                string key = GeneralClass.Decrypt(AuthKey);
                DBHelper dbhelper = new WebService.DBAccess.DBHelper();
                if (key == "Zenritix")
                {
                    dbhelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    dbhelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // UserId is a long, so only a number is concatenated. For example, 7 gives
                    // "@SignUpUserId=7".
                    string q = "Exec [uspGetUser] @OpType = 'GetRandomUser',  @SignUpUserId=" + UserId + "";
                    DataTable Result = dbhelper.FillTable(q);

                    if (Result != null && Result.Rows.Count > 0)
                    {
                        // Every row writes into the same objUser instance. With several rows, each
                        // pass overwrites the previous values and reruns both child queries, and
                        // the object sent back holds the last row's data.
                        for (int Cnt = 0; Cnt < Result.Rows.Count; Cnt++)
                        {

                            objUser.DataId = Convert.ToInt32(Result.Rows[Cnt]["UserId"]);
                            objUser.UserId = Convert.ToInt32(Result.Rows[Cnt]["UserId"]);
                            objUser.UserName = Convert.ToString(Result.Rows[Cnt]["UserName"]);
                            objUser.EmailId = Convert.ToString(Result.Rows[Cnt]["EmailId"]);
                            objUser.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(Result.Rows[Cnt]["Password"].ToString());
                            objUser.BirthDate = Convert.ToString(Result.Rows[Cnt]["BirthDate"]);
                            objUser.Gender = Convert.ToString(Result.Rows[Cnt]["Gender"]);
                            objUser.UserType = Convert.ToString(Result.Rows[Cnt]["UserType"]);
                            objUser.AcTokenId = Convert.ToString(Result.Rows[Cnt]["AcTokenId"]);
                            objUser.RegisteredBy = Convert.ToString(Result.Rows[Cnt]["RegisteredBy"]);
                            objUser.ReferralCode = Convert.ToString(Result.Rows[Cnt]["ReferralCode"]);
                            objUser.ReferralUserId = Convert.ToInt64(Result.Rows[Cnt]["ReferralUserId"]);
                            objUser.IsCredited = Convert.ToInt32(Result.Rows[Cnt]["IsCredited"]);
                            objUser.WalletAmount = Convert.ToDecimal(Result.Rows[Cnt]["WalletAmount"]);
                            objUser.CreditAmount = Convert.ToDecimal(Result.Rows[Cnt]["CreditAmount"]);
                            objUser.MobileNo = Convert.ToString(Result.Rows[Cnt]["MobileNo"]);
                            // OTP is cleared instead of copied from the row, so another user's OTP
                            // column is never placed in this response.
                            objUser.OTP = string.Empty;
                            objUser.IsOTPVerified = Convert.ToInt32(Result.Rows[Cnt]["IsOTPVerified"]);
                            objUser.IsEmailVerified = Convert.ToInt32(Result.Rows[Cnt]["IsEmailVerified"]);
                            objUser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(Result.Rows[Cnt]["ProfilePic"])) ?
                                                                        sDefaultProfile : Convert.ToString(Result.Rows[Cnt]["ProfilePic"]);
                            objUser.Address = Convert.ToString(Result.Rows[Cnt]["Address"]);
                            objUser.Country = Convert.ToString(Result.Rows[Cnt]["Country Name"]);
                            objUser.State = Convert.ToString(Result.Rows[Cnt]["State Name"]);
                            objUser.City = Convert.ToString(Result.Rows[Cnt]["City Name"]);
                            objUser.PANNoName = Convert.ToString(Result.Rows[Cnt]["PANNoName"]);
                            objUser.PANNoStateName = Convert.ToString(Result.Rows[Cnt]["PANNoState Name"]);
                            objUser.PANNo = Convert.ToString(Result.Rows[Cnt]["PANNo"]);
                            objUser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(Result.Rows[Cnt]["PANCardImage"])) ?
                                                                                                 "" : 
                                                                                                 Convert.ToString(Result.Rows[Cnt]["PANCardImage"]);
                            objUser.IsKYCVerified = Convert.ToInt32(Result.Rows[Cnt]["IsKYCVerified"]);
                            objUser.IsActive = Convert.ToInt32(Result.Rows[Cnt]["IsActive"]);
                            objUser.CreatedOn = Convert.ToString(Result.Rows[Cnt]["CreatedOn"]);
                            objUser.EndDate = Convert.ToString(Result.Rows[Cnt]["EndDate"]);
                            objUser.OnlineStatus = Convert.ToInt32(Result.Rows[Cnt]["OnlineStatus"]);
                            objUser.FriendsRights = Convert.ToInt32(Result.Rows[Cnt]["FriendsRights"]);
                            objUser.PairsRights = Convert.ToInt32(Result.Rows[Cnt]["PairsRights"]);
                            objUser.FriendsCount = Convert.ToInt32(Result.Rows[Cnt]["FriendCount"]);
                            objUser.PairsCount = Convert.ToInt32(Result.Rows[Cnt]["PairCount"]);
                            objUser.MusicSettings = Convert.ToInt32(Result.Rows[Cnt]["MusicSettings"]);
                            objUser.MicrophoneSettings = Convert.ToInt32(Result.Rows[Cnt]["MicrophoneSettings"]);
                            objUser.Message = "User Experience Added Successfully";
                            objUser.Statistics = new Statistics[0];

                            // The child queries use the current row's UserId, so the lists match
                            // the user whose fields were just copied.
                            DataTable objEdu = dbhelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(Result.Rows[Cnt]["UserId"]) + "");
                            objUser.Education = new Education[objEdu.Rows.Count];
                            if (objEdu != null && objEdu.Rows.Count > 0)
                            {
                                // Cnt1 is a separate index so the outer row counter Cnt is not
                                // disturbed while the child arrays are filled.
                                for (int Cnt1 = 0; Cnt1 < objEdu.Rows.Count; Cnt1++)
                                {
                                    Education objEducation = new Education();
                                    objEducation.DataId = Convert.ToInt32(objEdu.Rows[Cnt1]["EducationId"]);
                                    objEducation.EducationId = Convert.ToInt32(objEdu.Rows[Cnt1]["EducationId"]);
                                    objEducation.CollegeName = Convert.ToString(objEdu.Rows[Cnt1]["CollegeName"]);
                                    objEducation.Degree = Convert.ToString(objEdu.Rows[Cnt1]["Degree"]);
                                    objEducation.EndYear = Convert.ToString(objEdu.Rows[Cnt1]["EndYear"]);
                                    objEducation.StartYear = Convert.ToString(objEdu.Rows[Cnt1]["StartYear"]);
                                    objUser.Education[Cnt1] = objEducation;

                                }
                            }


                            DataTable objExper = dbhelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(Result.Rows[Cnt]["UserId"]) + "");
                            objUser.Experience = new Experience[objExper.Rows.Count];
                            if (objExper != null && objExper.Rows.Count > 0)
                            {
                                for (int Cnt1 = 0; Cnt1 < objExper.Rows.Count; Cnt1++)
                                {
                                    Experience objExperience = new Experience();
                                    objExperience.DataId = Convert.ToInt32(objExper.Rows[Cnt1]["ExperienceId"]);
                                    objExperience.ExperienceId = Convert.ToInt32(objExper.Rows[Cnt1]["ExperienceId"]);
                                    objExperience.CompanyName = Convert.ToString(objExper.Rows[Cnt1]["CompanyName"]);
                                    objExperience.Location = Convert.ToString(objExper.Rows[Cnt1]["Location"]);
                                    objExperience.Position = Convert.ToString(objExper.Rows[Cnt1]["Position"]);
                                    objExperience.StartYear = Convert.ToString(objExper.Rows[Cnt1]["StartYear"]);
                                    objExperience.EndYear = Convert.ToString(objExper.Rows[Cnt1]["EndYear"]);
                                    objExperience.IsCurrent = Convert.ToString(objExper.Rows[Cnt1]["IsCurrent"]);
                                    objUser.Experience[Cnt1] = objExperience;

                                }
                            }

                            // DataId is taken from row 0's UserId. With a single row, that equals
                            // the returned user's id.
                            objDataConfirm.DataId = Convert.ToInt32(Result.Rows[0]["UserId"]);
                            objDataConfirm.IsError = false;
                            objDataConfirm.ErrorNumber = 0;
                            objDataConfirm.Error = string.Empty;
                            objDataConfirm.DataConfirm_DataObject = objUser;
                        }
                    }
                }

                // Serializes whatever state the envelope ended in: the success values set in the
                // loop or the pre-filled 999 default.
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                JsonString = js.Serialize(objDataConfirm);
                Context.Response.Write(JsonString);
                
            }
            catch (Exception ex)
            {
                objDataConfirm = new DataConfirmation();
                int errorNumber = 0;
                string errorMessage = string.Empty;
                // Same two-segment parsing as GetQuizType: "50000|text" gives ErrorNumber 50000
                // with the text after the first pipe.
                if (ex.Message.StartsWith("50000|"))
                {
                    errorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (errorNumber == 50000)
                    {
                        errorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        errorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    errorNumber = 0;
                    errorMessage = ex.Message;
                }
                if (errorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    errorMessage = "Could not delete. Reference Exists.";
                objDataConfirm.DataId = 0;
                objDataConfirm.IsError = true;
                objDataConfirm.ErrorNumber = errorNumber;
                objDataConfirm.Error = errorMessage;
                objDataConfirm.DataConfirm_DataObject = null;
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                JsonString = js.Serialize(objDataConfirm);
                Context.Response.Write(JsonString);
            }
        }
        #endregion

        #region "Insert Data - Experience"

        /// <summary>
        /// Inserts a work-experience entry through uspUserExperience with OpType 'I', then returns
        /// the user row the proc gives back, with education and the now re-read experience list.
        /// IsCurrent is passed as an int and sent to the proc unchanged.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void AddExperience(string AuthKey, long UserId, string CompanyName, string Position, string Location, string StartYear, string EndYear, int IsCurrent)
        {
            string JsonString = string.Empty;
            User objUser = new User();
            // Pre-filled with the no-record reply, as in GetRandomUser. A wrong key or an empty
            // proc result returns it unchanged.
            DataConfirmation objDataConfirm = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                string sDefaultProfile = "http://media.example/backend/webservice/DefaultPics/profilepic.png";

                string key = GeneralClass.Decrypt(AuthKey);
                DBHelper dbhelper = new WebService.DBAccess.DBHelper();
                if (key == "Zenritix")
                {
                    dbhelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    dbhelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // Each string is null-coalesced to empty and has single quotes doubled before
                    // it goes inside quotes in the Exec text. For example, Location "O'Hare"
                    // becomes @Location='O''Hare', and a null Position becomes @Position=''.
                    string q = "Exec [uspUserExperience] @OpType = 'I',  @UserId=" + UserId
                        + ", @Location='" + (Location ?? string.Empty).Replace("'", "''")
                           + "',@StartYear='" + (StartYear ?? string.Empty).Replace("'", "''")
                           + "',@EndYear='" + (EndYear ?? string.Empty).Replace("'", "''")
                           + "',@CompanyName='" + (CompanyName ?? string.Empty).Replace("'", "''")
                           + "', @Position='" + (Position ?? string.Empty).Replace("'", "''")
                           + "', @IsCurrent=" + IsCurrent
                           + "";
                    // The insert call itself is expected to return the user's row. Zero rows means
                    // no user object and the 999 reply, even if the insert took place.
                    DataTable Result = dbhelper.FillTable(q);

                    if (Result != null && Result.Rows.Count > 0)
                    {
                        // As in GetRandomUser, all rows overwrite one User instance, so only the
                        // last row's fields remain.
                        for (int Cnt = 0; Cnt < Result.Rows.Count; Cnt++)
                        {

                            objUser.DataId = Convert.ToInt32(Result.Rows[Cnt]["UserId"]);
                            objUser.UserId = Convert.ToInt32(Result.Rows[Cnt]["UserId"]);
                            objUser.UserName = Convert.ToString(Result.Rows[Cnt]["UserName"]);
                            objUser.EmailId = Convert.ToString(Result.Rows[Cnt]["EmailId"]);
                            objUser.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(Result.Rows[Cnt]["Password"].ToString());
                            objUser.BirthDate = Convert.ToString(Result.Rows[Cnt]["BirthDate"]);
                            objUser.Gender = Convert.ToString(Result.Rows[Cnt]["Gender"]);
                            objUser.UserType = Convert.ToString(Result.Rows[Cnt]["UserType"]);
                            objUser.AcTokenId = Convert.ToString(Result.Rows[Cnt]["AcTokenId"]);
                            objUser.RegisteredBy = Convert.ToString(Result.Rows[Cnt]["RegisteredBy"]);
                            objUser.ReferralCode = Convert.ToString(Result.Rows[Cnt]["ReferralCode"]);
                            objUser.ReferralUserId = Convert.ToInt64(Result.Rows[Cnt]["ReferralUserId"]);
                            objUser.IsCredited = Convert.ToInt32(Result.Rows[Cnt]["IsCredited"]);
                            objUser.WalletAmount = Convert.ToDecimal(Result.Rows[Cnt]["WalletAmount"]);
                            objUser.CreditAmount = Convert.ToDecimal(Result.Rows[Cnt]["CreditAmount"]);
                            objUser.MobileNo = Convert.ToString(Result.Rows[Cnt]["MobileNo"]);
                            // Unlike GetRandomUser, the OTP column is copied through here.
                            objUser.OTP = Convert.ToString(Result.Rows[Cnt]["OTP"]);
                            objUser.IsOTPVerified = Convert.ToInt32(Result.Rows[Cnt]["IsOTPVerified"]);
                            objUser.IsEmailVerified = Convert.ToInt32(Result.Rows[Cnt]["IsEmailVerified"]);
                            objUser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(Result.Rows[Cnt]["ProfilePic"])) ?
                                                                        sDefaultProfile : Convert.ToString(Result.Rows[Cnt]["ProfilePic"]);
                            objUser.Address = Convert.ToString(Result.Rows[Cnt]["Address"]);
                            objUser.Country = Convert.ToString(Result.Rows[Cnt]["Country Name"]);
                            objUser.State = Convert.ToString(Result.Rows[Cnt]["State Name"]);
                            objUser.City = Convert.ToString(Result.Rows[Cnt]["City Name"]);
                            objUser.PANNoName = Convert.ToString(Result.Rows[Cnt]["PANNoName"]);
                            objUser.PANNoStateName = Convert.ToString(Result.Rows[Cnt]["PANNoState Name"]);
                            objUser.PANNo = Convert.ToString(Result.Rows[Cnt]["PANNo"]);
                            objUser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(Result.Rows[Cnt]["PANCardImage"])) ?
                                                                                                 "" : 
                                                                                                 Convert.ToString(Result.Rows[Cnt]["PANCardImage"]);
                            objUser.IsKYCVerified = Convert.ToInt32(Result.Rows[Cnt]["IsKYCVerified"]);
                            objUser.IsActive = Convert.ToInt32(Result.Rows[Cnt]["IsActive"]);
                            objUser.CreatedOn = Convert.ToString(Result.Rows[Cnt]["CreatedOn"]);
                            objUser.EndDate = Convert.ToString(Result.Rows[Cnt]["EndDate"]);
                            objUser.OnlineStatus = Convert.ToInt32(Result.Rows[Cnt]["OnlineStatus"]);
                            objUser.FriendsRights = Convert.ToInt32(Result.Rows[Cnt]["FriendsRights"]);
                            objUser.PairsRights = Convert.ToInt32(Result.Rows[Cnt]["PairsRights"]);
                            // StasticsRights is copied from the row here, so the proc's result
                            // must include that column or the indexer throws.
                            objUser.StasticsRights = Convert.ToInt32(Result.Rows[Cnt]["StasticsRights"]);
                            objUser.FriendsCount = Convert.ToInt32(Result.Rows[Cnt]["FriendCount"]);
                            objUser.PairsCount = Convert.ToInt32(Result.Rows[Cnt]["PairCount"]);
                            objUser.MusicSettings = Convert.ToInt32(Result.Rows[Cnt]["MusicSettings"]);
                            objUser.MicrophoneSettings = Convert.ToInt32(Result.Rows[Cnt]["MicrophoneSettings"]);
                            // This fixed message is returned with the user object on success.
                            objUser.Message = "User Experience Added Successfully";
                            objUser.Statistics = new Statistics[0];

                            // Runs after the insert in the same request, using the UserId from the
                            // insert's result row.
                            DataTable objEdu = dbhelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(Result.Rows[Cnt]["UserId"]) + "");
                            objUser.Education = new Education[objEdu.Rows.Count];
                            if (objEdu != null && objEdu.Rows.Count > 0)
                            {
                                for (int Cnt1 = 0; Cnt1 < objEdu.Rows.Count; Cnt1++)
                                {
                                    Education objEducation = new Education();
                                    objEducation.DataId = Convert.ToInt32(objEdu.Rows[Cnt1]["EducationId"]);
                                    objEducation.EducationId = Convert.ToInt32(objEdu.Rows[Cnt1]["EducationId"]);
                                    objEducation.CollegeName = Convert.ToString(objEdu.Rows[Cnt1]["CollegeName"]);
                                    objEducation.Degree = Convert.ToString(objEdu.Rows[Cnt1]["Degree"]);
                                    objEducation.EndYear = Convert.ToString(objEdu.Rows[Cnt1]["EndYear"]);
                                    objEducation.StartYear = Convert.ToString(objEdu.Rows[Cnt1]["StartYear"]);
                                    objUser.Education[Cnt1] = objEducation;

                                }
                            }


                            // The experience list is read with OpType 'S' after the 'I' call
                            // above, so whatever the proc has stored by then, including the new
                            // entry, is what the client sees.
                            DataTable objExper = dbhelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(Result.Rows[Cnt]["UserId"]) + "");
                            objUser.Experience = new Experience[objExper.Rows.Count];
                            if (objExper != null && objExper.Rows.Count > 0)
                            {
                                for (int Cnt1 = 0; Cnt1 < objExper.Rows.Count; Cnt1++)
                                {
                                    Experience objExperience = new Experience();
                                    objExperience.DataId = Convert.ToInt32(objExper.Rows[Cnt1]["ExperienceId"]);
                                    objExperience.ExperienceId = Convert.ToInt32(objExper.Rows[Cnt1]["ExperienceId"]);
                                    objExperience.CompanyName = Convert.ToString(objExper.Rows[Cnt1]["CompanyName"]);
                                    objExperience.Location = Convert.ToString(objExper.Rows[Cnt1]["Location"]);
                                    objExperience.Position = Convert.ToString(objExper.Rows[Cnt1]["Position"]);
                                    objExperience.StartYear = Convert.ToString(objExper.Rows[Cnt1]["StartYear"]);
                                    objExperience.EndYear = Convert.ToString(objExper.Rows[Cnt1]["EndYear"]);
                                    // IsCurrent comes back as the string form of the column, even
                                    // though it went in as an int parameter.
                                    objExperience.IsCurrent = Convert.ToString(objExper.Rows[Cnt1]["IsCurrent"]);
                                    objUser.Experience[Cnt1] = objExperience;

                                }
                            }

                            // DataId carries the user id taken from row 0 of the insert result,
                            // not a fixed 1.
                            objDataConfirm.DataId = Convert.ToInt32(Result.Rows[0]["UserId"]);
                            objDataConfirm.IsError = false;
                            objDataConfirm.ErrorNumber = 0;
                            objDataConfirm.Error = string.Empty;
                            objDataConfirm.DataConfirm_DataObject = objUser;
                        }
                    }
                }

                // Called whether or not the key matched. It writes either the success envelope or
                // the pre-filled 999 reply.
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                JsonString = js.Serialize(objDataConfirm);
                Context.Response.Write(JsonString);
                
            }
            catch (Exception ex)
            {
                objDataConfirm = new DataConfirmation();
                int errorNumber = 0;
                string errorMessage = string.Empty;
                // Uses the two-segment format, "50000|text", giving ErrorNumber 50000. Any other
                // message is passed through with ErrorNumber 0, after the same foreign-key delete
                // text replacement.
                if (ex.Message.StartsWith("50000|"))
                {
                    errorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (errorNumber == 50000)
                    {
                        errorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        errorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    errorNumber = 0;
                    errorMessage = ex.Message;
                }
                if (errorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    errorMessage = "Could not delete. Reference Exists.";
                objDataConfirm.DataId = 0;
                objDataConfirm.IsError = true;
                objDataConfirm.ErrorNumber = errorNumber;
                objDataConfirm.Error = errorMessage;
                objDataConfirm.DataConfirm_DataObject = null;
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                JsonString = js.Serialize(objDataConfirm);
                // Unlike Individual_EntryFee, the payload key keeps its DataConfirm_DataObject
                // name in the error reply.
                Context.Response.Write(JsonString);
            }
        }
        #endregion

        #endregion




    }
}
