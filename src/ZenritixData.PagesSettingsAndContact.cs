/*
 * Exposes JSON web methods on a partial web service class. Three of them read a content block
 * through one stored procedure and differ only in the id they pass; one saves a user's music and
 * microphone settings and returns the refreshed profile; one stores a contact message. Each web
 * method follows the same path: decrypt AuthKey and compare it with a fixed literal, set up a
 * fresh DBHelper from the Conn and Provider app settings, run a query built as text, map the rows
 * into model objects, wrap them in a DataConfirmation envelope and write the serialized JSON
 * straight to the response. Exceptions inside the try become an envelope with IsError set, so
 * success and failure reach the client in the same shape. Two protected helpers write a byte array
 * to a file and read a whole file back into a byte array.
 */
using Zenritix.BusinessAccess;
using Zenritix.Shared;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.UI.WebControls;
using WebService.DBAccess;
using System.Web.Configuration;
using System.Web.Services.Protocols;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Mail;
using System.Dynamic;
using System.Net.Mime;


namespace WebService
{
    public partial class ZenritixData : System.Web.Services.WebService
    {
        /// <summary>
        /// Returns the content rows for CMSId 4 as a list of Description objects inside the
        /// envelope. The method returns void and sends its result only through Context.Response, so
        /// the JSON text is the entire response body.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetQuizRules(string  AuthKey)
        {
            // Flag becomes true only inside the row loop, so it means at least one row came back.
            // A wrong AuthKey and an empty result both leave it false and give the same "No Record
            // found." reply.
            bool Flag = false;

            string strData = string.Empty;

            List<Description> objDescs = new List<Description>();

            DataConfirmation objData = new DataConfirmation();

            try
            {
                // Any exception thrown while decrypting a malformed key goes to the catch below
                // and is reported with ErrorNumber 0 and the exception text.
                string strAuthKey = GeneralClass.Decrypt(AuthKey);

                // The check is an exact, case-sensitive string comparison. When it fails, no query
                // runs and control drops straight to the serializer with Flag still false.
                if (strAuthKey == "Zenritix")
                {
                    DBHelper objDBHelper = new DBHelper();

                    // If the Conn or Provider key is missing, the indexer returns null and
                    // ToString throws NullReferenceException, which the catch turns into an error
                    // envelope.
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // Only the CMSId literal differs between this method, GetTerms and
                    // GetReferandEarns; the rest of the flow is identical.
                    string strQry = "Exec [uspCMS] @OpType = 'S', @CMSId= 4";

                    DataTable dtb = objDBHelper.FillTable(strQry);

                    // Every returned row becomes one Description, so duplicate rows from the
                    // procedure appear as duplicate list entries.
                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        Flag = true;

                        // DataId and DescriptionId both carry CMSId. Convert.ToString turns a
                        // DBNull CMSContent into an empty string, but Convert.ToInt32 throws on a
                        // DBNull CMSId and sends control to the catch.
                        objDescs.Add(new Description()
                        {
                            DataId = Convert.ToInt32(dtb.Rows[i]["CMSId"]),
                            DescriptionId = Convert.ToInt32(dtb.Rows[i]["CMSId"]),

                            DescriptionName = Convert.ToString(dtb.Rows[i]["CMSContent"]),
                        });
                    }
                }

                JavaScriptSerializer ser = new JavaScriptSerializer();

                // On success DataId is 1 and the list goes out as DataConfirm_DataObject, which
                // serializes as a JSON array of the Description objects.
                if (Flag == true)
                {
                    objData.DataId = 1;
                    objData.IsError = false;
                    objData.ErrorNumber = 0;
                    objData.Error = string.Empty;

                    objData.DataConfirm_DataObject = objDescs;

                    strData = ser.Serialize(objData);
                }
                else
                {
                    // ErrorNumber 999 is the fixed code for "nothing to return" and covers both a
                    // failed key check and zero rows.
                    objData.DataId = 0;
                    objData.IsError = true;
                    objData.ErrorNumber = 999;
                    objData.Error = "No Record found.";

                    objData.DataConfirm_DataObject = null;

                    strData = ser.Serialize(objData);
                }

                Context.Response.Write(strData);
            }
            catch (Exception e)
            {
                // A new envelope is built so nothing from the partly filled success object reaches
                // the error reply.
                objData = new DataConfirmation();
                int iErrorNum = 0;
                string sMessage = string.Empty;
                // Errors raised by the database in the form "50000|text" are split into a number
                // and a message. For example "50000|Invalid user" yields ErrorNumber 50000 and
                // Error "Invalid user".
                if (e.Message.StartsWith("50000|"))
                {
                    // Because the message starts with "50000|", segment 0 is always "50000", so
                    // the inner check always passes and the repeated parse keeps the same value.
                    iErrorNum = Convert.ToInt32(e.Message.Split('|')[0]);
                    if (iErrorNum == 50000)
                    {
                        iErrorNum = Convert.ToInt32(e.Message.Split('|')[0]);
                        // Only segment 1 is kept. For "50000|Name|taken" the Error becomes just
                        // "Name".
                        sMessage = Convert.ToString(e.Message.Split('|')[1]);
                    }
                }
                else
                {
                    // Any other exception is reported with ErrorNumber 0 and its raw message text.
                    iErrorNum = 0;
                    sMessage = e.Message;
                }

                // A SQL Server foreign-key conflict message is swapped for a short fixed sentence.
                // This is matched by substring, so it also applies when that text appears after a
                // "50000|" prefix.
                if (sMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    sMessage = "Could not delete. Reference Exists.";

                objData.DataId = 0;
                objData.IsError = true;
                objData.ErrorNumber = iErrorNum;
                objData.Error = sMessage;
                objData.DataConfirm_DataObject = null;

                JavaScriptSerializer ser = new JavaScriptSerializer();
                strData = ser.Serialize(objData);
                Context.Response.Write(strData);
            }
        }


        /// <summary>
        /// Returns the content rows for CMSId 3 in the same Description envelope as GetQuizRules,
        /// with the same auth check, 999 no-data reply and error mapping.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetTerms(string AuthKey)
        {
            // Flag is set only when a row is read, so a rejected key and an empty table give the
            // same reply.
            bool Flag = false;

            string strData = string.Empty;

            List<Description> objDescs = new List<Description>();

            DataConfirmation objData = new DataConfirmation();

            try
            {
                string strAuthKey = GeneralClass.Decrypt(AuthKey);

                if (strAuthKey == "Zenritix")
                {
                    DBHelper objDBHelper = new DBHelper();

                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // This id is the only thing that sets this method apart from the other two
                    // content readers.
                    string strQry = "Exec [uspCMS] @OpType = 'S', @CMSId= 3";

                    DataTable dtb = objDBHelper.FillTable(strQry);

                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        Flag = true;

                        objDescs.Add(new Description()
                        {
                            DataId = Convert.ToInt32(dtb.Rows[i]["CMSId"]),
                            DescriptionId = Convert.ToInt32(dtb.Rows[i]["CMSId"]),

                            DescriptionName = Convert.ToString(dtb.Rows[i]["CMSContent"]),

                        });
                    }
                }

                JavaScriptSerializer ser = new JavaScriptSerializer();

                if (Flag == true)
                {
                    objData.DataId = 1;
                    objData.IsError = false;
                    objData.ErrorNumber = 0;
                    objData.Error = string.Empty;

                    objData.DataConfirm_DataObject = objDescs;

                    strData = ser.Serialize(objData);
                }
                else
                {
                    objData.DataId = 0;
                    objData.IsError = true;
                    objData.ErrorNumber = 999;
                    objData.Error = "No Record found.";

                    objData.DataConfirm_DataObject = null;

                    strData = ser.Serialize(objData);
                }

                Context.Response.Write(strData);
            }
            catch (Exception e)
            {
                objData = new DataConfirmation();
                int iErrorNum = 0;
                string sMessage = string.Empty;
                if (e.Message.StartsWith("50000|"))
                {
                    iErrorNum = Convert.ToInt32(e.Message.Split('|')[0]);
                    if (iErrorNum == 50000)
                    {
                        iErrorNum = Convert.ToInt32(e.Message.Split('|')[0]);
                        sMessage = Convert.ToString(e.Message.Split('|')[1]);
                    }
                }
                else
                {
                    iErrorNum = 0;
                    sMessage = e.Message;
                }

                // The same foreign-key text rewrite is applied here, even though this method only
                // reads.
                if (sMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    sMessage = "Could not delete. Reference Exists.";

                objData.DataId = 0;
                objData.IsError = true;
                objData.ErrorNumber = iErrorNum;
                objData.Error = sMessage;
                objData.DataConfirm_DataObject = null;

                JavaScriptSerializer ser = new JavaScriptSerializer();
                strData = ser.Serialize(objData);
                Context.Response.Write(strData);
            }
        }

        
        /// <summary>
        /// Returns the content rows for CMSId 1 in the same Description envelope, following the
        /// GetQuizRules flow step for step.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetReferandEarns(string AuthKey)
        {
            bool Flag = false;

            string strData = string.Empty;

            List<Description> objDescs = new List<Description>();

            DataConfirmation objData = new DataConfirmation();

            try
            {
                string strAuthKey = GeneralClass.Decrypt(AuthKey);

                if (strAuthKey == "Zenritix")
                {
                    DBHelper objDBHelper = new DBHelper();

                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // The CMSId literal picks which content block the procedure returns.
                    string strQry = "Exec [uspCMS] @OpType = 'S', @CMSId= 1";

                    DataTable dtb = objDBHelper.FillTable(strQry);

                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        Flag = true;

                        objDescs.Add(new Description()
                        {
                            DataId = Convert.ToInt32(dtb.Rows[i]["CMSId"]),
                            DescriptionId = Convert.ToInt32(dtb.Rows[i]["CMSId"]),

                            DescriptionName = Convert.ToString(dtb.Rows[i]["CMSContent"]),


                        });
                    }
                }

                JavaScriptSerializer ser = new JavaScriptSerializer();

                // Flag is true only if the loop ran at least once, so any non-empty table counts
                // as success.
                if (Flag == true)
                {
                    objData.DataId = 1;
                    objData.IsError = false;
                    objData.ErrorNumber = 0;
                    objData.Error = string.Empty;

                    objData.DataConfirm_DataObject = objDescs;

                    strData = ser.Serialize(objData);
                }
                else
                {
                    objData.DataId = 0;
                    objData.IsError = true;
                    objData.ErrorNumber = 999;
                    objData.Error = "No Record found.";

                    objData.DataConfirm_DataObject = null;

                    strData = ser.Serialize(objData);
                }

                Context.Response.Write(strData);
            }
            catch (Exception e)
            {
                objData = new DataConfirmation();
                int iErrorNum = 0;
                string sMessage = string.Empty;
                if (e.Message.StartsWith("50000|"))
                {
                    iErrorNum = Convert.ToInt32(e.Message.Split('|')[0]);
                    if (iErrorNum == 50000)
                    {
                        iErrorNum = Convert.ToInt32(e.Message.Split('|')[0]);
                        sMessage = Convert.ToString(e.Message.Split('|')[1]);
                    }
                }
                else
                {
                    iErrorNum = 0;
                    sMessage = e.Message;
                }

                if (sMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    sMessage = "Could not delete. Reference Exists.";

                objData.DataId = 0;
                objData.IsError = true;
                objData.ErrorNumber = iErrorNum;
                objData.Error = sMessage;
                objData.DataConfirm_DataObject = null;

                JavaScriptSerializer ser = new JavaScriptSerializer();
                strData = ser.Serialize(objData);
                Context.Response.Write(strData);
            }
        }

        /// <summary>
        /// Saves the music and microphone settings for UserId through uspGetUser with OpType
        /// 'Settings'. It then maps the first returned row, plus that user's education and
        /// experience rows, into a User object and returns it in the envelope.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void SetSettings(string AuthKey, long UserId, int MusicSettings, int MicrophoneSettings)
        {
            bool Flag = false;

            string strData = string.Empty;

            // objUser is only placed in the envelope when Flag is true; otherwise the reply
            // carries null.
            User objUser = new User();

            DataConfirmation objData = new DataConfirmation();

            try
            {
                string strAuthKey = GeneralClass.Decrypt(AuthKey);

                if (strAuthKey == "Zenritix")
                {
                    DBHelper objDBHelper = new DBHelper();

                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // This fallback picture URL is used whenever the ProfilePic column is null or
                    // empty.
                    string defultProfilepic = "http://www.quizportal.example/backend/webservice/DefaultPics/profilepic.png";

                    // The two settings and UserId are integer parameters, so they are added to the
                    // text as plain numbers. The procedure is expected to apply the settings and
                    // return the user's row in the same call.
                    string strdata = "Exec [uspGetUser] @OpType = 'Settings', @MusicSettings=" + MusicSettings + ", @Microphonesettings="+ MicrophoneSettings + ", @SignUpUserId=" + UserId + "";

                    DataTable dtb = objDBHelper.FillTable(strdata);

                    // Only the first row is read; any further rows from the procedure are ignored.
                    if (dtb != null && dtb.Rows.Count > 0)
                    {
                        Flag = true;

                        // DataId and UserId both come from the UserId column. Convert.ToInt32
                        // throws on DBNull or on values outside the int range, and that ends the
                        // whole reply in the catch.
                        objUser.DataId = Convert.ToInt32(dtb.Rows[0]["UserId"]);

                        objUser.UserId = Convert.ToInt32(dtb.Rows[0]["UserId"]);
                        objUser.UserName = Convert.ToString(dtb.Rows[0]["UserName"]);
                        objUser.EmailId = Convert.ToString(dtb.Rows[0]["EmailId"]);
                        // The stored Password column is decrypted with the business-layer
                        // GlobalFunctions.Decrypt, not the GeneralClass.Decrypt used for AuthKey.
                        objUser.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(dtb.Rows[0]["Password"].ToString());
                        objUser.BirthDate = Convert.ToString(dtb.Rows[0]["BirthDate"]);
                        objUser.Gender = Convert.ToString(dtb.Rows[0]["Gender"]);
                        objUser.UserType = Convert.ToString(dtb.Rows[0]["UserType"]);
                        objUser.AcTokenId = Convert.ToString(dtb.Rows[0]["AcTokenId"]);
                        objUser.RegisteredBy = Convert.ToString(dtb.Rows[0]["RegisteredBy"]);
                        objUser.ReferralCode = Convert.ToString(dtb.Rows[0]["ReferralCode"]);
                        // ReferralUserId is read as a 64-bit value. A DBNull here throws, so the
                        // procedure must return a number, for example 0, for users without a
                        // referrer.
                        objUser.ReferralUserId = Convert.ToInt64(dtb.Rows[0]["ReferralUserId"]);
                        objUser.IsCredited = Convert.ToInt32(dtb.Rows[0]["IsCredited"]);
                        objUser.WalletAmount = Convert.ToDecimal(dtb.Rows[0]["WalletAmount"]);
                        objUser.CreditAmount = Convert.ToDecimal(dtb.Rows[0]["CreditAmount"]);

                        objUser.MobileNo = Convert.ToString(dtb.Rows[0]["MobileNo"]);
                        objUser.OTP = Convert.ToString(dtb.Rows[0]["OTP"]);
                        objUser.IsOTPVerified = Convert.ToInt32(dtb.Rows[0]["IsOTPVerified"]);
                        objUser.IsEmailVerified = Convert.ToInt32(dtb.Rows[0]["IsEmailVerified"]);

                        // Convert.ToString maps DBNull to an empty string, so both null and empty
                        // values select the fallback picture.
                        objUser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(dtb.Rows[0]["ProfilePic"])) ? defultProfilepic : Convert.ToString(dtb.Rows[0]["ProfilePic"]);

                        objUser.Address = Convert.ToString(dtb.Rows[0]["Address"]);
                        // Several column names contain spaces, such as "Country Name" and
                        // "PANNoState Name". They must match the result set exactly, or the
                        // indexer throws ArgumentException.
                        objUser.Country = Convert.ToString(dtb.Rows[0]["Country Name"]);
                        objUser.State = Convert.ToString(dtb.Rows[0]["State Name"]);
                        objUser.City = Convert.ToString(dtb.Rows[0]["City Name"]);

                        objUser.PANNoName = Convert.ToString(dtb.Rows[0]["PANNoName"]);
                        objUser.PANNoStateName = Convert.ToString(dtb.Rows[0]["PANNoState Name"]);
                        objUser.PANNo = Convert.ToString(dtb.Rows[0]["PANNo"]);

                        // An empty or null PANCardImage becomes "", so the JSON always carries a
                        // string rather than null for this field.
                        objUser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(dtb.Rows[0]["PANCardImage"])) ? "" : Convert.ToString(dtb.Rows[0]["PANCardImage"]);

                        objUser.IsKYCVerified = Convert.ToInt32(dtb.Rows[0]["IsKYCVerified"]);
                        objUser.IsActive = Convert.ToInt32(dtb.Rows[0]["IsActive"]);
                        objUser.CreatedOn = Convert.ToString(dtb.Rows[0]["CreatedOn"]);
                        objUser.EndDate = Convert.ToString(dtb.Rows[0]["EndDate"]);
                        objUser.OnlineStatus = Convert.ToInt32(dtb.Rows[0]["OnlineStatus"]);

                        objUser.FriendsRights = Convert.ToInt32(dtb.Rows[0]["FriendsRights"]);
                        objUser.PairsRights = Convert.ToInt32(dtb.Rows[0]["PairsRights"]);
                        objUser.StasticsRights = Convert.ToInt32(dtb.Rows[0]["StasticsRights"]);

                        // Counts are read from columns named FriendCount and PairCount, which
                        // differ from the property names FriendsCount and PairsCount.
                        objUser.FriendsCount = Convert.ToInt32(dtb.Rows[0]["FriendCount"]);
                        objUser.PairsCount = Convert.ToInt32(dtb.Rows[0]["PairCount"]);

                        // The reply echoes the settings as stored in the database after the
                        // update, not the argument values.
                        objUser.MusicSettings= Convert.ToInt32(dtb.Rows[0]["MusicSettings"]);
                        objUser.MicrophoneSettings = Convert.ToInt32(dtb.Rows[0]["MicrophoneSettings"]);

                        // This fixed message text is the same one the sign-in flow presumably
                        // uses, so clients reading Message see no difference between the two.
                        objUser.Message = "User SignIn Successfully";

                        // An empty array is assigned so the serializer emits [] for Statistics
                        // instead of null.
                        objUser.Statistics = new Statistics[0];

                        // A second query on the same DBHelper loads the education rows for the
                        // same UserId.
                        string strSql = "Exec uspUserEducation @Optype='S',@UserId=" + UserId + "";

                        DataTable dtb1 = objDBHelper.FillTable(strSql);

                        // The array is sized to the row count, so a user with no education rows
                        // gets an empty array, which serializes as [].
                        objUser.Education = new Education[dtb1.Rows.Count];

                        if (dtb1 != null && dtb1.Rows.Count > 0)
                        {

                            for (int i = 0; i < dtb1.Rows.Count; i++)
                            {
                                Education objEducation = new Education();

                                objEducation.DataId = Convert.ToInt32(dtb1.Rows[i]["EducationId"]);
                                objEducation.EducationId = Convert.ToInt32(dtb1.Rows[i]["EducationId"]);
                                objEducation.CollegeName = Convert.ToString(dtb1.Rows[i]["CollegeName"]);
                                objEducation.Degree = Convert.ToString(dtb1.Rows[i]["Degree"]);
                                objEducation.EndYear = Convert.ToString(dtb1.Rows[i]["EndYear"]);
                                objEducation.StartYear = Convert.ToString(dtb1.Rows[i]["StartYear"]);
                                // Each row fills its slot in order, so the array keeps the
                                // procedure's row order.
                                objUser.Education[i] = objEducation;
                            }
                        }


                        // A third query loads the experience rows for the same user.
                        string strSql1 = "Exec uspUserExperience @Optype='S',@UserId=" + UserId + "";

                        DataTable dtb2 = objDBHelper.FillTable(strSql1);

                        // Sized like the education array: zero rows give an empty array rather
                        // than null.
                        objUser.Experience = new Experience[dtb2.Rows.Count];

                        if (dtb2 != null && dtb2.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtb2.Rows.Count; i++)
                            {
                                Experience objExperience = new Experience();
                                objExperience.DataId = Convert.ToInt32(dtb2.Rows[i]["ExperienceId"]);
                                objExperience.ExperienceId = Convert.ToInt32(dtb2.Rows[i]["ExperienceId"]);
                                objExperience.CompanyName = Convert.ToString(dtb2.Rows[i]["CompanyName"]);
                                objExperience.Location = Convert.ToString(dtb2.Rows[i]["Location"]);
                                objExperience.Position = Convert.ToString(dtb2.Rows[i]["Position"]);
                                objExperience.StartYear = Convert.ToString(dtb2.Rows[i]["StartYear"]);
                                objExperience.EndYear = Convert.ToString(dtb2.Rows[i]["EndYear"]);
                                // IsCurrent is carried as a string, so its JSON form is whatever
                                // text Convert.ToString produces for the column value.
                                objExperience.IsCurrent = Convert.ToString(dtb2.Rows[i]["IsCurrent"]);
                                objUser.Experience[i] = objExperience;
                            }
                        }
                    }
                }

                JavaScriptSerializer ser = new JavaScriptSerializer();

                // Flag is true only after the main row is mapped, so a missing user, a rejected
                // key or a user row the procedure did not return all give ErrorNumber 999.
                if (Flag == true)
                {
                    objData.DataId = 1;
                    objData.IsError = false;
                    objData.ErrorNumber = 0;
                    objData.Error = string.Empty;

                    objData.DataConfirm_DataObject = objUser;

                    strData = ser.Serialize(objData);
                }
                else
                {
                    objData.DataId = 0;
                    objData.IsError = true;
                    objData.ErrorNumber = 999;
                    objData.Error = "No Record found.";

                    objData.DataConfirm_DataObject = null;

                    strData = ser.Serialize(objData);
                }

                Context.Response.Write(strData);
            }
            catch (Exception e)
            {
                // Any failure partway through mapping discards the partly built User, because only
                // the new empty envelope is serialized.
                objData = new DataConfirmation();
                int iErrorNum = 0;
                string sMessage = string.Empty;
                if (e.Message.StartsWith("50000|"))
                {
                    iErrorNum = Convert.ToInt32(e.Message.Split('|')[0]);
                    if (iErrorNum == 50000)
                    {
                        iErrorNum = Convert.ToInt32(e.Message.Split('|')[0]);
                        sMessage = Convert.ToString(e.Message.Split('|')[1]);
                    }
                }
                else
                {
                    iErrorNum = 0;
                    sMessage = e.Message;
                }

                if (sMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    sMessage = "Could not delete. Reference Exists.";

                objData.DataId = 0;
                objData.IsError = true;
                objData.ErrorNumber = iErrorNum;
                objData.Error = sMessage;
                objData.DataConfirm_DataObject = null;

                JavaScriptSerializer ser = new JavaScriptSerializer();
                strData = ser.Serialize(objData);
                Context.Response.Write(strData);
            }
        }

        /// <summary>
        /// Inserts a contact message through uspContactUs with OpType 'I' and returns the rows the
        /// procedure sends back, normally the stored record, as a list of ContactUs objects.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void InsertContactUs(string AuthKey, string Name, string EmailId, string ContactNo, string Subject, int CurrentUser, string Message)
        {
            string strData = string.Empty;

            bool Flag = false;

            // A list is used because the procedure's result set is mapped row by row, even when a
            // single record is expected.
            List<ContactUs> objContactUs = new List<ContactUs>();

            DataConfirmation objData = new DataConfirmation();

            try
            {
                string strAuthKey = GeneralClass.Decrypt(AuthKey);

                if (strAuthKey == "Zenritix")
                {
                    DBHelper objDBHelper = new DBHelper();

                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // Each string argument goes through EscapeSql before being put between single
                    // quotes. CurrentUser is an int and is added as a bare number; ContactUsId=0
                    // is passed as a fixed value for the insert.
                    string strdata = "Exec [uspContactUs] @OpType = 'I', @ContactUsId=0"
                    + ", @Name='" + EscapeSql(Name) + "', @EmailId='" + EscapeSql(EmailId) + "', @Subject='" + EscapeSql(Subject) + "', @ContactNo='" + EscapeSql(ContactNo) +
                    "', @IsCurrentUser =" + CurrentUser + ", @Message='" + EscapeSql(Message) + "'";

                    // FillTable both performs the insert and returns the result set, so the reply
                    // depends on the procedure selecting the new row.
                    DataTable dtb = objDBHelper.FillTable(strdata);

                    // If the procedure inserts but returns no rows, Flag stays false and the
                    // caller gets the 999 "No Record found." reply even though the insert
                    // happened.
                    if (dtb != null && dtb.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtb.Rows.Count; i++)
                        {
                            Flag = true;

                            // IsCurrentUser, CreatedOn and EndDate are mapped as strings, so dates
                            // are sent in whatever text form Convert.ToString gives them on the
                            // server.
                            objContactUs.Add(new ContactUs()
                            {
                                DataId = Convert.ToInt32(dtb.Rows[i]["ContactUsId"]),

                                ContactUsId = Convert.ToInt32(dtb.Rows[i]["ContactUsId"]),
                                Name = Convert.ToString(dtb.Rows[i]["Name"]),
                                EmailId = Convert.ToString(dtb.Rows[i]["EmailId"]),
                                ContactNo = Convert.ToString(dtb.Rows[i]["ContactNo"]),
                                Subject = Convert.ToString(dtb.Rows[i]["Subject"]),
                                Message = Convert.ToString(dtb.Rows[i]["Message"]),
                                IsCurrentUser = Convert.ToString(dtb.Rows[i]["IsCurrentUser"]),
                                CreatedOn = Convert.ToString(dtb.Rows[i]["CreatedOn"]),
                                EndDate = Convert.ToString(dtb.Rows[i]["EndDate"])

                            });
                        }
                    }
                }

                JavaScriptSerializer ser = new JavaScriptSerializer();

                // Success is decided only by whether rows came back, not by a separate status from
                // the procedure.
                if (Flag == true)
                {
                    objData.DataId = 1;
                    objData.IsError = false;
                    objData.ErrorNumber = 0;
                    objData.Error = string.Empty;

                    objData.DataConfirm_DataObject = objContactUs;

                    strData = ser.Serialize(objData);
                }
                else
                {
                    objData.DataId = 0;
                    objData.IsError = true;
                    objData.ErrorNumber = 999;
                    objData.Error = "No Record found.";

                    objData.DataConfirm_DataObject = null;

                    strData = ser.Serialize(objData);
                }

                Context.Response.Write(strData);
            }

            catch (Exception e)
            {
                objData = new DataConfirmation();
                int iErrorNum = 0;
                string sMessage = string.Empty;
                if (e.Message.StartsWith("50000|"))
                {
                    iErrorNum = Convert.ToInt32(e.Message.Split('|')[0]);
                    if (iErrorNum == 50000)
                    {
                        iErrorNum = Convert.ToInt32(e.Message.Split('|')[0]);
                        sMessage = Convert.ToString(e.Message.Split('|')[1]);
                    }
                }
                else
                {
                    iErrorNum = 0;
                    sMessage = e.Message;
                }

                if (sMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    sMessage = "Could not delete. Reference Exists.";

                objData.DataId = 0;
                objData.IsError = true;
                objData.ErrorNumber = iErrorNum;
                objData.Error = sMessage;
                objData.DataConfirm_DataObject = null;

                JavaScriptSerializer ser = new JavaScriptSerializer();
                strData = ser.Serialize(objData);
                Context.Response.Write(strData);
            }
        }

        /// <summary>
        /// Writes Pic to filePath and returns true. It returns false with a message in sError
        /// instead of throwing, so the caller must check the result and read sError.
        /// </summary>
        protected bool ConvertBinaryToFile(string filePath, byte[] Pic,ref string sError)
        {
            try
            {
                // A null array is reported with the fixed code "Pic1" rather than an exception
                // message, and no file is created or changed.
                if (Pic == null)
                {
                    sError = "Pic1";
                    return false;
                }

                // FileMode.Create makes a new file or truncates an existing one, so earlier
                // content at filePath is replaced, not appended to.
                using (FileStream fs = new FileStream(filePath,
                    FileMode.Create, 
                    FileAccess.ReadWrite, FileShare.ReadWrite))
                using (BinaryWriter binWriter = new BinaryWriter(fs))
                {
                    // The whole array is written in one call, so the file ends up exactly
                    // Pic.Length bytes long; an empty array leaves an empty file.
                    binWriter.Write(Pic);
                    binWriter.Flush();
                    fs.Flush();
                    fs.Close();
                    binWriter.Close();
                }
                // true is returned only after the using blocks have closed and disposed both
                // streams, so the bytes have been flushed to disk by then.
                return true;
            }
            catch(Exception ex)
            {
                // I/O errors such as a missing folder, denied access or a locked file are caught
                // here and reported only through sError.
                sError = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Reads the whole file at filePath into a new byte array. Unlike ConvertBinaryToFile, it
        /// catches nothing, so a missing or unreadable file throws to the caller.
        /// </summary>
        protected byte[] ConvertFileToBinary(string filePath)
        {
            // The file is opened for read and write access, so the call needs write permission on
            // the file even though it only reads.
            using (FileStream fs = new FileStream(filePath,
                               FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            using (BinaryReader binReader = new BinaryReader(fs))
            {
                // The file length is cast to int and read in one call, so the whole file is held
                // in memory; an empty file gives a zero-length array.
                byte[] byteFile = binReader.ReadBytes((int) fs.Length);
                fs.Flush();
                binReader.Close();
                fs.Close();
                // Returning inside the using block still disposes the reader and stream before the
                // array reaches the caller.
                return byteFile;
            }
        }
    }
}
