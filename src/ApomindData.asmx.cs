/*
 * Serves JSON web methods for sending friend requests and for sending, accepting and listing
 * pairs. Each method decrypts the caller's key and works only when it equals a fixed string. It
 * then runs SQL text against the connection and provider named in app settings, and wraps the
 * outcome in a DataConfirmation. None returns a value: the object is serialized with
 * JavaScriptSerializer and written straight to the response body. Pair results are expanded into
 * member user records by reading the tblUser_Pair_User mapping and then loading each user through
 * uspUser.
 */
using Zenritix.BusinessAccess;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Script.Services;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zenritix.Shared;

namespace WebService
{
	public partial class ApomindData : System.Web.Services.WebService
	{
		#region Profile
		/// <summary>
		/// Sends a friend request from UserId to UserFriendId after two checks: the daily request
		/// limit, then whether the friendship already exists. It then inserts the request and
		/// answers with a Friend built from the inserted row, plus the friend's education and
		/// experience lists.
		/// </summary>
		[WebMethod]
		[ScriptMethod(ResponseFormat = ResponseFormat.Json)]
		public void SendUserFriendRequest(string AuthKey, Int64 UserId, Int64 UserFriendId)
		{
			string strRes = string.Empty;
			bool IsErr = false;
			Friend objFriend = new Friend();
			// Starts as the failure reply, error 999. It goes out unchanged when the key does not
			// match or the insert returns no rows.
			DataConfirmation objDataConfirm = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };

			try
			{
				// The same decrypted-key check opens every method here. A key that does not
				// decrypt to the expected text skips all database work, but the default reply is
				// still written.
				string strAuthKey = GeneralClass.Decrypt(AuthKey);

				WebService.DBAccess.DBHelper objDBHelper = new WebService.DBAccess.DBHelper();
				if (strAuthKey == "Apomind")
				{
					// AppSettings yields null for a missing key, so ToString throws and the catch
					// replies with ErrorNumber 0 and the exception message.
					objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
					objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

					// Fallback images, used only when the row's ProfilePic or PANCardImage is null
					// or empty.
					string UserPanImageUrl = "http://app.example/backend/webservice/DefaultPics/pancard.png";
					string UserProfilePicUrl = "http://app.example/backend/webservice/DefaultPics/profilepic.png";

					// The limit is enforced only when both the configuration row and today's count
					// row exist. If either query returns no rows, the request goes ahead
					// unchecked.
					DataTable objDTLimit = objDBHelper.FillTable("Select DailyFriendRequest From tblAppConfiguration");
					if(objDTLimit != null && objDTLimit.Rows.Count > 0)
					{
						DataTable objDTRequestCount = objDBHelper.FillTable("exec uspUserFriend @Optype='GetTodayRequest',@UserId=" + UserId + "") ;
						if(objDTRequestCount != null && objDTRequestCount.Rows.Count > 0)
						{
							int DailyLimit = Convert.ToInt32(objDTLimit.Rows[0]["DailyFriendRequest"]);
							int TodayRequestCount = Convert.ToInt32(objDTRequestCount.Rows[0]["CountRequest"]);
							// Rejects once the count has reached the limit. With a limit of 10, a
							// count of 9 passes and 10 is refused. A limit of 0 refuses every
							// request.
							if(DailyLimit <= TodayRequestCount)
							{
								IsErr = true;
								objDataConfirm.DataId = 0;
								objDataConfirm.IsError = true;
								objDataConfirm.ErrorNumber = 9999;
								objDataConfirm.Error = "Daily Friend Request Limit Is " + objDTLimit.Rows[0]["DailyFriendRequest"] + "";
								objDataConfirm.DataConfirm_DataObject = null;
							}
						}
					}
					// Runs even after a limit rejection. IsErr is only ever set to true here, so
					// the earlier rejection stands, but an existing friendship overwrites the
					// error text.
					DataTable objDTIsExists = objDBHelper.FillTable("Exec [uspUserFriend] @OpType = 'IsExists',@UserId=" + UserId + ",@UserFriendId=" + UserFriendId + "");
					for(int i = 0; i < objDTIsExists.Rows.Count; i++)
					{
						if (Convert.ToInt32(objDTIsExists.Rows[i]["IsExists"]) == 1)
						{
							IsErr = true;
							objDataConfirm.DataId = 0;
							objDataConfirm.IsError = true;
							objDataConfirm.ErrorNumber = 9999;
							objDataConfirm.Error = "Friend is already exists";
							objDataConfirm.DataConfirm_DataObject = null;
						}
					}

					if (!IsErr)
					{
						// Reached only when neither check failed. The request status values are
						// passed as fixed numbers, so the caller cannot choose them.
						DataTable objDT = objDBHelper.FillTable("Exec [uspUserFriend] @OpType = 'I', @UserId=" + UserId + ", @UserFriendId= " + UserFriendId + ", @RequestStatus=2, @UserRequestStatus=1");
						if (objDT != null && objDT.Rows.Count > 0)
						{
							// Every row overwrites the single objFriend, so the last row's values
							// are the ones returned. The education and experience queries run
							// again for each row.
							for (int i = 0; i < objDT.Rows.Count; i++)
							{
								List<Education> objEducationList = new List<Education>();
								List<Experience> objExperienceList = new List<Experience>();
								// Education and experience are loaded for UserFriendId, not for
								// the sender.
								DataTable dtEducation = objDBHelper.FillTable("Exec uspUserEducation @Optype='S',@UserId=" + UserFriendId);
								if (dtEducation != null && dtEducation.Rows.Count > 0)
								{
									for (int j = 0; j < dtEducation.Rows.Count; j++)
									{
										objEducationList.Add(new Education()
										{
											DataId = Convert.ToInt32(dtEducation.Rows[j]["EducationId"]),
											EducationId = Convert.ToInt32(dtEducation.Rows[j]["EducationId"]),
											CollegeName = Convert.ToString(dtEducation.Rows[j]["CollegeName"]),
											Degree = Convert.ToString(dtEducation.Rows[j]["Degree"]),
											EndYear = Convert.ToString(dtEducation.Rows[j]["EndYear"]),
											StartYear = Convert.ToString(dtEducation.Rows[j]["StartYear"]),
											
										});
									}
								}

								DataTable dtExperience = objDBHelper.FillTable("Exec uspUserExperience @Optype='S',@UserId=" + UserFriendId + "");
								if (dtExperience != null && dtExperience.Rows.Count > 0)
								{
									for (int j = 0; j < dtExperience.Rows.Count; j++)
									{
										objExperienceList.Add(new Experience()
										{
											DataId = Convert.ToInt32(dtExperience.Rows[j]["ExperienceId"]),
											ExperienceId = Convert.ToInt32(dtExperience.Rows[j]["ExperienceId"]),
											CompanyName = Convert.ToString(dtExperience.Rows[j]["CompanyName"]),
											Location = Convert.ToString(dtExperience.Rows[j]["Location"]),
											Position = Convert.ToString(dtExperience.Rows[j]["Position"]),
											StartYear = Convert.ToString(dtExperience.Rows[j]["StartYear"]),
											EndYear = Convert.ToString(dtExperience.Rows[j]["EndYear"]),
											IsCurrent = Convert.ToString(dtExperience.Rows[j]["IsCurrent"]),
											
										});
									}
								}
									// Convert.ToString turns a NULL column into an empty string.
									// The Int32, Int64 and Decimal conversions throw on NULL
									// instead, which sends the whole call to the catch block.
									objFriend.RequestStatus = Convert.ToInt32(objDT.Rows[i]["RequestStatus"]);
									objFriend.UserId = Convert.ToInt32(objDT.Rows[i]["UserId"]);
									objFriend.UserName = Convert.ToString(objDT.Rows[i]["UserName"]);
									objFriend.EmailId = Convert.ToString(objDT.Rows[i]["EmailId"]);
									// Stored passwords go through GlobalFunctions.Decrypt, a
									// different helper from the GeneralClass.Decrypt used for the
									// auth key.
									objFriend.Password = GlobalFunctions.Decrypt(objDT.Rows[i]["Password"].ToString());
									objFriend.BirthDate = Convert.ToString(objDT.Rows[i]["BirthDate"]);
									objFriend.Gender = Convert.ToString(objDT.Rows[i]["Gender"]);
									objFriend.UserType = Convert.ToString(objDT.Rows[i]["UserType"]);
									objFriend.AcTokenId = Convert.ToString(objDT.Rows[i]["AcTokenId"]);
									objFriend.RegisteredBy = Convert.ToString(objDT.Rows[i]["RegisteredBy"]);
									objFriend.ReferralCode = Convert.ToString(objDT.Rows[i]["ReferralCode"]);
									objFriend.ReferralUserId = Convert.ToInt64(objDT.Rows[i]["ReferralUserId"]);
									objFriend.IsCredited = Convert.ToInt32(objDT.Rows[i]["IsCredited"]);
									objFriend.WalletAmount = Convert.ToDecimal(objDT.Rows[i]["WalletAmount"]);
									objFriend.CreditAmount = Convert.ToDecimal(objDT.Rows[i]["CreditAmount"]);
									objFriend.MobileNo = Convert.ToString(objDT.Rows[i]["MobileNo"]);
									objFriend.OTP = Convert.ToString(objDT.Rows[i]["OTP"]);
									objFriend.IsOTPVerified = Convert.ToInt32(objDT.Rows[i]["IsOTPVerified"]);
									objFriend.IsEmailVerified = Convert.ToInt32(objDT.Rows[i]["IsEmailVerified"]);
									objFriend.ProfilePic = string.IsNullOrEmpty(Convert.ToString(objDT.Rows[i]["ProfilePic"])) ? UserProfilePicUrl : Convert.ToString(objDT.Rows[i]["ProfilePic"]);

									objFriend.Address = Convert.ToString(objDT.Rows[i]["Address"]);
									// Several result columns contain spaces, such as "Country
									// Name" and "PANNoState Name". The lookups must match those
									// names exactly, or DataRow throws.
									objFriend.Country = Convert.ToString(objDT.Rows[i]["Country Name"]);
									objFriend.State = Convert.ToString(objDT.Rows[i]["State Name"]);
									objFriend.City = Convert.ToString(objDT.Rows[i]["City Name"]);

									objFriend.PANNoName = Convert.ToString(objDT.Rows[i]["PANNoName"]);
									objFriend.PANNoStateName = Convert.ToString(objDT.Rows[i]["PANNoState Name"]);
									objFriend.PANNo = Convert.ToString(objDT.Rows[i]["PANNo"]);

									// Unlike the pair user records further down, the friend falls
									// back to the default PAN image rather than an empty string.
									objFriend.PANCardImage = string.IsNullOrEmpty(Convert.ToString(objDT.Rows[i]["PANCardImage"])) ? UserPanImageUrl : Convert.ToString(objDT.Rows[i]["PANCardImage"]);

									objFriend.IsKYCVerified = Convert.ToInt32(objDT.Rows[i]["IsKYCVerified"]);
									objFriend.IsActive = Convert.ToInt32(objDT.Rows[i]["IsActive"]);
									objFriend.CreatedOn = Convert.ToString(objDT.Rows[i]["CreatedOn"]);
									objFriend.EndDate = Convert.ToString(objDT.Rows[i]["EndDate"]);
									objFriend.OnlineStatus = Convert.ToInt32(objDT.Rows[i]["OnlineStatus"]);
									objFriend.FriendsRights = Convert.ToInt32(objDT.Rows[i]["FriendsRights"]);
									objFriend.PairsRights = Convert.ToInt32(objDT.Rows[i]["PairsRights"]);
									objFriend.StasticsRights = Convert.ToInt32(objDT.Rows[i]["StasticsRights"]);
									objFriend.FriendsCount = Convert.ToInt32(objDT.Rows[i]["FriendCount"]);
									objFriend.PairsCount = Convert.ToInt32(objDT.Rows[i]["PairCount"]);
									objFriend.MusicSettings = Convert.ToInt32(objDT.Rows[i]["MusicSettings"]);
									objFriend.MicrophoneSettings = Convert.ToInt32(objDT.Rows[i]["MicrophoneSettings"]);

									objFriend.Message = "User Friend";
									// Statistics is always sent as null from this method.
									objFriend.Statistics = null;
									objFriend.Education = objEducationList;
									objFriend.Experience = objExperienceList;

									
								
							}
							// DataId comes from the first row's UserId, while objFriend holds the
							// last row. The two agree when the insert returns a single row.
							objDataConfirm.DataId = Convert.ToInt32(objDT.Rows[0]["UserId"]);
							objDataConfirm.IsError = false;
							objDataConfirm.ErrorNumber = 0;
							objDataConfirm.Error = string.Empty;
							objDataConfirm.DataConfirm_DataObject = objFriend;
						}
					}
				}

				// Reached on every non-exception path, so the client always gets one
				// DataConfirmation: the success payload, a 9999 rule rejection or the 999 default.
				JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
				strRes = jsonSerializer.Serialize(objDataConfirm);

				Context.Response.Write(strRes);
			}
			catch (Exception ex)
			{
				// A fresh DataConfirmation replaces any half-filled success object, so no partial
				// payload leaks into an error reply.
				objDataConfirm = new DataConfirmation();

				int _intError = 0;
				string _strError = string.Empty;
				// A message of the form "50000|text" is split on the pipe. For example,
				// "50000|Pair limit reached" gives ErrorNumber 50000 and Error "Pair limit
				// reached". Any other message is passed through whole with ErrorNumber 0.
				if (ex.Message.StartsWith("50000|"))
				{
					_intError = Convert.ToInt32(ex.Message.Split('|')[0]);
					if (_intError == 50000)
					{
						_intError = Convert.ToInt32(ex.Message.Split('|')[0]);
						_strError = Convert.ToString(ex.Message.Split('|')[1]);
					}
				}
				else
				{
					_intError = 0;
					_strError = ex.Message;
				}
				// A foreign-key delete conflict is rewritten to a short message. The same block
				// repeats in each method of this class.
				if (_strError.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
					_strError = "Could not delete. Reference Exists.";

				objDataConfirm.DataId = 0;
				objDataConfirm.IsError = true;
				objDataConfirm.ErrorNumber = _intError;
				objDataConfirm.Error = _strError;
				objDataConfirm.DataConfirm_DataObject = null;

				JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
				strRes = jsonSerializer.Serialize(objDataConfirm);

				Context.Response.Write(strRes);
			}
		}
		#endregion

		#region Pair
		/// <summary>
		/// Creates a pair between UserId1 and UserId2 named PairName, unless the IsExists check
		/// reports one already. It replies with a one-element Pair list that includes both member
		/// user records.
		/// </summary>
		[WebMethod]
		[ScriptMethod(ResponseFormat = ResponseFormat.Json)]
		public void SendPairRequest(string AuthKey, Int64 UserId1, Int64 UserId2, string PairName)
		{
			string strRes = string.Empty;
			bool IsErr = false;
			List<Pair> _List_Pair = new List<Pair>();
			DataConfirmation objDataConfirm = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };

			try
			{
				string strAuthKey = GeneralClass.Decrypt(AuthKey);

				WebService.DBAccess.DBHelper objDBHelper = new WebService.DBAccess.DBHelper();
				if (strAuthKey == "Apomind")
				{
					objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
					objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

					string UserProfilePicUrl = "http://app.example/backend/webservice/DefaultPics/profilepic.png";

					// IsExists is read row by row. Any row with IsExists equal to 1 marks the
					// request as a duplicate and blocks the insert, which is reported as error
					// 9999.
					DataTable objDTIsExists = objDBHelper.FillTable("Exec [uspUserPair] @OpType = 'IsExists',@UserId1=" + UserId1 + ",@UserId2=" + UserId2 + "");

					for(int i = 0; i < objDTIsExists.Rows.Count; i++)
					{
						if (Convert.ToInt32(objDTIsExists.Rows[i]["IsExists"]) == 1)
						{
							IsErr = true;
							objDataConfirm.DataId = 0;
							objDataConfirm.IsError = true;
							objDataConfirm.ErrorNumber = 9999;
							objDataConfirm.Error = "Pair is already exists";
							objDataConfirm.DataConfirm_DataObject = null;
						}
					}

					if (!IsErr)
					{
						// A null PairName becomes empty, and each single quote is doubled so the
						// name stays inside the quoted SQL literal. For example, O'Neil is sent as
						// 'O''Neil'.
						DataTable objDT = objDBHelper.FillTable("Exec [uspUserPair] @OpType = 'I', @UserId1=" + UserId1 + ",@UserId2=" + UserId2 + ", @PairName= '" + (PairName ?? "").Replace("'", "''") + "'");
						if (objDT != null && objDT.Rows.Count > 0)
						{
							List<PairUser> _List_PairUser = new List<PairUser>(); 

							// Members are read from the mapping table using the new UserPairId
							// returned by the insert, not from the two input ids.
							DataTable dtPairUserMap = objDBHelper.FillTable("Select UserId From tblUser_Pair_User Where UserPairId = " + Convert.ToInt32(objDT.Rows[0]["UserPairId"]) + "");
							if (dtPairUserMap != null && dtPairUserMap.Rows.Count > 0)
							{
								for (int i = 0; i < dtPairUserMap.Rows.Count; i++)
								{
									// Each mapped user is loaded separately and only its first row
									// is used. A user whose lookup returns nothing is left out of
									// the list.
									DataTable dtPairUser = objDBHelper.FillTable("exec uspUser @Optype='S', @UserId=" + dtPairUserMap.Rows[i]["UserId"] + "");
									if (dtPairUser != null && dtPairUser.Rows.Count > 0)
									{
										// Pair members carry OnlineStatus but none of the rights,
										// counts or settings fields that the friend reply fills.
										_List_PairUser.Add(new PairUser()
										{
											DataId = Convert.ToInt32(dtPairUser.Rows[0]["UserId"]),
											UserId = Convert.ToInt32(dtPairUser.Rows[0]["UserId"]),
											UserName = Convert.ToString(dtPairUser.Rows[0]["UserName"]),
											EmailId = Convert.ToString(dtPairUser.Rows[0]["EmailId"]),
											Password = GlobalFunctions.Decrypt(dtPairUser.Rows[0]["Password"].ToString()),
											BirthDate = Convert.ToString(dtPairUser.Rows[0]["BirthDate"]),
											Gender = Convert.ToString(dtPairUser.Rows[0]["Gender"]),
											UserType = Convert.ToString(dtPairUser.Rows[0]["UserType"]),
											AcTokenId = Convert.ToString(dtPairUser.Rows[0]["AcTokenId"]),
											RegisteredBy = Convert.ToString(dtPairUser.Rows[0]["RegisteredBy"]),
											ReferralCode = Convert.ToString(dtPairUser.Rows[0]["ReferralCode"]),
											ReferralUserId = Convert.ToInt64(dtPairUser.Rows[0]["ReferralUserId"]),
											IsCredited = Convert.ToInt32(dtPairUser.Rows[0]["IsCredited"]),
											WalletAmount = Convert.ToDecimal(dtPairUser.Rows[0]["WalletAmount"]),
											CreditAmount = Convert.ToDecimal(dtPairUser.Rows[0]["CreditAmount"]),
											MobileNo = Convert.ToString(dtPairUser.Rows[0]["MobileNo"]),
											OTP = Convert.ToString(dtPairUser.Rows[0]["OTP"]),
											IsOTPVerified = Convert.ToInt32(dtPairUser.Rows[0]["IsOTPVerified"]),
											IsEmailVerified = Convert.ToInt32(dtPairUser.Rows[0]["IsEmailVerified"]),
											ProfilePic = string.IsNullOrEmpty(Convert.ToString(dtPairUser.Rows[0]["ProfilePic"])) ? UserProfilePicUrl : Convert.ToString(dtPairUser.Rows[0]["ProfilePic"]),

											Address = Convert.ToString(dtPairUser.Rows[0]["Address"]),
											Country = Convert.ToString(dtPairUser.Rows[0]["Country Name"]),
											State = Convert.ToString(dtPairUser.Rows[0]["State Name"]),
											City = Convert.ToString(dtPairUser.Rows[0]["City Name"]),

											PANNoName = Convert.ToString(dtPairUser.Rows[0]["PANNoName"]),
											PANNoStateName = Convert.ToString(dtPairUser.Rows[0]["PANNoState Name"]),
											PANNo = Convert.ToString(dtPairUser.Rows[0]["PANNo"]),

											PANCardImage = string.IsNullOrEmpty(Convert.ToString(dtPairUser.Rows[0]["PANCardImage"])) ? "" : Convert.ToString(dtPairUser.Rows[0]["PANCardImage"]),

											IsKYCVerified = Convert.ToInt32(dtPairUser.Rows[0]["IsKYCVerified"]),
											IsActive = Convert.ToInt32(dtPairUser.Rows[0]["IsActive"]),
											CreatedOn = Convert.ToString(dtPairUser.Rows[0]["CreatedOn"]),
											EndDate = Convert.ToString(dtPairUser.Rows[0]["EndDate"]),
											OnlineStatus = Convert.ToInt32(dtPairUser.Rows[0]["OnlineStatus"]),
										});
									}
								}
							}

							// Only the first inserted row is used. The list therefore holds
							// exactly one Pair, whatever the row count.
							_List_Pair.Add(new Pair
							{
								DataId = Convert.ToInt32(objDT.Rows[0]["UserPairId"]),
								PairId = Convert.ToInt32(objDT.Rows[0]["UserPairId"]),
								PairName = Convert.ToString(objDT.Rows[0]["PairName"]),
								RequestStatus = Convert.ToInt32(objDT.Rows[0]["RequestStatus"]),
								CreatedBy = Convert.ToInt32(objDT.Rows[0]["CreatedBy"]),
								pairUser = _List_PairUser
							});

							// Success reply: DataId is the new pair id, and the payload is the
							// list rather than a single Pair object.
							objDataConfirm.DataId = Convert.ToInt32(objDT.Rows[0]["UserPairId"]);
							objDataConfirm.IsError = false;
							objDataConfirm.ErrorNumber = 0;
							objDataConfirm.Error = string.Empty;
							objDataConfirm.DataConfirm_DataObject = _List_Pair;
						}
					}
				}

				JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
				strRes = jsonSerializer.Serialize(objDataConfirm);

				Context.Response.Write(strRes);
			}
			catch (Exception ex)
			{
				objDataConfirm = new DataConfirmation();

				int _intError = 0;
				string _strError = string.Empty;
				if (ex.Message.StartsWith("50000|"))
				{
					_intError = Convert.ToInt32(ex.Message.Split('|')[0]);
					if (_intError == 50000)
					{
						_intError = Convert.ToInt32(ex.Message.Split('|')[0]);
						_strError = Convert.ToString(ex.Message.Split('|')[1]);
					}
				}
				else
				{
					_intError = 0;
					_strError = ex.Message;
				}
				if (_strError.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
					_strError = "Could not delete. Reference Exists.";

				objDataConfirm.DataId = 0;
				objDataConfirm.IsError = true;
				objDataConfirm.ErrorNumber = _intError;
				objDataConfirm.Error = _strError;
				objDataConfirm.DataConfirm_DataObject = null;

				JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
				strRes = jsonSerializer.Serialize(objDataConfirm);

				Context.Response.Write(strRes);
			}
		}

		/// <summary>
		/// Accepts the pair whose id is PairId by running the update operation. It replies with a
		/// PairDisplay holding the returned pair fields, without member user records.
		/// </summary>
		[WebMethod]
		[ScriptMethod(ResponseFormat = ResponseFormat.Json)]
		public void AcceptPairRequest(string AuthKey, Int64 PairId)
		{
			string strRes = string.Empty;
			PairDisplay objPair = new PairDisplay();
			DataConfirmation objDataConfirm = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };

			try
			{
				string strAuthKey = GeneralClass.Decrypt(AuthKey);

				WebService.DBAccess.DBHelper objDBHelper = new WebService.DBAccess.DBHelper();
				if (strAuthKey == "Apomind")
				{
					objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
					objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

					
					// No existence or membership check comes first, so the result depends only on
					// what the update returns. An empty result leaves the 999 default in place.
					DataTable objDT = objDBHelper.FillTable("Exec [uspUserPair] @OpType = 'U', @UserPairId=" +PairId+ "");
					if (objDT != null && objDT.Rows.Count > 0)
					{
						// Only the first returned row is read into the PairDisplay.
						objPair.DataId = Convert.ToInt32(objDT.Rows[0]["UserPairId"]);
						objPair.PairId = Convert.ToInt32(objDT.Rows[0]["UserPairId"]);
						objPair.PairName = Convert.ToString(objDT.Rows[0]["PairName"]);
						objPair.RequestStatus = Convert.ToInt32(objDT.Rows[0]["RequestStatus"]);
						objPair.CreatedBy = Convert.ToInt32(objDT.Rows[0]["CreatedBy"]);

						objDataConfirm.DataId = Convert.ToInt32(objDT.Rows[0]["UserPairId"]);
						objDataConfirm.IsError = false;
						objDataConfirm.ErrorNumber = 0;
						objDataConfirm.Error = string.Empty;
						objDataConfirm.DataConfirm_DataObject = objPair;
					}
				}

				JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
				strRes = jsonSerializer.Serialize(objDataConfirm);

				Context.Response.Write(strRes);
			}
			catch (Exception ex)
			{
				objDataConfirm = new DataConfirmation();

				int _intError = 0;
				string _strError = string.Empty;
				if (ex.Message.StartsWith("50000|"))
				{
					_intError = Convert.ToInt32(ex.Message.Split('|')[0]);
					if (_intError == 50000)
					{
						_intError = Convert.ToInt32(ex.Message.Split('|')[0]);
						_strError = Convert.ToString(ex.Message.Split('|')[1]);
					}
				}
				else
				{
					_intError = 0;
					_strError = ex.Message;
				}
				if (_strError.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
					_strError = "Could not delete. Reference Exists.";

				objDataConfirm.DataId = 0;
				objDataConfirm.IsError = true;
				objDataConfirm.ErrorNumber = _intError;
				objDataConfirm.Error = _strError;
				objDataConfirm.DataConfirm_DataObject = null;

				JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
				strRes = jsonSerializer.Serialize(objDataConfirm);

				Context.Response.Write(strRes);
			}
		}

		/// <summary>
		/// Lists the pairs returned for UserId, each one expanded into its member users the same
		/// way SendPairRequest does.
		/// </summary>
		[WebMethod]
		[ScriptMethod(ResponseFormat = ResponseFormat.Json)]
		public void GetPair(string AuthKey, Int64 UserId)
		{
			string strRes = string.Empty;
			List<Pair> _List_Pair = new List<Pair>();
			DataConfirmation objDataConfirm = new DataConfirmation { IsError = true, ErrorNumber = 999, Error = "No Record found." };

			try
			{
				string strAuthKey = GeneralClass.Decrypt(AuthKey);

				WebService.DBAccess.DBHelper objDBHelper = new WebService.DBAccess.DBHelper();
				if (strAuthKey == "Apomind")
				{
					objDBHelper.ConnectionString = ConfigurationManager.AppSettings["Conn"].ToString();
					objDBHelper.ProviderName = ConfigurationManager.AppSettings["Provider"].ToString();

					string UserProfilePicUrl = "http://app.example/backend/webservice/DefaultPics/profilepic.png";
					
					// The user id is passed as @UserId1. The reply contains whichever pairs the
					// select operation returns for it.
					DataTable objDT = objDBHelper.FillTable("Exec [uspUserPair] @OpType = 'S', @UserId1=" + UserId + "");
					if (objDT != null && objDT.Rows.Count > 0)
					{
						// Every returned pair row produces one Pair with its own fresh member
						// list. The rows are independent, so their order carries straight into the
						// reply.
						for (int i = 0; i < objDT.Rows.Count; i++)
						{
							List<PairUser> _List_PairUser = new List<PairUser>();
							// This runs one mapping query per pair plus one user query per member.
							// Two pairs of two members each therefore cost one list query, two
							// mapping queries and four user queries.
							DataTable dtPairUserMap = objDBHelper.FillTable("Select UserId From tblUser_Pair_User Where UserPairId = " + Convert.ToInt32(objDT.Rows[i]["UserPairId"]) + "");
							if (dtPairUserMap != null && dtPairUserMap.Rows.Count > 0)
							{
								for (int j = 0; j < dtPairUserMap.Rows.Count; j++)
								{
									DataTable dtPairUser = objDBHelper.FillTable("exec uspUser @Optype='S', @UserId=" + dtPairUserMap.Rows[j]["UserId"] + "");
									if (dtPairUser != null && dtPairUser.Rows.Count > 0)
									{
										_List_PairUser.Add(new PairUser()
										{
											DataId = Convert.ToInt32(dtPairUser.Rows[0]["UserId"]),
											UserId = Convert.ToInt32(dtPairUser.Rows[0]["UserId"]),
											UserName = Convert.ToString(dtPairUser.Rows[0]["UserName"]),
											EmailId = Convert.ToString(dtPairUser.Rows[0]["EmailId"]),
											Password = GlobalFunctions.Decrypt(dtPairUser.Rows[0]["Password"].ToString()),
											BirthDate = Convert.ToString(dtPairUser.Rows[0]["BirthDate"]),
											Gender = Convert.ToString(dtPairUser.Rows[0]["Gender"]),
											UserType = Convert.ToString(dtPairUser.Rows[0]["UserType"]),
											AcTokenId = Convert.ToString(dtPairUser.Rows[0]["AcTokenId"]),
											RegisteredBy = Convert.ToString(dtPairUser.Rows[0]["RegisteredBy"]),
											ReferralCode = Convert.ToString(dtPairUser.Rows[0]["ReferralCode"]),
											ReferralUserId = Convert.ToInt64(dtPairUser.Rows[0]["ReferralUserId"]),
											IsCredited = Convert.ToInt32(dtPairUser.Rows[0]["IsCredited"]),
											WalletAmount = Convert.ToDecimal(dtPairUser.Rows[0]["WalletAmount"]),
											CreditAmount = Convert.ToDecimal(dtPairUser.Rows[0]["CreditAmount"]),
											MobileNo = Convert.ToString(dtPairUser.Rows[0]["MobileNo"]),
											OTP = Convert.ToString(dtPairUser.Rows[0]["OTP"]),
											IsOTPVerified = Convert.ToInt32(dtPairUser.Rows[0]["IsOTPVerified"]),
											IsEmailVerified = Convert.ToInt32(dtPairUser.Rows[0]["IsEmailVerified"]),
											ProfilePic = string.IsNullOrEmpty(Convert.ToString(dtPairUser.Rows[0]["ProfilePic"])) ? UserProfilePicUrl : Convert.ToString(dtPairUser.Rows[0]["ProfilePic"]),

											Address = Convert.ToString(dtPairUser.Rows[0]["Address"]),
											Country = Convert.ToString(dtPairUser.Rows[0]["Country Name"]),
											State = Convert.ToString(dtPairUser.Rows[0]["State Name"]),
											City = Convert.ToString(dtPairUser.Rows[0]["City Name"]),

											PANNoName = Convert.ToString(dtPairUser.Rows[0]["PANNoName"]),
											PANNoStateName = Convert.ToString(dtPairUser.Rows[0]["PANNoState Name"]),
											PANNo = Convert.ToString(dtPairUser.Rows[0]["PANNo"]),

											PANCardImage = string.IsNullOrEmpty(Convert.ToString(dtPairUser.Rows[0]["PANCardImage"])) ? "" : Convert.ToString(dtPairUser.Rows[0]["PANCardImage"]),

											IsKYCVerified = Convert.ToInt32(dtPairUser.Rows[0]["IsKYCVerified"]),
											IsActive = Convert.ToInt32(dtPairUser.Rows[0]["IsActive"]),
											CreatedOn = Convert.ToString(dtPairUser.Rows[0]["CreatedOn"]),
											EndDate = Convert.ToString(dtPairUser.Rows[0]["EndDate"]),
											OnlineStatus = Convert.ToInt32(dtPairUser.Rows[0]["OnlineStatus"]),
										});
									}
								}
							}

							// A pair is added even when its mapping or user lookups came back
							// empty; its member list is then empty.
							_List_Pair.Add(new Pair
							{
								DataId = Convert.ToInt32(objDT.Rows[i]["UserPairId"]),
								PairId = Convert.ToInt32(objDT.Rows[i]["UserPairId"]),
								PairName = Convert.ToString(objDT.Rows[i]["PairName"]),
								RequestStatus = Convert.ToInt32(objDT.Rows[i]["RequestStatus"]),
								CreatedBy = Convert.ToInt32(objDT.Rows[i]["CreatedBy"]),
								pairUser = _List_PairUser
							});
						}

						// DataId holds only the first pair's id, while the payload carries the
						// full list. With no pairs this block is skipped and the reply stays the
						// 999 default.
						objDataConfirm.DataId = Convert.ToInt32(objDT.Rows[0]["UserPairId"]);
						objDataConfirm.IsError = false;
						objDataConfirm.ErrorNumber = 0;
						objDataConfirm.Error = string.Empty;
						objDataConfirm.DataConfirm_DataObject = _List_Pair;
					}
				}

				JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
				strRes = jsonSerializer.Serialize(objDataConfirm);

				Context.Response.Write(strRes);
			}
			catch (Exception ex)
			{
				// Same error mapping as the other methods: the "50000|" prefix yields its text and
				// number 50000, and anything else yields the raw message with number 0.
				objDataConfirm = new DataConfirmation();

				int _intError = 0;
				string _strError = string.Empty;
				if (ex.Message.StartsWith("50000|"))
				{
					_intError = Convert.ToInt32(ex.Message.Split('|')[0]);
					if (_intError == 50000)
					{
						_intError = Convert.ToInt32(ex.Message.Split('|')[0]);
						_strError = Convert.ToString(ex.Message.Split('|')[1]);
					}
				}
				else
				{
					_intError = 0;
					_strError = ex.Message;
				}
				if (_strError.IndexOf("The DELETE statement conflicted with the REFERENCE constraint") >= 0)
					_strError = "Could not delete. Reference Exists.";

				objDataConfirm.DataId = 0;
				objDataConfirm.IsError = true;
				objDataConfirm.ErrorNumber = _intError;
				objDataConfirm.Error = _strError;
				objDataConfirm.DataConfirm_DataObject = null;

				JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
				strRes = jsonSerializer.Serialize(objDataConfirm);

				Context.Response.Write(strRes);
			}
		}
		#endregion
	}
}
