/*
 * Serves five JSON web methods that share one pattern. Each method decrypts the AuthKey argument
 * with GeneralClass.Decrypt. Only when the result equals a fixed literal does it point a DBHelper
 * at the "Conn" and "Provider" app settings and run stored procedure calls built as strings.
 * Returned rows are mapped into result objects, wrapped in a DataConfirmation and serialized with
 * JavaScriptSerializer directly into the current HTTP response instead of being returned. A
 * rejected key and an empty result produce the same reply, ErrorNumber 999 with "No Record
 * found.", and every method ends in the same catch block that turns an exception into an error
 * DataConfirmation.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebService;
using WebService.DBAccess;
using Zenritix.BusinessAccess;

namespace WebService
{
    public partial class ZenritixData : System.Web.Services.WebService
    {
        #region Profile

        /// <summary>
        /// Sends three integer settings to uspGetUser with OpType 'ChangeProfileSettings' and
        /// echoes back the rows the procedure returns as ProfileSettings items. No range check is
        /// made on the settings here; they go into the command text exactly as passed.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void ChangeProfileSettings(string AuthKey, long UserId, int FriendListSettings, int PairListSettings, int StatasticsSettings)
        {
            // strScript receives the serialized JSON. It is written with Response.Write in both
            // the try path and the catch path, so the method writes its reply instead of returning
            // it.
            string strScript = string.Empty;
            // IsRecordFound is set only inside the row loop. It therefore stays false when the key
            // check fails, when the table is null and when it has zero rows, and all three cases
            // reach the same 999 branch.
            bool IsRecordFound = false;
            List<ProfileSettings> lstProfileSettings = new List<ProfileSettings>();
            DataConfirmation objDataConfirmation = new DataConfirmation();
            try
            {
                // A key that decrypts to anything other than the literal does not throw; it skips
                // the database work. An exception raised by Decrypt itself is reported by the
                // catch block.
                string strAuthKey = GeneralClass.Decrypt(AuthKey);
                DBHelper objDBHelper = new DBHelper();
                if (strAuthKey == "Zenritix")
                {
                    // The connection settings are read on every call. A missing "Conn" or
                    // "Provider" key makes the indexer return null, so ToString throws
                    // NullReferenceException, which the catch block reports with ErrorNumber 0.
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // The arguments map to @FriendRights, @PairRights and @StatsticsRights in that
                    // order. For example, UserId 42 with settings 1, 0, 2 builds
                    // "@SignUpUserId=42, @FriendRights=1, @PairRights=0,@StatsticsRights=2".
                    DataTable dtbl = objDBHelper.FillTable("Exec [uspGetUser] @OpType = 'ChangeProfileSettings',  @SignUpUserId=" + UserId + ", @FriendRights=" + FriendListSettings + ", @PairRights=" + PairListSettings + ",@StatsticsRights=" + StatasticsSettings + "");
                    if (dtbl != null && dtbl.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtbl.Rows.Count; i++)
                        {
                            // Each returned row becomes one ProfileSettings item, and DataId
                            // repeats the UserId column. Convert.ToInt32 throws on a DBNull or an
                            // out-of-range value, which abandons the whole list and goes to the
                            // catch block.
                            IsRecordFound = true;
                            lstProfileSettings.Add(new ProfileSettings
                            {
                                DataId = Convert.ToInt32(dtbl.Rows[i]["UserId"]),
                                UserId = Convert.ToInt32(dtbl.Rows[i]["UserId"]),
                                FriendsRights = Convert.ToInt32(dtbl.Rows[i]["FriendsRights"]),
                                PairsRights = Convert.ToInt32(dtbl.Rows[i]["PairsRights"]),
                                StasticsRights = Convert.ToInt32(dtbl.Rows[i]["StasticsRights"])
                            });
                        }
                    }
                }

                JavaScriptSerializer js = new JavaScriptSerializer();
                if (IsRecordFound)
                {
                    // DataId 1 with IsError false marks success. The payload is the full list,
                    // even when the procedure returned several rows.
                    objDataConfirmation.DataId = 1;
                    objDataConfirmation.IsError = false;
                    objDataConfirmation.ErrorNumber = 0;
                    objDataConfirmation.Error = string.Empty;
                    objDataConfirmation.DataConfirm_DataObject = lstProfileSettings;
                    strScript = js.Serialize(objDataConfirmation);
                }
                else
                {
                    // ErrorNumber 999 is the not-found code used by all five methods. From it
                    // alone a client cannot tell a rejected key from an empty result.
                    objDataConfirmation.DataId = 0;
                    objDataConfirmation.IsError = true;
                    objDataConfirmation.ErrorNumber = 999;
                    objDataConfirmation.Error = "No Record found.";
                    objDataConfirmation.DataConfirm_DataObject = null;
                    strScript = js.Serialize(objDataConfirmation);
                }
                HttpContext.Current.Response.Write(strScript);
            }
            catch (Exception ex)
            {
                // The catch block starts from a fresh DataConfirmation, so nothing assigned during
                // the try block reaches the error reply.
                objDataConfirmation = new DataConfirmation();
                int iErrorNumber = 0;
                string strErrorMessage = string.Empty;
                // A message shaped as "50000|text" carries a custom error number and text. For
                // example, "50000|Balance too low" gives ErrorNumber 50000 and Error "Balance too
                // low". Only the segment after the first pipe is kept, so "50000|a|b" yields "a".
                if (ex.Message.StartsWith("50000|"))
                {
                    iErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (iErrorNumber == 50000)
                    {
                        iErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        strErrorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    // Any other exception, such as a conversion, missing column or database error,
                    // is reported with ErrorNumber 0 and its full message.
                    iErrorNumber = 0;
                    strErrorMessage = ex.Message;
                }
                // A foreign-key conflict message is swapped for a short fixed text. The test is a
                // substring match, so it runs whichever ErrorNumber was chosen above.
                if (strErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    strErrorMessage = "Could not delete. Reference Exists.";

                objDataConfirmation.DataId = 0;
                objDataConfirmation.IsError = true;
                objDataConfirmation.ErrorNumber = iErrorNumber;
                objDataConfirmation.Error = strErrorMessage;
                objDataConfirmation.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                strScript = js.Serialize(objDataConfirmation);
                HttpContext.Current.Response.Write(strScript);
            }
        }

        #endregion Profile

        #region Wallet

        /// <summary>
        /// Reads the wallet rows for one user through uspGetUser with OpType 'GetWalletBalance'. It
        /// returns them as WalletBalance items that hold the deposit, winning and wallet amounts as
        /// decimals, with DataId copied from the UserId column.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetWalletBalance(string AuthKey, long UserId)
        {
            // The JSON text is built in one of three places, success, not-found or catch, and is
            // written once at the end of the path taken.
            string strScript = string.Empty;
            bool IsRecordFound = false;
            List<WalletBalance> lstWalletBalance = new List<WalletBalance>();
            DataConfirmation objDataConfirmation = new DataConfirmation();
            try
            {
                string strAuthKey = GeneralClass.Decrypt(AuthKey);
                DBHelper objDBHelper = new DBHelper();
                if (strAuthKey == "Zenritix")
                {
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // For example, UserId 7 builds "Exec [uspGetUser] @OpType =
                    // 'GetWalletBalance', @SignupUserId=7". Only the user id is sent.
                    DataTable dtbl = objDBHelper.FillTable("Exec [uspGetUser] @OpType = 'GetWalletBalance', @SignupUserId=" + UserId + "");
                    if (dtbl != null && dtbl.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtbl.Rows.Count; i++)
                        {
                            IsRecordFound = true;
                             // Convert.ToDecimal keeps the amounts as decimal values. A DBNull in
                             // any amount column throws InvalidCastException, and the caller then
                             // gets the catch-block error instead of partial balances.
                             lstWalletBalance.Add(new WalletBalance
                            {
                                DataId = Convert.ToInt32(dtbl.Rows[i]["UserId"]),                               
                                UserId = Convert.ToInt32(dtbl.Rows[i]["UserId"]),
                                DepositAmount = Convert.ToDecimal(dtbl.Rows[i]["DepositAmount"]),
                                WinningAmount = Convert.ToDecimal(dtbl.Rows[i]["WinningAmount"]),
                                WalletAmount = Convert.ToDecimal(dtbl.Rows[i]["WalletAmount"])
                            });
                        }
                    }
                }

                JavaScriptSerializer js = new JavaScriptSerializer();
                if (IsRecordFound)
                {
                    // Each returned row becomes its own list entry, so a procedure returning
                    // several rows yields several balances under one success reply.
                    objDataConfirmation.DataId = 1;
                    objDataConfirmation.IsError = false;
                    objDataConfirmation.ErrorNumber = 0;
                    objDataConfirmation.Error = string.Empty;
                    objDataConfirmation.DataConfirm_DataObject = lstWalletBalance;
                    strScript = js.Serialize(objDataConfirmation);
                }
                else
                {
                    // This branch covers a wrong key, a null table and zero rows alike.
                    objDataConfirmation.DataId = 0;
                    objDataConfirmation.IsError = true;
                    objDataConfirmation.ErrorNumber = 999;
                    objDataConfirmation.Error = "No Record found.";
                    objDataConfirmation.DataConfirm_DataObject = null;
                    strScript = js.Serialize(objDataConfirmation);
                }
                HttpContext.Current.Response.Write(strScript);
            }
            catch (Exception ex)
            {
                // This translation matches ChangeProfileSettings. A "50000|" prefix yields
                // ErrorNumber 50000 and the text after the pipe; anything else yields 0 and the
                // raw message.
                objDataConfirmation = new DataConfirmation();
                int iErrorNumber = 0;
                string strErrorMessage = string.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    iErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (iErrorNumber == 50000)
                    {
                        iErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        strErrorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    iErrorNumber = 0;
                    strErrorMessage = ex.Message;
                }
                // The foreign-key substitution runs here too, even though this method only reads
                // data.
                if (strErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    strErrorMessage = "Could not delete. Reference Exists.";

                objDataConfirmation.DataId = 0;
                objDataConfirmation.IsError = true;
                objDataConfirmation.ErrorNumber = iErrorNumber;
                objDataConfirmation.Error = strErrorMessage;
                objDataConfirmation.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                strScript = js.Serialize(objDataConfirmation);
                HttpContext.Current.Response.Write(strScript);
            }
        }

        #endregion Wallet

        #region Getting Profile
        /// <summary>
        /// Builds one ProfileDisplay from row 0 of uspGetUser 'GetProfile', then attaches education
        /// and experience lists for the person being viewed. UserFriendId 0 means the caller's own
        /// profile, so the related lists and the reply's UserId use the UserId column of that row.
        /// Any other value uses UserFriendId directly.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat=ResponseFormat.Json)]
        public void GetProfile(string AuthKey, long UserId, long UserFriendId)
        {
            string strScript = string.Empty;
            bool IsRecordFound=false;
            // A single ProfileDisplay is filled and serialized. Its Education and Experience
            // arrays are assigned only when matching rows exist.
            ProfileDisplay objProfileDisplay = new ProfileDisplay();
            DataConfirmation objDataConfirmation = new DataConfirmation();
           try
            {
                string strAuthKey=GeneralClass.Decrypt(AuthKey);
                DBHelper objDBHelper = new DBHelper();
                if (strAuthKey == "Zenritix")
                {
                    // defpic is the fallback picture used when the ProfilePic column is empty or
                    // DBNull.
                    string defpic = "http://app.example/backend/webservice/DefaultPics/profilepic.png";
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // Both ids are passed in one call, and the row read back carries
                    // viewer-relative columns such as MutualCount, RequestStatus and FriendFlag.
                    // Only row 0 is used, even if more rows come back.
                    DataTable dtbl = objDBHelper.FillTable("Exec [uspGetUser]  @OpType='GetProfile',@SignupUserId=" + UserId + ",@UserFriendId=" + UserFriendId + "");
                    if (dtbl != null && dtbl.Rows.Count > 0)
                    {
                        IsRecordFound = true;
                        DataTable dtblEducation = null;
                       // How the id is chosen: with UserFriendId 0 and a result row whose UserId
                       // is 15, education for 15 is loaded. With UserFriendId 23, education for 23
                       // is loaded regardless of the row's UserId.
                       if (UserFriendId == 0)
                        {
                            dtblEducation = objDBHelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToInt32(dtbl.Rows[0]["UserId"]));
                        }
                        else
                        {
                            // Convert.ToInt32 on the long UserFriendId throws OverflowException
                            // above Int32.MaxValue. The catch block reports that with ErrorNumber
                            // 0.
                            dtblEducation = objDBHelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToInt32(UserFriendId));
                        }
                        if (dtblEducation != null && dtblEducation.Rows.Count > 0)
                        {
                            // The array is sized to the row count and filled by index, so item
                            // order follows the procedure's row order.
                            objProfileDisplay.Education = new Education[dtblEducation.Rows.Count];
                            for (int i = 0; i < dtblEducation.Rows.Count; i++)
                            {
                                Education objEducation = new Education();

                                // DataId and EducationId both take the EducationId column. The
                                // year fields stay strings because Convert.ToString turns DBNull
                                // into an empty string instead of throwing.
                                objEducation.DataId = Convert.ToInt32(dtblEducation.Rows[i]["EducationId"]);
                                objEducation.EducationId = Convert.ToInt32(dtblEducation.Rows[i]["EducationId"]);
                                objEducation.CollegeName = Convert.ToString(dtblEducation.Rows[i]["CollegeName"]);
                                objEducation.Degree = Convert.ToString(dtblEducation.Rows[i]["Degree"]);
                                objEducation.EndYear = Convert.ToString(dtblEducation.Rows[i]["EndYear"]);
                                objEducation.StartYear = Convert.ToString(dtblEducation.Rows[i]["StartYear"]);
                                objProfileDisplay.Education[i] = objEducation;
                            }
                        }
                        // Experience uses the same id test as education, so both lists describe
                        // the same person.
                        DataTable dtblExperience = null;
                        if (UserFriendId == 0)
                        {
                            dtblExperience = objDBHelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToInt32(dtbl.Rows[0]["UserId"]) + "");
                        }
                        else
                        {
                            dtblExperience = objDBHelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToInt32(UserFriendId) + "");
                        }
                        if (dtblExperience != null && dtblExperience.Rows.Count > 0)
                        {
                            objProfileDisplay.Experience = new Experience[dtblExperience.Rows.Count];
                            for (int i = 0; i < dtblExperience.Rows.Count; i++)
                            {
                                Experience objExperience = new Experience();

                                objExperience.DataId = Convert.ToInt32(dtblExperience.Rows[i]["ExperienceId"]);
                                objExperience.ExperienceId = Convert.ToInt32(dtblExperience.Rows[i]["ExperienceId"]);
                                objExperience.CompanyName = Convert.ToString(dtblExperience.Rows[i]["CompanyName"]);
                                objExperience.Location = Convert.ToString(dtblExperience.Rows[i]["Location"]);
                                objExperience.Position = Convert.ToString(dtblExperience.Rows[i]["Position"]);
                                objExperience.StartYear = Convert.ToString(dtblExperience.Rows[i]["StartYear"]);
                                objExperience.EndYear = Convert.ToString(dtblExperience.Rows[i]["EndYear"]);
                                // IsCurrent is carried as the column's string form, not converted
                                // to a number or a boolean.
                                objExperience.IsCurrent = Convert.ToString(dtblExperience.Rows[i]["IsCurrent"]);
                                objProfileDisplay.Experience[i] = objExperience;
                            }
                        }
                        // The same id test is applied a third time, so UserId in the reply names
                        // the profile being shown, which is not necessarily the caller.
                        long iuserid = 0;
                        if (UserFriendId == 0)
                        {
                            iuserid  = Convert.ToInt32(dtbl.Rows[0]["UserId"]);
                        }
                        else
                        {
                            iuserid  = Convert.ToInt32(UserFriendId);
                        }
                        objProfileDisplay.UserId = iuserid;
                        objProfileDisplay.UserName = Convert.ToString(dtbl.Rows[0]["UserName"]);
                        objProfileDisplay.EmailId = Convert.ToString(dtbl.Rows[0]["EmailId"]);
                        objProfileDisplay.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(dtbl.Rows[0]["Password"].ToString());
                        objProfileDisplay.BirthDate = Convert.ToString(dtbl.Rows[0]["BirthDate"]);
                        objProfileDisplay.Gender = Convert.ToString(dtbl.Rows[0]["Gender"]);
                        objProfileDisplay.UserType = Convert.ToString(dtbl.Rows[0]["UserType"]);
                        objProfileDisplay.AcTokenId = Convert.ToString(dtbl.Rows[0]["AcTokenId"]);
                        objProfileDisplay.RegisteredBy = Convert.ToString(dtbl.Rows[0]["RegisteredBy"]);
                        objProfileDisplay.ReferralCode = Convert.ToString(dtbl.Rows[0]["ReferralCode"]);
                        // ReferralUserId is read as Int64, while the other id columns are narrowed
                        // to Int32. A DBNull in any numerically converted column throws and turns
                        // the whole reply into an error.
                        objProfileDisplay.ReferralUserId = Convert.ToInt64(dtbl.Rows[0]["ReferralUserId"]);
                        objProfileDisplay.IsCredited = Convert.ToInt32(dtbl.Rows[0]["IsCredited"]);
                        objProfileDisplay.WalletAmount = Convert.ToDecimal(dtbl.Rows[0]["WalletAmount"]);
                        objProfileDisplay.CreditAmount = Convert.ToDecimal(dtbl.Rows[0]["CreditAmount"]);
                        objProfileDisplay.MobileNo = Convert.ToString(dtbl.Rows[0]["MobileNo"]);
                        objProfileDisplay.OTP = Convert.ToString(dtbl.Rows[0]["OTP"]);
                        objProfileDisplay.IsOTPVerified = Convert.ToInt32(dtbl.Rows[0]["IsOTPVerified"]);
                        objProfileDisplay.IsEmailVerified = Convert.ToInt32(dtbl.Rows[0]["IsEmailVerified"]);
                        // Convert.ToString maps DBNull to an empty string, so a null ProfilePic
                        // and an empty one both fall back to defpic. PANCardImage below has no
                        // placeholder and returns an empty string instead.
                        objProfileDisplay.ProfilePic = string.IsNullOrEmpty(Convert.ToString(dtbl.Rows[0]["ProfilePic"])) ? defpic : Convert.ToString(dtbl.Rows[0]["ProfilePic"]);
                        objProfileDisplay.Address = Convert.ToString(dtbl.Rows[0]["Address"]);
                        // Column names containing spaces, such as "Country Name", must match the
                        // result set exactly. A missing column makes the DataRow indexer throw
                        // ArgumentException, which the catch block reports.
                        objProfileDisplay.Country = Convert.ToString(dtbl.Rows[0]["Country Name"]);
                        objProfileDisplay.State = Convert.ToString(dtbl.Rows[0]["State Name"]);
                        objProfileDisplay.City = Convert.ToString(dtbl.Rows[0]["City Name"]);
                        objProfileDisplay.PANNoName = Convert.ToString(dtbl.Rows[0]["PANNoName"]);
                        objProfileDisplay.PANNoStateName = Convert.ToString(dtbl.Rows[0]["PANNoState Name"]);
                        objProfileDisplay.PANNo = Convert.ToString(dtbl.Rows[0]["PANNo"]);
                        objProfileDisplay.PANCardImage = string.IsNullOrEmpty(Convert.ToString(dtbl.Rows[0]["PANCardImage"])) ? "" :Convert.ToString(dtbl.Rows[0]["PANCardImage"]);
                        objProfileDisplay.IsKYCVerified = Convert.ToInt32(dtbl.Rows[0]["IsKYCVerified"]);
                        objProfileDisplay.IsActive = Convert.ToInt32(dtbl.Rows[0]["IsActive"]);
                        objProfileDisplay.CreatedOn = Convert.ToString(dtbl.Rows[0]["CreatedOn"]);
                        objProfileDisplay.EndDate = Convert.ToString(dtbl.Rows[0]["EndDate"]);
                        objProfileDisplay.OnlineStatus = Convert.ToInt32(dtbl.Rows[0]["OnlineStatus"]);
                        objProfileDisplay.FriendsRights = Convert.ToInt32(dtbl.Rows[0]["FriendsRights"]);
                        objProfileDisplay.PairsRights = Convert.ToInt32(dtbl.Rows[0]["PairsRights"]);                        
                        objProfileDisplay.FriendsCount = Convert.ToInt32(dtbl.Rows[0]["FriendCount"]);
                        objProfileDisplay.PairsCount = Convert.ToInt32(dtbl.Rows[0]["PairCount"]);                        
                        objProfileDisplay.MutualCount = Convert.ToInt32(dtbl.Rows[0]["MutualCount"]);
                        objProfileDisplay.MusicSettings = Convert.ToInt32(dtbl.Rows[0]["MusicSettings"]);
                        objProfileDisplay.MicrophoneSettings = Convert.ToInt32(dtbl.Rows[0]["MicrophoneSettings"]);
                        objProfileDisplay.StasticsRights = Convert.ToInt32(dtbl.Rows[0]["StasticsRights"]);
                        objProfileDisplay.RequestStatus =Convert.ToInt32( dtbl.Rows[0]["RequestStatus"]);
                        objProfileDisplay.FriendFlag = Convert.ToInt32(dtbl.Rows[0]["FriendFlag"]);
                        // Message and Statistics are fixed values rather than row data, and
                        // Statistics is null in every reply from this method.
                        objProfileDisplay.Message = "User Friend";
                        objProfileDisplay.Statistics = null;
                    }
                }

                JavaScriptSerializer js = new JavaScriptSerializer();
                if (IsRecordFound)
                {
                    objDataConfirmation.DataId = 1;
                    objDataConfirmation.IsError = false;
                    objDataConfirmation.ErrorNumber = 0;
                    objDataConfirmation.Error = string.Empty;
                    // The payload here is a single object, not a list as in the profile settings
                    // and wallet methods.
                    objDataConfirmation.DataConfirm_DataObject = objProfileDisplay;
                    strScript = js.Serialize(objDataConfirmation);
                }
                else
                {
                    objDataConfirmation.DataId = 0;
                    objDataConfirmation.IsError = true;
                    objDataConfirmation.ErrorNumber = 999;
                    objDataConfirmation.Error = "No Record found.";
                   objDataConfirmation.DataConfirm_DataObject = null;
                    strScript = js.Serialize(objDataConfirmation);
                }
                HttpContext.Current.Response.Write(strScript);
           }
            catch (Exception ex)
            {
                // Errors from any of the three procedure calls arrive here, and whatever parts
                // were already filled are discarded.
                objDataConfirmation = new DataConfirmation();
                int iErrorNumber=0;
                string strErrorMessage=string.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    iErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (iErrorNumber == 50000)
                    {
                        iErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        strErrorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    iErrorNumber = 0;
                    strErrorMessage = ex.Message;
                }
                if (strErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    strErrorMessage = "Could not delete. Reference Exists.";

                objDataConfirmation.DataId = 0;
                objDataConfirmation.IsError = true;
                objDataConfirmation.ErrorNumber = iErrorNumber;
                objDataConfirmation.Error = strErrorMessage;
                objDataConfirmation.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                strScript = js.Serialize(objDataConfirmation);
                HttpContext.Current.Response.Write(strScript);
            }
        }
        #endregion


        #region COIN
        /// <summary>
        /// Lists the packages returned by uspPackage 'GetData' as Coin items. PackageId fills both
        /// DataId and CoinId, PackageName fills CoinName and Price fills CoinPrice. The procedure
        /// receives no caller-specific input.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetCoin(string AuthKey)
        {
            string strScript = string.Empty;
            bool IsRecordFound = false;
            List<Coin> lstCoin = new List<Coin>();
            DataConfirmation objDataConfirmation = new DataConfirmation();
            try
            {
                string strAuthKey = GeneralClass.Decrypt(AuthKey);
                DBHelper objDBHelper = new DBHelper();
                if (strAuthKey == "Zenritix")
                {
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    // Zero rows leave IsRecordFound false and produce the 999 reply, just as a
                    // rejected key does.
                    DataTable dtbl = objDBHelper.FillTable("Exec [uspPackage] @OpType = 'GetData'");
                    for (int i = 0; i < dtbl.Rows.Count; i++)
                    {
                        IsRecordFound = true;
                        // CoinPrice is sent as the column's string form produced by
                        // Convert.ToString, not as a number, so clients must parse it themselves.
                        lstCoin.Add(new Coin
                        {
                            DataId = Convert.ToInt32(dtbl.Rows[i]["PackageId"]),
                            CoinId = Convert.ToInt32(dtbl.Rows[i]["PackageId"]),
                            CoinName = Convert.ToString(dtbl.Rows[i]["PackageName"]),
                            CoinPrice = Convert.ToString(dtbl.Rows[i]["Price"])
                        });
                    }
                }

                JavaScriptSerializer js = new JavaScriptSerializer();
                if (IsRecordFound)
                {
                    objDataConfirmation.DataId = 1;
                    objDataConfirmation.IsError = false;
                    objDataConfirmation.ErrorNumber = 0;
                    objDataConfirmation.Error = string.Empty;
                    // On success the payload holds every package row in the order the procedure
                    // returned it.
                    objDataConfirmation.DataConfirm_DataObject = lstCoin;
                    strScript = js.Serialize(objDataConfirmation);
                }
                else
                {
                    objDataConfirmation.DataId = 0;
                    objDataConfirmation.IsError = true;
                    objDataConfirmation.ErrorNumber = 999;
                    objDataConfirmation.Error = "No Record found.";
                    objDataConfirmation.DataConfirm_DataObject = null;
                    strScript = js.Serialize(objDataConfirmation);
                }
                HttpContext.Current.Response.Write(strScript);
            }
            catch (Exception ex)
            {
                // The same error mapping applies here: a custom "50000|" message keeps its text,
                // and everything else is reported as 0 with the raw message.
                objDataConfirmation = new DataConfirmation();
                int iErrorNumber = 0;
                string strErrorMessage = string.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    iErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (iErrorNumber == 50000)
                    {
                        iErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        strErrorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    iErrorNumber = 0;
                    strErrorMessage = ex.Message;
                }
                if (strErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    strErrorMessage = "Could not delete. Reference Exists.";

                objDataConfirmation.DataId = 0;
                objDataConfirmation.IsError = true;
                objDataConfirmation.ErrorNumber = iErrorNumber;
                objDataConfirmation.Error = strErrorMessage;
                objDataConfirmation.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                strScript = js.Serialize(objDataConfirmation);
                HttpContext.Current.Response.Write(strScript);
            }
        }
        #endregion

        /// <summary>
        /// Runs uspUserFriend with OpType 'D' for the user and friend pair. If a row comes back, it
        /// replies with a FriendDisplay built from that row plus the education and experience of
        /// the UserFriendId named in it. No returned row gives the 999 reply.
        /// </summary>
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void UnFriendRequest(string AuthKey, long UserId,long UserFriendId)
        {
            string strScript = string.Empty;
            bool IsRecordFound = false;
            // This reply object has the same profile-style fields as GetProfile, plus UserFriendId
            // and RequestStatus from the friendship row.
            FriendDisplay objFriendDisplay = new FriendDisplay();
            DataConfirmation objDataConfirmation = new DataConfirmation();
            try
            {
                string strAuthKey = GeneralClass.Decrypt(AuthKey);
                DBHelper objDBHelper = new DBHelper();
                if (strAuthKey == "Zenritix")
                {
                    objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();
                    // These are placeholder images. Here an empty PANCardImage gets PathPanCard,
                    // whereas GetProfile leaves the same case as an empty string.
                    string PathPanCard = "http://app.example/backend/webservice/DefaultPics/pancard.png";
                    string PathProfile = "http://app.example/backend/webservice/DefaultPics/profilepic.png";
                    // For example, UserId 5 and UserFriendId 9 build "Exec [uspUserFriend] @OpType
                    // = 'D', @UserId=5, @UserFriendId= 9".
                    DataTable dtbl = objDBHelper.FillTable("Exec [uspUserFriend] @OpType = 'D', @UserId=" + UserId +", @UserFriendId= "+ UserFriendId + "");
                    if (dtbl != null && dtbl.Rows.Count > 0)
                    {
                        IsRecordFound = true;
                        // The related lists are keyed by the UserFriendId column of the returned
                        // row, not by the UserFriendId argument, so they describe whoever the
                        // procedure reports.
                        DataTable dtblEducation = objDBHelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToInt32(dtbl.Rows[0]["UserFriendId"]) + "");
                        if (dtblEducation != null && dtblEducation.Rows.Count > 0)
                        {
                            objFriendDisplay.Education = new Education[dtblEducation.Rows.Count];
                            for (int i = 0; i < dtblEducation.Rows.Count; i++)
                            {
                                Education objEducation = new Education();

                                objEducation.DataId = Convert.ToInt32(dtblEducation.Rows[i]["EducationId"]);
                                objEducation.EducationId = Convert.ToInt32(dtblEducation.Rows[i]["EducationId"]);
                                objEducation.CollegeName = Convert.ToString(dtblEducation.Rows[i]["CollegeName"]);
                                objEducation.Degree = Convert.ToString(dtblEducation.Rows[i]["Degree"]);
                                objEducation.EndYear = Convert.ToString(dtblEducation.Rows[i]["EndYear"]);
                                objEducation.StartYear = Convert.ToString(dtblEducation.Rows[i]["StartYear"]);
                                objFriendDisplay.Education[i] = objEducation;
                            }
                        }
                        // Experience is keyed by the same row column as education, so both lists
                        // match.
                        DataTable dtblExperience = objDBHelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToInt32(dtbl.Rows[0]["UserFriendId"]) + "");
                        if (dtblExperience != null && dtblExperience.Rows.Count > 0)
                        {
                            objFriendDisplay.Experience = new Experience[dtblExperience.Rows.Count];
                            for (int i = 0; i < dtblExperience.Rows.Count; i++)
                            {
                                Experience objExperience = new Experience();

                                objExperience.DataId = Convert.ToInt32(dtblExperience.Rows[i]["ExperienceId"]);
                                objExperience.ExperienceId = Convert.ToInt32(dtblExperience.Rows[i]["ExperienceId"]);
                                objExperience.CompanyName = Convert.ToString(dtblExperience.Rows[i]["CompanyName"]);
                                objExperience.Location = Convert.ToString(dtblExperience.Rows[i]["Location"]);
                                objExperience.Position = Convert.ToString(dtblExperience.Rows[i]["Position"]);
                                objExperience.StartYear = Convert.ToString(dtblExperience.Rows[i]["StartYear"]);
                                objExperience.EndYear = Convert.ToString(dtblExperience.Rows[i]["EndYear"]);
                                objExperience.IsCurrent = Convert.ToString(dtblExperience.Rows[i]["IsCurrent"]);
                                objFriendDisplay.Experience[i] = objExperience;
                            }
                        }
                        // The ids come from the returned row and are narrowed with
                        // Convert.ToInt32. RequestStatus is taken from the same row.
                        objFriendDisplay.UserFriendId = Convert.ToInt32(dtbl.Rows[0]["UserFriendId"]);
                        objFriendDisplay.RequestStatus = Convert.ToInt32(dtbl.Rows[0]["RequestStatus"]);
                        objFriendDisplay.UserId = Convert.ToInt32(dtbl.Rows[0]["UserId"]);
                        objFriendDisplay.UserName = Convert.ToString(dtbl.Rows[0]["UserName"]);
                        objFriendDisplay.EmailId = Convert.ToString(dtbl.Rows[0]["EmailId"]);
                       objFriendDisplay.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(dtbl.Rows[0]["Password"].ToString());
                        objFriendDisplay.BirthDate = Convert.ToString(dtbl.Rows[0]["BirthDate"]);
                        objFriendDisplay.Gender = Convert.ToString(dtbl.Rows[0]["Gender"]);
                        objFriendDisplay.UserType = Convert.ToString(dtbl.Rows[0]["UserType"]);
                        objFriendDisplay.AcTokenId = Convert.ToString(dtbl.Rows[0]["AcTokenId"]);
                        objFriendDisplay.RegisteredBy = Convert.ToString(dtbl.Rows[0]["RegisteredBy"]);
                        objFriendDisplay.ReferralCode = Convert.ToString(dtbl.Rows[0]["ReferralCode"]);
                        objFriendDisplay.ReferralUserId = Convert.ToInt64(dtbl.Rows[0]["ReferralUserId"]);
                        objFriendDisplay.IsCredited = Convert.ToInt32(dtbl.Rows[0]["IsCredited"]);
                        objFriendDisplay.WalletAmount = Convert.ToDecimal(dtbl.Rows[0]["WalletAmount"]);
                        objFriendDisplay.CreditAmount = Convert.ToDecimal(dtbl.Rows[0]["CreditAmount"]);
                        objFriendDisplay.MobileNo = Convert.ToString(dtbl.Rows[0]["MobileNo"]);
                        objFriendDisplay.OTP = Convert.ToString(dtbl.Rows[0]["OTP"]);
                        objFriendDisplay.IsOTPVerified = Convert.ToInt32(dtbl.Rows[0]["IsOTPVerified"]);
                        objFriendDisplay.IsEmailVerified = Convert.ToInt32(dtbl.Rows[0]["IsEmailVerified"]);
                        objFriendDisplay.ProfilePic = string.IsNullOrEmpty(Convert.ToString(dtbl.Rows[0]["ProfilePic"])) ? PathProfile : Convert.ToString(dtbl.Rows[0]["ProfilePic"]);
                        objFriendDisplay.Address = Convert.ToString(dtbl.Rows[0]["Address"]);
                        objFriendDisplay.Country = Convert.ToString(dtbl.Rows[0]["Country Name"]);
                        objFriendDisplay.State = Convert.ToString(dtbl.Rows[0]["State Name"]);
                        objFriendDisplay.City = Convert.ToString(dtbl.Rows[0]["City Name"]);
                        objFriendDisplay.PANNoName = Convert.ToString(dtbl.Rows[0]["PANNoName"]);
                        objFriendDisplay.PANNoStateName = Convert.ToString(dtbl.Rows[0]["PANNoState Name"]);
                        objFriendDisplay.PANNo = Convert.ToString(dtbl.Rows[0]["PANNo"]);
                        objFriendDisplay.PANCardImage = string.IsNullOrEmpty(Convert.ToString(dtbl.Rows[0]["PANCardImage"])) ? PathPanCard : Convert.ToString(dtbl.Rows[0]["PANCardImage"]);
                        objFriendDisplay.IsKYCVerified = Convert.ToInt32(dtbl.Rows[0]["IsKYCVerified"]);
                        objFriendDisplay.IsActive = Convert.ToInt32(dtbl.Rows[0]["IsActive"]);
                        objFriendDisplay.CreatedOn = Convert.ToString(dtbl.Rows[0]["CreatedOn"]);
                        objFriendDisplay.EndDate = Convert.ToString(dtbl.Rows[0]["EndDate"]);
                        objFriendDisplay.OnlineStatus = Convert.ToInt32(dtbl.Rows[0]["OnlineStatus"]);
                        objFriendDisplay.FriendsRights = Convert.ToInt32(dtbl.Rows[0]["FriendsRights"]);
                        objFriendDisplay.PairsRights = Convert.ToInt32(dtbl.Rows[0]["PairsRights"]);
                        // MutualCount and FriendFlag are not read here, so this result set does
                        // not need to contain them, unlike the one GetProfile reads.
                        objFriendDisplay.FriendsCount = Convert.ToInt32(dtbl.Rows[0]["FriendCount"]);
                        objFriendDisplay.PairsCount = Convert.ToInt32(dtbl.Rows[0]["PairCount"]);
                        objFriendDisplay.MusicSettings = Convert.ToInt32(dtbl.Rows[0]["MusicSettings"]);
                        objFriendDisplay.MicrophoneSettings = Convert.ToInt32(dtbl.Rows[0]["MicrophoneSettings"]);
                        objFriendDisplay.StasticsRights = Convert.ToInt32(dtbl.Rows[0]["StasticsRights"]);                        
                        // The message text is fixed and matches GetProfile's, so clients cannot
                        // use it to tell the two replies apart.
                        objFriendDisplay.Message = "User Friend";
                        objFriendDisplay.Statistics = null;
                    }
                }

                JavaScriptSerializer js = new JavaScriptSerializer();
                // Success requires only that the procedure returned a row; no other outcome of the
                // 'D' operation is checked here.
                if (IsRecordFound)
                {
                    objDataConfirmation.DataId = 1;
                    objDataConfirmation.IsError = false;
                    objDataConfirmation.ErrorNumber = 0;
                    objDataConfirmation.Error = string.Empty;
                    objDataConfirmation.DataConfirm_DataObject = objFriendDisplay;
                    strScript = js.Serialize(objDataConfirmation);
                }
                else
                {
                    objDataConfirmation.DataId = 0;
                    objDataConfirmation.IsError = true;
                    objDataConfirmation.ErrorNumber = 999;
                    objDataConfirmation.Error = "No Record found.";
                    objDataConfirmation.DataConfirm_DataObject = null;
                    strScript = js.Serialize(objDataConfirmation);
                }
                HttpContext.Current.Response.Write(strScript);
            }
            catch (Exception ex)
            {
                // An exception thrown after the procedure ran, for example while converting a
                // column, still produces an error reply.
                objDataConfirmation = new DataConfirmation();
                int iErrorNumber = 0;
                string strErrorMessage = string.Empty;
                if (ex.Message.StartsWith("50000|"))
                {
                    iErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                    if (iErrorNumber == 50000)
                    {
                        iErrorNumber = Convert.ToInt32(ex.Message.Split('|')[0]);
                        strErrorMessage = Convert.ToString(ex.Message.Split('|')[1]);
                    }
                }
                else
                {
                    iErrorNumber = 0;
                    strErrorMessage = ex.Message;
                }
                // The foreign-key substitution can matter here, since this call runs an operation
                // with OpType 'D'.
                if (strErrorMessage.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
                    strErrorMessage = "Could not delete. Reference Exists.";

                objDataConfirmation.DataId = 0;
                objDataConfirmation.IsError = true;
                objDataConfirmation.ErrorNumber = iErrorNumber;
                objDataConfirmation.Error = strErrorMessage;
                objDataConfirmation.DataConfirm_DataObject = null;
                JavaScriptSerializer js = new JavaScriptSerializer();
                strScript = js.Serialize(objDataConfirmation);
                HttpContext.Current.Response.Write(strScript);
            }
        }
    }
}
