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
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void GetQuizType(string AuthKey, int Category)
        {
            string JsonString = string.Empty;
            bool IsRecord = false;
            List<QuizType> objStateLst = new List<QuizType>();
            DataConfirmation objDataConfirm = new DataConfirmation();
            try
            {
                string str = GeneralClass.Encrypt("Zenritix");
                string key = GeneralClass.Decrypt(AuthKey);

                DBHelper dbhelper = new WebService.DBAccess.DBHelper();
                if (key == "Zenritix")
                {
                    dbhelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    dbhelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    string q = "Exec [uspQuizType] @OpType = 'GetData',@Category=" + Category + "";
                    DataTable Result = dbhelper.FillTable(q);

                    for (int Cnt = 0; Cnt < Result.Rows.Count; Cnt++)
                    {
                        IsRecord = true;
                        objStateLst.Add(new QuizType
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
                if (IsRecord)
                {
                    objDataConfirm.DataId = 1;
                    objDataConfirm.IsError = false;
                    objDataConfirm.ErrorNumber = 0;
                    objDataConfirm.Error = string.Empty;
                    objDataConfirm.DataConfirm_DataObject = objStateLst;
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
                Context.Response.Write(JsonString);
            }
            catch (Exception ex)
            {
                objDataConfirm = new DataConfirmation();
                int errorNumber = 0;
                string errorMessage = string.Empty;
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

        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void Individual_EntryFee(string AuthKey, int UserId, decimal CashAmount)
        {
            string sDefaultProfile = "http://media.example/backend/webservice/DefaultPics/profilepic.png";
            string JsonString = string.Empty;
            bool IsRecord = false;
            User objStateLst = new User();
            DataConfirmation objDataConfirm = new DataConfirmation();
            try
            {
                string key = GeneralClass.Decrypt(AuthKey);
                DBHelper dbhelper = new WebService.DBAccess.DBHelper();
                if (key == "Zenritix")
                {
                    dbhelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    dbhelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();


                    string q = "Exec [dbo].[uspDeposit] @UserId = " + UserId + ", @CashAmount = " + CashAmount + ", @OpType = 'I'";
                    DataTable Result = dbhelper.FillTable(q);

                    if (Result != null && Result.Rows.Count > 0)
                    {
                        IsRecord = true;

                        objStateLst.DataId = Convert.ToInt32(Result.Rows[0]["UserId"]);
                        objStateLst.UserId = Convert.ToInt32(Result.Rows[0]["UserId"]);
                        objStateLst.UserName = Convert.ToString(Result.Rows[0]["UserName"]);
                        objStateLst.EmailId = Convert.ToString(Result.Rows[0]["EmailId"]);
                        objStateLst.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(Result.Rows[0]["Password"].ToString());
                        objStateLst.BirthDate = Convert.ToString(Result.Rows[0]["BirthDate"]);
                        objStateLst.Gender = Convert.ToString(Result.Rows[0]["Gender"]);
                        objStateLst.UserType = Convert.ToString(Result.Rows[0]["UserType"]);
                        objStateLst.AcTokenId = Convert.ToString(Result.Rows[0]["AcTokenId"]);
                        objStateLst.RegisteredBy = Convert.ToString(Result.Rows[0]["RegisteredBy"]);
                        objStateLst.ReferralCode = Convert.ToString(Result.Rows[0]["ReferralCode"]);
                        objStateLst.ReferralUserId = Convert.ToInt64(Result.Rows[0]["ReferralUserId"]);
                        objStateLst.IsCredited = Convert.ToInt32(Result.Rows[0]["IsCredited"]);
                        objStateLst.WalletAmount = Convert.ToDecimal(Result.Rows[0]["WalletAmount"]);
                        objStateLst.CreditAmount = Convert.ToDecimal(Result.Rows[0]["CreditAmount"]);
                        objStateLst.MobileNo = Convert.ToString(Result.Rows[0]["MobileNo"]);
                        objStateLst.OTP = Convert.ToString(Result.Rows[0]["OTP"]);
                        objStateLst.IsOTPVerified = Convert.ToInt32(Result.Rows[0]["IsOTPVerified"]);
                        objStateLst.IsEmailVerified = Convert.ToInt32(Result.Rows[0]["IsEmailVerified"]);
                        objStateLst.ProfilePic = string.IsNullOrEmpty(Convert.ToString(Result.Rows[0]["ProfilePic"])) ?
                                                                        sDefaultProfile : Convert.ToString(Result.Rows[0]["ProfilePic"]);
                        objStateLst.Address = Convert.ToString(Result.Rows[0]["Address"]);
                        objStateLst.Country = Convert.ToString(Result.Rows[0]["Country Name"]);
                        objStateLst.State = Convert.ToString(Result.Rows[0]["State Name"]);
                        objStateLst.City = Convert.ToString(Result.Rows[0]["City Name"]);
                        objStateLst.PANNoName = Convert.ToString(Result.Rows[0]["PANNoName"]);
                        objStateLst.PANNoStateName = Convert.ToString(Result.Rows[0]["PANNoState Name"]);
                        objStateLst.PANNo = Convert.ToString(Result.Rows[0]["PANNo"]);
                        objStateLst.PANCardImage = string.IsNullOrEmpty(Convert.ToString(Result.Rows[0]["PANCardImage"])) ?
                                                                                                "" : Convert.ToString(Result.Rows[0]["PANCardImage"]);
                        objStateLst.IsKYCVerified = Convert.ToInt32(Result.Rows[0]["IsKYCVerified"]);
                        objStateLst.IsActive = Convert.ToInt32(Result.Rows[0]["IsActive"]);
                        objStateLst.CreatedOn = Convert.ToString(Result.Rows[0]["CreatedOn"]);
                        objStateLst.EndDate = Convert.ToString(Result.Rows[0]["EndDate"]);
                        objStateLst.OnlineStatus = Convert.ToInt32(Result.Rows[0]["OnlineStatus"]);
                        objStateLst.FriendsCount = Convert.ToInt32(Result.Rows[0]["FriendCount"]);
                        objStateLst.PairsCount = Convert.ToInt32(Result.Rows[0]["PairCount"]);
                        objStateLst.FriendsRights = Convert.ToInt32(Result.Rows[0]["FriendsRights"]);
                        objStateLst.PairsRights = Convert.ToInt32(Result.Rows[0]["PairsRights"]);
                        objStateLst.StasticsRights = Convert.ToInt32(Result.Rows[0]["StasticsRights"]);
                        objStateLst.MusicSettings = Convert.ToInt32(Result.Rows[0]["MusicSettings"]);
                        objStateLst.MicrophoneSettings = Convert.ToInt32(Result.Rows[0]["MicrophoneSettings"]);
                        objStateLst.Message = "User SignIn Successfully";
                        objStateLst.Statistics = new Statistics[0];

                        DataTable objEdu = dbhelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(Result.Rows[0]["UserId"]) + "");
                        objStateLst.Education = new Education[objEdu.Rows.Count];
                        if (objEdu != null && objEdu.Rows.Count > 0)
                        {
                            for (int Cnt = 0; Cnt < objEdu.Rows.Count; Cnt++)
                            {
                                Education objEns = new Education();
                                objEns.DataId = Convert.ToInt32(objEdu.Rows[Cnt]["EducationId"]);
                                objEns.EducationId = Convert.ToInt32(objEdu.Rows[Cnt]["EducationId"]);
                                objEns.CollegeName = Convert.ToString(objEdu.Rows[Cnt]["CollegeName"]);
                                objEns.Degree = Convert.ToString(objEdu.Rows[Cnt]["Degree"]);
                                objEns.EndYear = Convert.ToString(objEdu.Rows[Cnt]["EndYear"]);
                                objEns.StartYear = Convert.ToString(objEdu.Rows[Cnt]["StartYear"]);
                                objStateLst.Education[Cnt] = objEns;

                            }
                        }


                        DataTable objExper = dbhelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(Result.Rows[0]["UserId"]) + "");
                        objStateLst.Experience = new Experience[objExper.Rows.Count];
                        if (objExper != null && objExper.Rows.Count > 0)
                        {
                            for (int Cnt = 0; Cnt < objExper.Rows.Count; Cnt++)
                            {
                                Experience objEns = new Experience();
                                objEns.DataId = Convert.ToInt32(objExper.Rows[Cnt]["ExperienceId"]);
                                objEns.ExperienceId = Convert.ToInt32(objExper.Rows[Cnt]["ExperienceId"]);
                                objEns.CompanyName = Convert.ToString(objExper.Rows[Cnt]["CompanyName"]);
                                objEns.Location = Convert.ToString(objExper.Rows[Cnt]["Location"]);
                                objEns.Position = Convert.ToString(objExper.Rows[Cnt]["Position"]);
                                objEns.StartYear = Convert.ToString(objExper.Rows[Cnt]["StartYear"]);
                                objEns.EndYear = Convert.ToString(objExper.Rows[Cnt]["EndYear"]);
                                objEns.IsCurrent = Convert.ToString(objExper.Rows[Cnt]["IsCurrent"]);
                                objStateLst.Experience[Cnt] = objEns;

                            }
                        }

                    }
                }
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                if (IsRecord)
                {
                    objDataConfirm.DataId = 1;
                    objDataConfirm.IsError = false;
                    objDataConfirm.ErrorNumber = 0;
                    objDataConfirm.Error = string.Empty;
                    objDataConfirm.DataConfirm_DataObject = objStateLst;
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
                Context.Response.Write(JsonString);
            }
            catch (Exception ex)
            {
                objDataConfirm = new DataConfirmation();
                int errorNumber = 0;
                string errorMessage = string.Empty;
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
            bool IsRecord = false;
            User objStateLst = new User();
            DataConfirmation objDataConfirm = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                string sDefaultPanPic = "http://media.example/backend/webservice/DefaultPics/pancard.png";
                string sDefaultProfile = "http://media.example/backend/webservice/DefaultPics/profilepic.png";

                string key = GeneralClass.Decrypt(AuthKey);
                DBHelper dbhelper = new WebService.DBAccess.DBHelper();
                if (key == "Zenritix")
                {
                    dbhelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    dbhelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    string q = "Exec [uspGetUser] @OpType = 'GetRandomUser',  @SignUpUserId=" + UserId + "";
                    DataTable Result = dbhelper.FillTable(q);

                    if (Result != null && Result.Rows.Count > 0)
                    {
                        for (int Cnt = 0; Cnt < Result.Rows.Count; Cnt++)
                        {
                            IsRecord = true;

                            objStateLst.DataId = Convert.ToInt32(Result.Rows[Cnt]["UserId"]);
                            objStateLst.UserId = Convert.ToInt32(Result.Rows[Cnt]["UserId"]);
                            objStateLst.UserName = Convert.ToString(Result.Rows[Cnt]["UserName"]);
                            objStateLst.EmailId = Convert.ToString(Result.Rows[Cnt]["EmailId"]);
                            objStateLst.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(Result.Rows[Cnt]["Password"].ToString());
                            objStateLst.BirthDate = Convert.ToString(Result.Rows[Cnt]["BirthDate"]);
                            objStateLst.Gender = Convert.ToString(Result.Rows[Cnt]["Gender"]);
                            objStateLst.UserType = Convert.ToString(Result.Rows[Cnt]["UserType"]);
                            objStateLst.AcTokenId = Convert.ToString(Result.Rows[Cnt]["AcTokenId"]);
                            objStateLst.RegisteredBy = Convert.ToString(Result.Rows[Cnt]["RegisteredBy"]);
                            objStateLst.ReferralCode = Convert.ToString(Result.Rows[Cnt]["ReferralCode"]);
                            objStateLst.ReferralUserId = Convert.ToInt64(Result.Rows[Cnt]["ReferralUserId"]);
                            objStateLst.IsCredited = Convert.ToInt32(Result.Rows[Cnt]["IsCredited"]);
                            objStateLst.WalletAmount = Convert.ToDecimal(Result.Rows[Cnt]["WalletAmount"]);
                            objStateLst.CreditAmount = Convert.ToDecimal(Result.Rows[Cnt]["CreditAmount"]);
                            objStateLst.MobileNo = Convert.ToString(Result.Rows[Cnt]["MobileNo"]);
                            objStateLst.OTP = string.Empty;
                            objStateLst.IsOTPVerified = Convert.ToInt32(Result.Rows[Cnt]["IsOTPVerified"]);
                            objStateLst.IsEmailVerified = Convert.ToInt32(Result.Rows[Cnt]["IsEmailVerified"]);
                            objStateLst.ProfilePic = string.IsNullOrEmpty(Convert.ToString(Result.Rows[Cnt]["ProfilePic"])) ?
                                                                        sDefaultProfile : Convert.ToString(Result.Rows[Cnt]["ProfilePic"]);
                            objStateLst.Address = Convert.ToString(Result.Rows[Cnt]["Address"]);
                            objStateLst.Country = Convert.ToString(Result.Rows[Cnt]["Country Name"]);
                            objStateLst.State = Convert.ToString(Result.Rows[Cnt]["State Name"]);
                            objStateLst.City = Convert.ToString(Result.Rows[Cnt]["City Name"]);
                            objStateLst.PANNoName = Convert.ToString(Result.Rows[Cnt]["PANNoName"]);
                            objStateLst.PANNoStateName = Convert.ToString(Result.Rows[Cnt]["PANNoState Name"]);
                            objStateLst.PANNo = Convert.ToString(Result.Rows[Cnt]["PANNo"]);
                            objStateLst.PANCardImage = string.IsNullOrEmpty(Convert.ToString(Result.Rows[Cnt]["PANCardImage"])) ?
                                                                                                 "" : 
                                                                                                 Convert.ToString(Result.Rows[Cnt]["PANCardImage"]);
                            objStateLst.IsKYCVerified = Convert.ToInt32(Result.Rows[Cnt]["IsKYCVerified"]);
                            objStateLst.IsActive = Convert.ToInt32(Result.Rows[Cnt]["IsActive"]);
                            objStateLst.CreatedOn = Convert.ToString(Result.Rows[Cnt]["CreatedOn"]);
                            objStateLst.EndDate = Convert.ToString(Result.Rows[Cnt]["EndDate"]);
                            objStateLst.OnlineStatus = Convert.ToInt32(Result.Rows[Cnt]["OnlineStatus"]);
                            objStateLst.FriendsRights = Convert.ToInt32(Result.Rows[Cnt]["FriendsRights"]);
                            objStateLst.PairsRights = Convert.ToInt32(Result.Rows[Cnt]["PairsRights"]);
                            objStateLst.FriendsCount = Convert.ToInt32(Result.Rows[Cnt]["FriendCount"]);
                            objStateLst.PairsCount = Convert.ToInt32(Result.Rows[Cnt]["PairCount"]);
                            objStateLst.MusicSettings = Convert.ToInt32(Result.Rows[Cnt]["MusicSettings"]);
                            objStateLst.MicrophoneSettings = Convert.ToInt32(Result.Rows[Cnt]["MicrophoneSettings"]);
                            objStateLst.Message = "User Experience Added Successfully";
                            objStateLst.Statistics = new Statistics[0];

                            DataTable objEdu = dbhelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(Result.Rows[Cnt]["UserId"]) + "");
                            objStateLst.Education = new Education[objEdu.Rows.Count];
                            if (objEdu != null && objEdu.Rows.Count > 0)
                            {
                                for (int Cnt1 = 0; Cnt1 < objEdu.Rows.Count; Cnt1++)
                                {
                                    Education objEns = new Education();
                                    objEns.DataId = Convert.ToInt32(objEdu.Rows[Cnt1]["EducationId"]);
                                    objEns.EducationId = Convert.ToInt32(objEdu.Rows[Cnt1]["EducationId"]);
                                    objEns.CollegeName = Convert.ToString(objEdu.Rows[Cnt1]["CollegeName"]);
                                    objEns.Degree = Convert.ToString(objEdu.Rows[Cnt1]["Degree"]);
                                    objEns.EndYear = Convert.ToString(objEdu.Rows[Cnt1]["EndYear"]);
                                    objEns.StartYear = Convert.ToString(objEdu.Rows[Cnt1]["StartYear"]);
                                    objStateLst.Education[Cnt1] = objEns;

                                }
                            }


                            DataTable objExper = dbhelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(Result.Rows[Cnt]["UserId"]) + "");
                            objStateLst.Experience = new Experience[objExper.Rows.Count];
                            if (objExper != null && objExper.Rows.Count > 0)
                            {
                                for (int Cnt1 = 0; Cnt1 < objExper.Rows.Count; Cnt1++)
                                {
                                    Experience objEns = new Experience();
                                    objEns.DataId = Convert.ToInt32(objExper.Rows[Cnt1]["ExperienceId"]);
                                    objEns.ExperienceId = Convert.ToInt32(objExper.Rows[Cnt1]["ExperienceId"]);
                                    objEns.CompanyName = Convert.ToString(objExper.Rows[Cnt1]["CompanyName"]);
                                    objEns.Location = Convert.ToString(objExper.Rows[Cnt1]["Location"]);
                                    objEns.Position = Convert.ToString(objExper.Rows[Cnt1]["Position"]);
                                    objEns.StartYear = Convert.ToString(objExper.Rows[Cnt1]["StartYear"]);
                                    objEns.EndYear = Convert.ToString(objExper.Rows[Cnt1]["EndYear"]);
                                    objEns.IsCurrent = Convert.ToString(objExper.Rows[Cnt1]["IsCurrent"]);
                                    objStateLst.Experience[Cnt1] = objEns;

                                }
                            }

                            objDataConfirm.DataId = Convert.ToInt32(Result.Rows[0]["UserId"]);
                            objDataConfirm.IsError = false;
                            objDataConfirm.ErrorNumber = 0;
                            objDataConfirm.Error = string.Empty;
                            objDataConfirm.DataConfirm_DataObject = objStateLst;
                        }
                    }
                }

                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                JsonString = js.Serialize(objDataConfirm);
                Context.Response.Write(JsonString);
                
            }
            catch (Exception ex)
            {
                objDataConfirm = new DataConfirmation();
                int errorNumber = 0;
                string errorMessage = string.Empty;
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

        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public void AddExperience(string AuthKey, long UserId, string CompanyName, string Position, string Location, string StartYear, string EndYear, int IsCurrent)
        {
            string JsonString = string.Empty;
            bool IsRecord = false;
            User objStateLst = new User();
            DataConfirmation objDataConfirm = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };
            try
            {
                string sDefaultPanPic = "http://media.example/backend/webservice/DefaultPics/pancard.png";
                string sDefaultProfile = "http://media.example/backend/webservice/DefaultPics/profilepic.png";

                string key = GeneralClass.Decrypt(AuthKey);
                DBHelper dbhelper = new WebService.DBAccess.DBHelper();
                if (key == "Zenritix")
                {
                    dbhelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
                    dbhelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

                    string q = "Exec [uspUserExperience] @OpType = 'I',  @UserId=" + UserId
                        + ", @Location='" + (Location ?? string.Empty).Replace("'", "''")
                           + "',@StartYear='" + (StartYear ?? string.Empty).Replace("'", "''")
                           + "',@EndYear='" + (EndYear ?? string.Empty).Replace("'", "''")
                           + "',@CompanyName='" + (CompanyName ?? string.Empty).Replace("'", "''")
                           + "', @Position='" + (Position ?? string.Empty).Replace("'", "''")
                           + "', @IsCurrent=" + IsCurrent
                           + "";
                    DataTable Result = dbhelper.FillTable(q);

                    if (Result != null && Result.Rows.Count > 0)
                    {
                        for (int Cnt = 0; Cnt < Result.Rows.Count; Cnt++)
                        {
                            IsRecord = true;

                            objStateLst.DataId = Convert.ToInt32(Result.Rows[Cnt]["UserId"]);
                            objStateLst.UserId = Convert.ToInt32(Result.Rows[Cnt]["UserId"]);
                            objStateLst.UserName = Convert.ToString(Result.Rows[Cnt]["UserName"]);
                            objStateLst.EmailId = Convert.ToString(Result.Rows[Cnt]["EmailId"]);
                            objStateLst.Password = Zenritix.BusinessAccess.GlobalFunctions.Decrypt(Result.Rows[Cnt]["Password"].ToString());
                            objStateLst.BirthDate = Convert.ToString(Result.Rows[Cnt]["BirthDate"]);
                            objStateLst.Gender = Convert.ToString(Result.Rows[Cnt]["Gender"]);
                            objStateLst.UserType = Convert.ToString(Result.Rows[Cnt]["UserType"]);
                            objStateLst.AcTokenId = Convert.ToString(Result.Rows[Cnt]["AcTokenId"]);
                            objStateLst.RegisteredBy = Convert.ToString(Result.Rows[Cnt]["RegisteredBy"]);
                            objStateLst.ReferralCode = Convert.ToString(Result.Rows[Cnt]["ReferralCode"]);
                            objStateLst.ReferralUserId = Convert.ToInt64(Result.Rows[Cnt]["ReferralUserId"]);
                            objStateLst.IsCredited = Convert.ToInt32(Result.Rows[Cnt]["IsCredited"]);
                            objStateLst.WalletAmount = Convert.ToDecimal(Result.Rows[Cnt]["WalletAmount"]);
                            objStateLst.CreditAmount = Convert.ToDecimal(Result.Rows[Cnt]["CreditAmount"]);
                            objStateLst.MobileNo = Convert.ToString(Result.Rows[Cnt]["MobileNo"]);
                            objStateLst.OTP = Convert.ToString(Result.Rows[Cnt]["OTP"]);
                            objStateLst.IsOTPVerified = Convert.ToInt32(Result.Rows[Cnt]["IsOTPVerified"]);
                            objStateLst.IsEmailVerified = Convert.ToInt32(Result.Rows[Cnt]["IsEmailVerified"]);
                            objStateLst.ProfilePic = string.IsNullOrEmpty(Convert.ToString(Result.Rows[Cnt]["ProfilePic"])) ?
                                                                        sDefaultProfile : Convert.ToString(Result.Rows[Cnt]["ProfilePic"]);
                            objStateLst.Address = Convert.ToString(Result.Rows[Cnt]["Address"]);
                            objStateLst.Country = Convert.ToString(Result.Rows[Cnt]["Country Name"]);
                            objStateLst.State = Convert.ToString(Result.Rows[Cnt]["State Name"]);
                            objStateLst.City = Convert.ToString(Result.Rows[Cnt]["City Name"]);
                            objStateLst.PANNoName = Convert.ToString(Result.Rows[Cnt]["PANNoName"]);
                            objStateLst.PANNoStateName = Convert.ToString(Result.Rows[Cnt]["PANNoState Name"]);
                            objStateLst.PANNo = Convert.ToString(Result.Rows[Cnt]["PANNo"]);
                            objStateLst.PANCardImage = string.IsNullOrEmpty(Convert.ToString(Result.Rows[Cnt]["PANCardImage"])) ?
                                                                                                 "" : 
                                                                                                 Convert.ToString(Result.Rows[Cnt]["PANCardImage"]);
                            objStateLst.IsKYCVerified = Convert.ToInt32(Result.Rows[Cnt]["IsKYCVerified"]);
                            objStateLst.IsActive = Convert.ToInt32(Result.Rows[Cnt]["IsActive"]);
                            objStateLst.CreatedOn = Convert.ToString(Result.Rows[Cnt]["CreatedOn"]);
                            objStateLst.EndDate = Convert.ToString(Result.Rows[Cnt]["EndDate"]);
                            objStateLst.OnlineStatus = Convert.ToInt32(Result.Rows[Cnt]["OnlineStatus"]);
                            objStateLst.FriendsRights = Convert.ToInt32(Result.Rows[Cnt]["FriendsRights"]);
                            objStateLst.PairsRights = Convert.ToInt32(Result.Rows[Cnt]["PairsRights"]);
                            objStateLst.StasticsRights = Convert.ToInt32(Result.Rows[Cnt]["StasticsRights"]);
                            objStateLst.FriendsCount = Convert.ToInt32(Result.Rows[Cnt]["FriendCount"]);
                            objStateLst.PairsCount = Convert.ToInt32(Result.Rows[Cnt]["PairCount"]);
                            objStateLst.MusicSettings = Convert.ToInt32(Result.Rows[Cnt]["MusicSettings"]);
                            objStateLst.MicrophoneSettings = Convert.ToInt32(Result.Rows[Cnt]["MicrophoneSettings"]);
                            objStateLst.Message = "User Experience Added Successfully";
                            objStateLst.Statistics = new Statistics[0];

                            DataTable objEdu = dbhelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + Convert.ToString(Result.Rows[Cnt]["UserId"]) + "");
                            objStateLst.Education = new Education[objEdu.Rows.Count];
                            if (objEdu != null && objEdu.Rows.Count > 0)
                            {
                                for (int Cnt1 = 0; Cnt1 < objEdu.Rows.Count; Cnt1++)
                                {
                                    Education objEns = new Education();
                                    objEns.DataId = Convert.ToInt32(objEdu.Rows[Cnt1]["EducationId"]);
                                    objEns.EducationId = Convert.ToInt32(objEdu.Rows[Cnt1]["EducationId"]);
                                    objEns.CollegeName = Convert.ToString(objEdu.Rows[Cnt1]["CollegeName"]);
                                    objEns.Degree = Convert.ToString(objEdu.Rows[Cnt1]["Degree"]);
                                    objEns.EndYear = Convert.ToString(objEdu.Rows[Cnt1]["EndYear"]);
                                    objEns.StartYear = Convert.ToString(objEdu.Rows[Cnt1]["StartYear"]);
                                    objStateLst.Education[Cnt1] = objEns;

                                }
                            }


                            DataTable objExper = dbhelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + Convert.ToString(Result.Rows[Cnt]["UserId"]) + "");
                            objStateLst.Experience = new Experience[objExper.Rows.Count];
                            if (objExper != null && objExper.Rows.Count > 0)
                            {
                                for (int Cnt1 = 0; Cnt1 < objExper.Rows.Count; Cnt1++)
                                {
                                    Experience objEns = new Experience();
                                    objEns.DataId = Convert.ToInt32(objExper.Rows[Cnt1]["ExperienceId"]);
                                    objEns.ExperienceId = Convert.ToInt32(objExper.Rows[Cnt1]["ExperienceId"]);
                                    objEns.CompanyName = Convert.ToString(objExper.Rows[Cnt1]["CompanyName"]);
                                    objEns.Location = Convert.ToString(objExper.Rows[Cnt1]["Location"]);
                                    objEns.Position = Convert.ToString(objExper.Rows[Cnt1]["Position"]);
                                    objEns.StartYear = Convert.ToString(objExper.Rows[Cnt1]["StartYear"]);
                                    objEns.EndYear = Convert.ToString(objExper.Rows[Cnt1]["EndYear"]);
                                    objEns.IsCurrent = Convert.ToString(objExper.Rows[Cnt1]["IsCurrent"]);
                                    objStateLst.Experience[Cnt1] = objEns;

                                }
                            }

                            objDataConfirm.DataId = Convert.ToInt32(Result.Rows[0]["UserId"]);
                            objDataConfirm.IsError = false;
                            objDataConfirm.ErrorNumber = 0;
                            objDataConfirm.Error = string.Empty;
                            objDataConfirm.DataConfirm_DataObject = objStateLst;
                        }
                    }
                }

                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                JsonString = js.Serialize(objDataConfirm);
                Context.Response.Write(JsonString);
                
            }
            catch (Exception ex)
            {
                objDataConfirm = new DataConfirmation();
                int errorNumber = 0;
                string errorMessage = string.Empty;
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

        #endregion




    }
}
