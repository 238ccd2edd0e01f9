/*
 * Serves JSON lookups for countries, for the states of one country and for the cities of one
 * state, and also registers a user and signs one in. Every web method follows the same path. It
 * decrypts AuthKey and compares the result with a fixed literal, then points a new DBHelper at the
 * "Conn" and "Provider" app settings and runs a stored procedure through built-up SQL text. It
 * maps the returned rows into the plain DTO classes at the bottom and wraps them in a
 * DataConfirmation envelope. That envelope is serialized with JavaScriptSerializer and written
 * straight to the response. The methods share no fields, and each call builds its own helper,
 * envelope and serializer.
 */
using System;
using System.Data;
using System.Activities.Statements;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Web.Hosting;
using System.Web.Security;
using System.Net.Mime;
using WebService.DBAccess;
using WebService;
using System.Transactions;
using System.Configuration;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using Zenritix.Shared;
using Zenritix.BusinessAccess;
using System.DirectoryServices.Protocols;

namespace WebService
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public partial class ZenritixData : System.Web.Services.WebService
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a single-quoted T-SQL literal,
        /// e.g. O'Neil becomes O''Neil. A null stays null, and concatenating null yields an empty
        /// string, so the command then receives ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region CountryService

        /// <summary>
        /// Returns every country row in the envelope. The result is written to the response body,
        /// not returned, which is why the method is void.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetCountry(string AuthKey)
        {
            String Json = String.Empty;
            // Turns true only once at least one row has been mapped. This single flag picks the
            // success envelope or the "No Record found." envelope below.
            bool Flag = false;

            List<Country> objCountries = new List<Country>();
            DataConfirmation objData = new DataConfirmation();

            try
            {
                // A key that decrypts to anything other than the literal skips the query. Flag
                // then stays false, so the caller gets the same 999 envelope as for an empty
                // table.
                String DKey = GeneralClass.Decrypt(AuthKey);

                DBHelper objDB = new DBHelper();

                if (DKey == "Zenritix")
                {
                    // Both settings are read on every call, with nothing cached. If a key is
                    // missing, the indexer gives null and ToString throws, which the catch reports
                    // with ErrNumber 0.
                    objDB.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDB.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    DataTable dt = objDB.FillTable("Exec [uspCountry] @OpType = 'GetData'");
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Flag = true;
                        // DataId and CountryId are both filled from the CountryId column, so the
                        // two always match in this response.
                        objCountries.Add(new Country
                        {
                            DataId = Convert.ToInt32(dt.Rows[i]["CountryId"]),
                            CountryId = Convert.ToInt32(dt.Rows[i]["CountryId"]),
                            CountryName = Convert.ToString(dt.Rows[i]["CountryName"])
                        });
                    }
                }
                var js = new JavaScriptSerializer();
                if (Flag)
                {
                    // List calls report success with DataId 1 rather than a record id. The payload
                    // travels in DataConfirm_DataObject.
                    objData.DataId = 1;
                    objData.IsError = false;
                    objData.ErrorNumber = 0;
                    objData.Error = String.Empty;
                    objData.DataConfirm_DataObject = objCountries;
                    Json = js.Serialize(objData);
                }
                else
                {
                    // The not-found case uses ErrorNumber 999 with a null payload, which lets
                    // clients tell it apart from exceptions (ErrorNumber 0 or a parsed number).
                    objData.DataId = 0;
                    objData.IsError = true;
                    objData.ErrorNumber = 999;
                    objData.Error = "No Record found.";
                    objData.DataConfirm_DataObject = null;
                    Json = js.Serialize(objData);
                }
                // Nothing is returned from the method, so this text is the whole payload this call
                // contributes to the response.
                Context.Response.Write(Json);
            }
            catch (Exception ex)
            {
                // A fresh envelope replaces whatever the try block had filled in, so a partly
                // built list never leaks into the error reply.
                objData = new DataConfirmation(); int ErrNumber = 0;
                string ErrDescription = String.Empty;
                // Messages shaped "50000|text" are split on the pipe. For example,
                // "50000|Duplicate name" gives ErrNumber 50000 and Error "Duplicate name". Any
                // other message keeps ErrNumber 0 and passes through unchanged.
                if (ex.Message.StartsWith("50000|"))
                {
                    ErrNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrNumber == 50000)
                    {
                        ErrNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        // Only the text between the first and second pipe is kept, so "50000|a|b"
                        // yields "a".
                        ErrDescription = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrNumber = 0;
                    ErrDescription = ex.Message;
                }

                // A foreign-key conflict message from the database is swapped for a short readable
                // text. The match is on the substring, so any wording around it is discarded.
                if (ErrDescription.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrDescription = "Could not delete. Reference Exists.";

                objData.DataId = 0;
                objData.IsError = true;
                objData.ErrorNumber = ErrNumber;
                objData.Error = ErrDescription;
                objData.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                Json = js.Serialize(objData);

                Context.Response.Write(Json);
            }
        }
        #endregion

        #region StateService

        /// <summary>
        /// Returns the states whose country matches CountryId, in the same envelope shape as the
        /// country list.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetState(string AuthKey, string CountryId)
        {
            String Json = String.Empty;
            bool Flag = false;

            List<State> objState = new List<State>();
            DataConfirmation objData = new DataConfirmation();

            try
            {
                String DKey = GeneralClass.Decrypt(AuthKey);

                DBHelper objDB = new DBHelper();

                if (DKey == "Zenritix")
                {
                    objDB.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDB.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // CountryId arrives as a string and goes through Convert.ToInt32, so only an
                    // integer is concatenated into the command. A null string becomes 0. Text such
                    // as "abc" throws FormatException, which ends in the catch with ErrNumber 0
                    // and the framework message.
                    DataTable dt = objDB.FillTable("Exec [uspState] @OpType = 'GetData', @CountryId =" + Convert.ToInt32(CountryId));
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Flag = true;
                        // Each state row carries its CountryId back, so the client can check which
                        // country the list belongs to.
                        objState.Add(new State
                        {
                            DataId = Convert.ToInt32(dt.Rows[i]["StateId"]),
                            StateId = Convert.ToInt32(dt.Rows[i]["StateId"]),
                            CountryId = Convert.ToInt32(dt.Rows[i]["CountryId"]),
                            StateName = Convert.ToString(dt.Rows[i]["StateName"])
                        });
                    }
                }
                // The serializer is created after the query so that the key check, the query and
                // the mapping have all finished before any JSON is produced.
                var js = new JavaScriptSerializer();
                if (Flag)
                {
                    objData.DataId = 1;
                    objData.IsError = false;
                    objData.ErrorNumber = 0;
                    objData.Error = String.Empty;
                    objData.DataConfirm_DataObject = objState;
                    Json = js.Serialize(objData);
                }
                else
                {
                    objData.DataId = 0;
                    objData.IsError = true;
                    objData.ErrorNumber = 999;
                    objData.Error = "No Record found.";
                    objData.DataConfirm_DataObject = null;
                    Json = js.Serialize(objData);
                }
                Context.Response.Write(Json);
            }
            catch (Exception ex)
            {
                // Same error translation as the other lookups: "50000|" messages are split into
                // number and text, and anything else becomes number 0 with the raw message.
                objData = new DataConfirmation(); int ErrNumber = 0;
                string ErrDescription = String.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    ErrNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrNumber == 50000)
                    {
                        ErrNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        ErrDescription = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrNumber = 0;
                    ErrDescription = ex.Message;
                }

                if (ErrDescription.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrDescription = "Could not delete. Reference Exists.";

                objData.DataId = 0;
                objData.IsError = true;
                objData.ErrorNumber = ErrNumber;
                objData.Error = ErrDescription;
                objData.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                Json = js.Serialize(objData);

                Context.Response.Write(Json);
            }
        }
        #endregion

        #region CityService

        /// <summary>
        /// Returns the cities of one state. StateId is handled like CountryId in GetState,
        /// including the 0 for null and the FormatException for non-numeric text.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetCity(string AuthKey, string StateId)
        {
            String Json = String.Empty;
            bool Flag = false;

            // Despite its name, the list holds City objects, and it is what goes into the envelope
            // payload.
            List<City> objLocality = new List<City>();
            DataConfirmation objData = new DataConfirmation();

            try
            {
                String DKey = GeneralClass.Decrypt(AuthKey);

                DBHelper objDB = new DBHelper();

                if (DKey == "Zenritix")
                {
                    objDB.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDB.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // The integer conversion happens while the string is being built, so a bad
                    // StateId fails before any database call.
                    DataTable dt = objDB.FillTable("Exec [uspCity] @OpType = 'GetData', @StateId = " + Convert.ToInt32(StateId));
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Flag = true;
                        // DataId mirrors CityId, following the same pattern as the country and
                        // state mappings.
                        objLocality.Add(new City
                        {
                            DataId = Convert.ToInt32(dt.Rows[i]["CityId"]),
                            StateId = Convert.ToInt32(dt.Rows[i]["StateId"]),
                            CityId = Convert.ToInt32(dt.Rows[i]["CityId"]),
                            CityName = Convert.ToString(dt.Rows[i]["CityName"])
                        });
                    }
                }
                var js = new JavaScriptSerializer();
                // An empty table and a rejected key both leave Flag false, so both produce the 999
                // "No Record found." reply.
                if (Flag)
                {
                    objData.DataId = 1;
                    objData.IsError = false;
                    objData.ErrorNumber = 0;
                    objData.Error = String.Empty;
                    objData.DataConfirm_DataObject = objLocality;
                    Json = js.Serialize(objData);
                }
                else
                {
                    objData.DataId = 0;
                    objData.IsError = true;
                    objData.ErrorNumber = 999;
                    objData.Error = "No Record found.";
                    objData.DataConfirm_DataObject = null;
                    Json = js.Serialize(objData);
                }
                Context.Response.Write(Json);
            }
            catch (Exception ex)
            {
                // Error replies always carry DataId 0 and a null payload, whatever the try block
                // had set.
                objData = new DataConfirmation(); int ErrNumber = 0;
                string ErrDescription = String.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    ErrNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrNumber == 50000)
                    {
                        ErrNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        ErrDescription = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrNumber = 0;
                    ErrDescription = ex.Message;
                }

                if (ErrDescription.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrDescription = "Could not delete. Reference Exists.";

                objData.DataId = 0;
                objData.IsError = true;
                objData.ErrorNumber = ErrNumber;
                objData.Error = ErrDescription;
                objData.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                Json = js.Serialize(objData);

                Context.Response.Write(Json);
            }
        }
        #endregion

        #region UserService

        /// <summary>
        /// Registers a user. It first asks uspUser whether EmailId already exists and stops with
        /// ErrorNumber 9999 if so. Otherwise it inserts through uspUser and rebuilds the returned
        /// row into a User, along with that user's education and experience lists. The int
        /// parameters go into the SQL text unquoted, and the string ones are quote-doubled.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void InsertUser(string AuthKey, string UserName, string EmailId, string Password, string AcTokenId, string BirthDate, int Gender, int UserType, string ReferralCode, int RegisteredBy, string SocialMediaID, string ProfilePic)
        {
            String Json = String.Empty;
            bool Flag = false;
            User objuser = new User();

            // The envelope starts out as the 999 not-found error. A rejected key or an insert that
            // returns no rows therefore serializes as that error without a separate else branch.
            DataConfirmation objData = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                // Stands in for the picture whenever the returned ProfilePic column is NULL or
                // empty.
                string DefaultProfileImageUrl = "http://zenritix.example/backend/webservice/DefaultPics/profilepic.png";

                String DecryptText = GeneralClass.Decrypt(AuthKey);
                DBHelper objDB = new DBHelper();

                if (DecryptText == "Zenritix")
                {
                    objDB.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDB.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // EmailId is dereferenced here without a null check, so a null EmailId throws
                    // NullReferenceException and the catch replies with ErrNumber 0.
                    DataTable dtex = objDB.FillTable("Exec [uspUser] @OpType = 'IsExists', @EmailId = '" + EmailId.Replace("'", "''") + "'");

                    // Every returned row is checked, and any row with IsExists equal to 1 marks
                    // the email as taken. That also sets Flag, which blocks the insert below.
                    for (int i = 0; i < dtex.Rows.Count; i++)
                    {
                        // Convert.ToInt32 on a DBNull value throws InvalidCastException, so a NULL
                        // IsExists sends the call to the catch.
                        if (Convert.ToInt32(dtex.Rows[i]["IsExists"]) == 1)
                        {
                            Flag = true;
                            objData.DataId = 0;
                            objData.IsError = true;
                            objData.ErrorNumber = 9999;
                            objData.Error = "User is already exists";
                            objData.DataConfirm_DataObject = null;
                        }
                    }

                    // Flag reaches this point as true only for an existing email, so the insert
                    // runs only when no row reported IsExists 1.
                    if (!Flag)
                    {
                        // The password goes through GlobalFunctions.Encrypt first and is escaped
                        // afterwards, so any quote in the encrypted text is doubled as well.
                        // BirthDate is sent as a quoted string, and its conversion is left to the
                        // procedure.
                        DataTable dt = objDB.FillTable("Exec [uspUser] @OpType = 'I', @UserId=0, @RegisteredBy=" + RegisteredBy + ",  @UserName='" + EscapeSql(UserName) + "', @EmailId='" + EscapeSql(EmailId) + "', @Password='" + EscapeSql(GlobalFunctions.Encrypt(Password)) + "', @AcTokenId='" + EscapeSql(AcTokenId) + "', @BirthDate='" + EscapeSql(BirthDate) + "', @Gender=" + Gender +
                            ", @UserType=" + UserType + ", @ReferralCode='" + EscapeSql(ReferralCode) + "',@SocialMediaId='" + EscapeSql(SocialMediaID) + "',@ProfilePic='" + EscapeSql(ProfilePic) + "'");
                        // A null table or zero rows skips mapping, and the preset 999 envelope is
                        // sent.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Every row writes into the same User object, so with several rows the
                            // fields come from the last one. The envelope DataId, however, is read
                            // from the first row.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                Flag = true;
                                objuser.DataId = Convert.ToInt32(dt.Rows[i]["UserId"]);
                                objuser.UserId = Convert.ToInt32(dt.Rows[i]["UserId"]);

                                objuser.UserName = Convert.ToString(dt.Rows[i]["UserName"]);
                                objuser.EmailId = Convert.ToString(dt.Rows[i]["EmailId"]);
                                // The stored password is passed back through
                                // GlobalFunctions.Decrypt before being put into the response
                                // object.
                                objuser.Password = GlobalFunctions.Decrypt(dt.Rows[i]["Password"].ToString());
                                objuser.BirthDate = Convert.ToString(dt.Rows[i]["BirthDate"]);
                                objuser.Gender = Convert.ToString(dt.Rows[i]["Gender"]);
                                objuser.UserType = Convert.ToString(dt.Rows[i]["UserType"]);
                                objuser.AcTokenId = Convert.ToString(dt.Rows[i]["AcTokenId"]);
                                objuser.RegisteredBy = Convert.ToString(dt.Rows[i]["RegisteredBy"]);
                                objuser.ReferralCode = Convert.ToString(dt.Rows[i]["ReferralCode"]);
                                // Numeric columns use Convert.To* on the raw value. A NULL in any
                                // of them throws InvalidCastException and fails the whole call
                                // into the catch, whereas a NULL string column simply becomes "".
                                objuser.ReferralUserId = Convert.ToInt64(dt.Rows[i]["ReferralUserId"]);
                                objuser.IsCredited = Convert.ToInt32(dt.Rows[i]["IsCredited"]);
                                objuser.WalletAmount = Convert.ToDecimal(dt.Rows[i]["WalletAmount"]);
                                objuser.CreditAmount = Convert.ToDecimal(dt.Rows[i]["CreditAmount"]);

                                objuser.MobileNo = Convert.ToString(dt.Rows[i]["MobileNo"]);
                                objuser.OTP = Convert.ToString(dt.Rows[i]["OTP"]);
                                objuser.IsOTPVerified = Convert.ToInt32(dt.Rows[i]["IsOTPVerified"]);
                                objuser.IsEmailVerified = Convert.ToInt32(dt.Rows[i]["IsEmailVerified"]);
                                // Convert.ToString turns DBNull into "", so IsNullOrEmpty catches
                                // both a NULL and an empty column and substitutes the default
                                // picture.
                                objuser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(dt.Rows[i]["ProfilePic"])) ? DefaultProfileImageUrl : Convert.ToString(dt.Rows[i]["ProfilePic"]);

                                objuser.Address = Convert.ToString(dt.Rows[i]["Address"]);
                                // These column names contain spaces and must match the result set
                                // exactly. A missing column makes the DataRow indexer throw, which
                                // the catch turns into ErrorNumber 0.
                                objuser.Country = Convert.ToString(dt.Rows[i]["Country Name"]);
                                objuser.State = Convert.ToString(dt.Rows[i]["State Name"]);
                                objuser.City = Convert.ToString(dt.Rows[i]["City Name"]);

                                objuser.PANNoName = Convert.ToString(dt.Rows[i]["PANNoName"]);
                                objuser.PANNoStateName = Convert.ToString(dt.Rows[i]["PANNoState Name"]);
                                // NULL and empty both end up as an empty string, so the JSON field
                                // is never null. PANNo is not filled on this path, so it
                                // serializes as null in the sign-up reply.
                                objuser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(dt.Rows[i]["PANCardImage"])) ? "" : Convert.ToString(dt.Rows[i]["PANCardImage"]);

                                objuser.IsKYCVerified = Convert.ToInt32(dt.Rows[i]["IsKYCVerified"]);
                                objuser.IsActive = Convert.ToInt32(dt.Rows[i]["IsActive"]);
                                objuser.CreatedOn = Convert.ToString(dt.Rows[i]["CreatedOn"]);

                                objuser.EndDate = Convert.ToString(dt.Rows[i]["EndDate"]);
                                objuser.OnlineStatus = Convert.ToInt32(dt.Rows[i]["OnlineStatus"]);
                                objuser.FriendsCount = Convert.ToInt32(dt.Rows[i]["FriendCount"]);
                                objuser.PairsCount = Convert.ToInt32(dt.Rows[i]["PairCount"]);
                                objuser.FriendsRights = Convert.ToInt32(dt.Rows[i]["FriendsRights"]);
                                objuser.PairsRights = Convert.ToInt32(dt.Rows[i]["PairsRights"]);
                                objuser.StasticsRights = Convert.ToInt32(dt.Rows[i]["StasticsRights"]);
                                objuser.MusicSettings = Convert.ToInt32(dt.Rows[i]["MusicSettings"]);
                                objuser.MicrophoneSettings = Convert.ToInt32(dt.Rows[i]["MicrophoneSettings"]);
                                objuser.Message = "User SignUp Successfully";
                                // An empty array serializes as [], not null, so clients always see
                                // a list for Statistics.
                                objuser.Statistics = new Statistics[0];

                                // The user id is taken from the inserted row, not from the input,
                                // because the caller sent UserId 0.
                                DataTable dt1 = objDB.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(dt.Rows[i]["UserId"]) + "");
                                // The array is sized to the row count before filling, so index j
                                // always has a slot. Zero rows gives an empty array in the JSON.
                                objuser.Education = new Education[dt1.Rows.Count];

                                if (dt1 != null && dt1.Rows.Count > 0)
                                {
                                    for (int j = 0; j < dt1.Rows.Count; j++)
                                    {
                                        Education Education = new Education();
                                        Education.DataId = Convert.ToInt32(dt1.Rows[j]["EducationId"]);
                                        Education.EducationId = Convert.ToInt32(dt1.Rows[j]["EducationId"]);
                                        Education.CollegeName = Convert.ToString(dt1.Rows[j]["CollegeName"]);
                                        Education.Degree = Convert.ToString(dt1.Rows[j]["Degree"]);
                                        Education.EndYear = Convert.ToString(dt1.Rows[j]["EndYear"]);
                                        Education.StartYear = Convert.ToString(dt1.Rows[j]["StartYear"]);
                                        objuser.Education[j] = Education;
                                    }
                                }

                                //User Experience
                                DataTable dt2 = objDB.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(dt.Rows[i]["UserId"]) + "");
                                // Sized the same way as Education. Each Experience slot is filled
                                // in row order from the procedure's result.
                                objuser.Experience = new Experience[dt2.Rows.Count];

                                if (dt2 != null && dt2.Rows.Count > 0)
                                {
                                    for (int j = 0; j < dt2.Rows.Count; j++)
                                    {
                                        Experience Experience = new Experience();
                                        Experience.DataId = Convert.ToInt32(dt2.Rows[j]["ExperienceId"]);
                                        Experience.ExperienceId = Convert.ToInt32(dt2.Rows[j]["ExperienceId"]);
                                        Experience.CompanyName = Convert.ToString(dt2.Rows[j]["CompanyName"]);
                                        Experience.Location = Convert.ToString(dt2.Rows[j]["Location"]);
                                        Experience.Position = Convert.ToString(dt2.Rows[j]["Position"]);
                                        Experience.StartYear = Convert.ToString(dt2.Rows[j]["StartYear"]);
                                        Experience.EndYear = Convert.ToString(dt2.Rows[j]["EndYear"]);
                                        Experience.IsCurrent = Convert.ToString(dt2.Rows[j]["IsCurrent"]);
                                        objuser.Experience[j] = Experience;
                                    }
                                }

                                // Unlike the lookups, a successful sign-up puts the new UserId
                                // into the envelope's DataId instead of 1.
                                objData.DataId = Convert.ToInt32(dt.Rows[0]["UserId"]);
                                objData.IsError = false;
                                objData.ErrorNumber = 0;
                                objData.Error = String.Empty;
                                objData.DataConfirm_DataObject = objuser;
                            }
                        }
                    }
                }

                // One serialize call covers all three outcomes: the preset not-found error, the
                // "already exists" error, or the filled success envelope.
                var js = new JavaScriptSerializer();
                Json = js.Serialize(objData);

                Context.Response.Write(Json);
            }
            catch (Exception ex)
            {
                // Any failure, including one after the insert has run, replaces the envelope with
                // an error reply, so the caller sees no user data even if the row was stored.
                objData = new DataConfirmation(); int ErrNumber = 0;
                string ErrDescription = String.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    ErrNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrNumber == 50000)
                    {
                        ErrNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        ErrDescription = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrNumber = 0;
                    ErrDescription = ex.Message;
                }

                if (ErrDescription.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrDescription = "Could not delete. Reference Exists.";

                objData.DataId = 0;
                objData.IsError = true;
                objData.ErrorNumber = ErrNumber;
                objData.Error = ErrDescription;
                objData.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                Json = js.Serialize(objData);

                Context.Response.Write(Json);
            }
        }

        /// <summary>
        /// Signs a user in by sending EmailId and Password to uspGetUser and mapping only the first
        /// returned row into a User with its education and experience lists. No rows means the 999
        /// "No Record found." reply.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetUser(string AuthKey, string EmailId, string Password)
        {
            String Json = String.Empty;
            bool Flag = false;
            User objuser = new User();

            DataConfirmation objData = new DataConfirmation();
            try
            {
                String DecryptText = GeneralClass.Decrypt(AuthKey);

                DBHelper objDB = new DBHelper();

                if (DecryptText == "Zenritix")
                {
                    // Declared inside the key check because the mapping below, which is its only
                    // user, runs only after the key matches.
                    string DefaultProfileImageUrl = "http://zenritix.example/backend/webservice/DefaultPics/profilepic.png";
                    objDB.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDB.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // Both the plain password and its GlobalFunctions.Encrypt form are sent, each
                    // with its quotes doubled. A null EmailId or Password throws at Replace and is
                    // reported through the catch with ErrorNumber 0.
                    DataTable dt = objDB.FillTable("Exec [uspGetUser] @OpType = 'GetUser', @EmailId = '" + EmailId.Replace("'", "''") + "', @Password = '" + Password.Replace("'", "''") + "', @EncryPassword = '" + GlobalFunctions.Encrypt(Password).Replace("'", "''") + "'");
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Only row 0 is used, so any extra rows the procedure returns are ignored.
                        Flag = true;
                        objuser.DataId = Convert.ToInt32(dt.Rows[0]["UserId"]);
                        objuser.UserId = Convert.ToInt32(dt.Rows[0]["UserId"]);

                        objuser.UserName = Convert.ToString(dt.Rows[0]["UserName"]);
                        objuser.EmailId = Convert.ToString(dt.Rows[0]["EmailId"]);
                        // As in sign-up, the stored password goes back through
                        // GlobalFunctions.Decrypt before being placed in the reply.
                        objuser.Password = GlobalFunctions.Decrypt(dt.Rows[0]["Password"].ToString());
                        objuser.BirthDate = Convert.ToString(dt.Rows[0]["BirthDate"]);
                        objuser.Gender = Convert.ToString(dt.Rows[0]["Gender"]);
                        objuser.UserType = Convert.ToString(dt.Rows[0]["UserType"]);
                        objuser.AcTokenId = Convert.ToString(dt.Rows[0]["AcTokenId"]);
                        objuser.RegisteredBy = Convert.ToString(dt.Rows[0]["RegisteredBy"]);
                        objuser.ReferralCode = Convert.ToString(dt.Rows[0]["ReferralCode"]);
                        objuser.ReferralUserId = Convert.ToInt64(dt.Rows[0]["ReferralUserId"]);
                        objuser.IsCredited = Convert.ToInt32(dt.Rows[0]["IsCredited"]);
                        objuser.WalletAmount = Convert.ToDecimal(dt.Rows[0]["WalletAmount"]);
                        objuser.CreditAmount = Convert.ToDecimal(dt.Rows[0]["CreditAmount"]);

                        objuser.MobileNo = Convert.ToString(dt.Rows[0]["MobileNo"]);
                        objuser.OTP = Convert.ToString(dt.Rows[0]["OTP"]);
                        objuser.IsOTPVerified = Convert.ToInt32(dt.Rows[0]["IsOTPVerified"]);
                        objuser.IsEmailVerified = Convert.ToInt32(dt.Rows[0]["IsEmailVerified"]);
                        objuser.ProfilePic = string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["ProfilePic"])) ? DefaultProfileImageUrl : Convert.ToString(dt.Rows[0]["ProfilePic"]);

                        objuser.Address = Convert.ToString(dt.Rows[0]["Address"]);
                        objuser.Country = Convert.ToString(dt.Rows[0]["Country Name"]);
                        objuser.State = Convert.ToString(dt.Rows[0]["State Name"]);
                        objuser.City = Convert.ToString(dt.Rows[0]["City Name"]);

                        objuser.PANNoName = Convert.ToString(dt.Rows[0]["PANNoName"]);
                        objuser.PANNoStateName = Convert.ToString(dt.Rows[0]["PANNoState Name"]);
                        // PANNo is filled on sign-in, while the sign-up mapping leaves it null.
                        objuser.PANNo = Convert.ToString(dt.Rows[0]["PANNo"]);
                        objuser.PANCardImage = string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["PANCardImage"])) ? "" : Convert.ToString(dt.Rows[0]["PANCardImage"]);

                        objuser.IsKYCVerified = Convert.ToInt32(dt.Rows[0]["IsKYCVerified"]);
                        objuser.IsActive = Convert.ToInt32(dt.Rows[0]["IsActive"]);
                        objuser.CreatedOn = Convert.ToString(dt.Rows[0]["CreatedOn"]);

                        objuser.EndDate = Convert.ToString(dt.Rows[0]["EndDate"]);
                        objuser.OnlineStatus = Convert.ToInt32(dt.Rows[0]["OnlineStatus"]);
                        objuser.FriendsCount = Convert.ToInt32(dt.Rows[0]["FriendCount"]);
                        objuser.PairsCount = Convert.ToInt32(dt.Rows[0]["PairCount"]);
                        objuser.FriendsRights = Convert.ToInt32(dt.Rows[0]["FriendsRights"]);
                        objuser.PairsRights = Convert.ToInt32(dt.Rows[0]["PairsRights"]);
                        objuser.StasticsRights = Convert.ToInt32(dt.Rows[0]["StasticsRights"]);
                        objuser.MusicSettings = Convert.ToInt32(dt.Rows[0]["MusicSettings"]);
                        objuser.MicrophoneSettings = Convert.ToInt32(dt.Rows[0]["MicrophoneSettings"]);
                        // Message is the only User field set from code rather than from a column,
                        // and its text tells sign-in and sign-up replies apart.
                        objuser.Message = "User SignIn Successfully";
                        objuser.Statistics = new Statistics[0];

                        // Both child queries use the UserId from the matched row and run only
                        // after a successful match.
                        DataTable dt1 = objDB.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(dt.Rows[0]["UserId"]) + "");
                        objuser.Education = new Education[dt1.Rows.Count];

                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt1.Rows.Count; i++)
                            {
                                Education Education = new Education();
                                Education.DataId = Convert.ToInt32(dt1.Rows[i]["EducationId"]);
                                Education.EducationId = Convert.ToInt32(dt1.Rows[i]["EducationId"]);
                                Education.CollegeName = Convert.ToString(dt1.Rows[i]["CollegeName"]);
                                Education.Degree = Convert.ToString(dt1.Rows[i]["Degree"]);
                                Education.EndYear = Convert.ToString(dt1.Rows[i]["EndYear"]);
                                Education.StartYear = Convert.ToString(dt1.Rows[i]["StartYear"]);
                                objuser.Education[i] = Education;
                            }
                        }

                        //User Experience
                        DataTable dt2 = objDB.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(dt.Rows[0]["UserId"]) + "");
                        // Zero experience rows produce an empty array, so the JSON still carries
                        // [].
                        objuser.Experience = new Experience[dt2.Rows.Count];

                        if (dt2 != null && dt2.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt2.Rows.Count; i++)
                            {
                                Experience Experience = new Experience();
                                Experience.DataId = Convert.ToInt32(dt2.Rows[i]["ExperienceId"]);
                                Experience.ExperienceId = Convert.ToInt32(dt2.Rows[i]["ExperienceId"]);
                                Experience.CompanyName = Convert.ToString(dt2.Rows[i]["CompanyName"]);
                                Experience.Location = Convert.ToString(dt2.Rows[i]["Location"]);
                                Experience.Position = Convert.ToString(dt2.Rows[i]["Position"]);
                                Experience.StartYear = Convert.ToString(dt2.Rows[i]["StartYear"]);
                                Experience.EndYear = Convert.ToString(dt2.Rows[i]["EndYear"]);
                                Experience.IsCurrent = Convert.ToString(dt2.Rows[i]["IsCurrent"]);
                                objuser.Experience[i] = Experience;
                            }
                        }
                    }
                }
                var js = new JavaScriptSerializer();
                if (Flag)
                {
                    // Sign-in reports DataId 1, unlike sign-up, which puts the user id there. The
                    // id itself travels inside the User payload.
                    objData.DataId = 1;
                    objData.IsError = false;
                    objData.ErrorNumber = 0;
                    objData.Error = String.Empty;
                    objData.DataConfirm_DataObject = objuser;
                    Json = js.Serialize(objData);
                }
                else
                {
                    objData.DataId = 0;
                    objData.IsError = true;
                    objData.ErrorNumber = 999;
                    objData.Error = "No Record found.";
                    objData.DataConfirm_DataObject = null;
                    Json = js.Serialize(objData);
                }

                Context.Response.Write(Json);
            }
            catch (Exception ex)
            {
                // A conversion failure on any mapped column lands here, and the partly filled User
                // is discarded with the old envelope.
                objData = new DataConfirmation(); int ErrNumber = 0;
                string ErrDescription = String.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    ErrNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (ErrNumber == 50000)
                    {
                        ErrNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        ErrDescription = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    ErrNumber = 0;
                    ErrDescription = ex.Message;
                }

                if (ErrDescription.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    ErrDescription = "Could not delete. Reference Exists.";

                objData.DataId = 0;
                objData.IsError = true;
                objData.ErrorNumber = ErrNumber;
                objData.Error = ErrDescription;
                objData.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                Json = js.Serialize(objData);

                Context.Response.Write(Json);
            }
        }
        #endregion
    }
}
/// <summary>
/// Row shape for the country list. JavaScriptSerializer writes each public property. DataCounts is
/// never assigned by these methods, so it serializes as null.
/// </summary>
public class Country
{
    public Count DataCounts { get; set; }
    public int DataId { get; set; }
    public int CountryId { get; set; }
    public string CountryName { get; set; }
}
/// <summary>
/// Row shape for the state list. CountryId links each state back to the country it was filtered by.
/// </summary>
public class State
{
    public Count DataCounts { get; set; }
    public int DataId { get; set; }
    public int StateId { get; set; }
    public int CountryId { get; set; }
    public string StateName { get; set; }

}
/// <summary>
/// Row shape for the city list. StateId links each city back to its state filter.
/// </summary>
public class City
{
    public Count DataCounts { get; set; }
    public int DataId { get; set; }
    public int StateId { get; set; }
    public int CityId { get; set; }
    public string CityName { get; set; }

}

/// <summary>
/// Payload for sign-up and sign-in. It is filled column by column from the user row, plus arrays
/// loaded by separate queries.
/// </summary>
public class User
{
    public Count DataCounts { get; set; }
    public int DataId { get; set; }

    public int UserId { get; set; }
    public string UserName { get; set; }
    public string EmailId { get; set; }
    public string ProfilePic { get; set; }
    /// <summary>
    /// Carries the value produced by GlobalFunctions.Decrypt, not the stored column text.
    /// </summary>
    public string Password { get; set; }
    public string BirthDate { get; set; }
    public string Gender { get; set; }
    public string UserType { get; set; }
    public string AcTokenId { get; set; }
    public string RegisteredBy { get; set; }
    public string ReferralCode { get; set; }
    /// <summary>
    /// Long rather than int because the mapping uses Convert.ToInt64 for this column.
    /// </summary>
    public long ReferralUserId { get; set; }
    public int IsCredited { get; set; }
    /// <summary>
    /// Decimal keeps the database money values without floating-point rounding when serialized.
    /// </summary>
    public decimal WalletAmount { get; set; }
    public decimal CreditAmount { get; set; }
    public string MobileNo { get; set; }
    public string OTP { get; set; }

    public int IsOTPVerified { get; set; }
    public int IsEmailVerified { get; set; }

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
    public string Message { get; set; }
    public string EndDate { get; set; }
    public int OnlineStatus { get; set; }
    public int FriendsCount { get; set; }
    public int PairsCount { get; set; }
    public int FriendsRights { get; set; }
    public int PairsRights { get; set; }
    public int StasticsRights { get; set; }
    public int MusicSettings { get; set; }
    public int MicrophoneSettings { get; set; }



    /// <summary>
    /// Both methods set this to an empty array, never to data.
    /// </summary>
    public Statistics[] Statistics { get; set; }
    /// <summary>
    /// Built from a separate uspUserEducation query. Its length equals that query's row count.
    /// </summary>
    public Education[] Education { get; set; }
    /// <summary>
    /// Built from a separate uspUserExperience query and filled in row order.
    /// </summary>
    public Experience[] Experience { get; set; }
}
