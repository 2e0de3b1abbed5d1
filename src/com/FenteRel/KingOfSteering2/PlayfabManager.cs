/*
 * Runs the game's PlayFab session. It logs in with one of several identity kinds, unpacks the
 * returned combined-info payload into local state (IDs, cached user data, currencies, title data,
 * display name), and then raises static events for login, server time and user data. After a
 * successful login it fetches server time and keeps the static clock Now ticking every second. If
 * the server reports a last-login time, it also polls account info every ten seconds to detect a
 * login from elsewhere. A banned-account error instead resolves a PlayFab ID and reads its ban
 * records. The remaining methods wrap client and server calls for batched internal car data, user
 * data, currency, account linking, remove-ads days and IAP receipts, and report results through
 * callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.ServerModels;
using Sirenix.OdinInspector;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
	public class PlayfabManager : SerializedMonoBehaviour
	{
		/// <summary>
		/// Assigned in Awake, so whichever instance awoke last is the one other code reaches.
		/// </summary>
		public static PlayfabManager	  Instance;
		/// <summary>
		/// Starts as device UTC time when the class loads. Server time overwrites it and UpdateTime
		/// advances it. It also stamps IAP receipt keys and is the cutoff in UpdateIAPReceiptData.
		/// </summary>
		public static DateTime			  Now = DateTime.UtcNow;
		
		[NonSerialized, ShowInInspector]
		public string PlayfabID;
		[NonSerialized, ShowInInspector]
		public string entityId;
		[NonSerialized, ShowInInspector]
		public string entityType;
		
		/// <summary>
		/// Local copy of the player's user data. ProcessUserData replaces the whole dictionary, and
		/// UpdateUserData edits it in place when the target ID is the logged-in player. LinkAccount
		/// reads its pending link request from here.
		/// </summary>
		[NonSerialized]
		public Dictionary<string, PlayFab.ClientModels.UserDataRecord> userDataRecords = new Dictionary<string, PlayFab.ClientModels.UserDataRecord>();
		/// <summary>
		/// Baseline last-login time. GetAccountInfo compares each fresh LastLogin against it; any
		/// difference means another session has logged in.
		/// </summary>
		private DateTime?						  _lastLoginTime;
		
		/// <summary>
		/// Maximum entries per internal-data request in the batching methods. For example, 20
		/// entries go out as requests of 9, 9 and 2.
		/// </summary>
		public ObscuredInt totalKeyCountCanUpdate = 9;
		
		// Playfab Login done event
		public delegate void OnPlayfabLoginDone(bool isSuccess, bool isNewlyCreated);
		public static event OnPlayfabLoginDone onPlayfabLoginDone;
		/// <summary>
		/// Subscribers are notified before the time fetch starts. Only a successful login fetches
		/// time, and OnCurrentPlayfabTimeReceived keeps retrying until that fetch succeeds.
		/// </summary>
		public void RaiseOnPlayfabLoginDone(bool isSuccess, bool isNewlyCreated)
		{
			if (null != onPlayfabLoginDone)
				onPlayfabLoginDone(isSuccess, isNewlyCreated);
			
			// Get Current time from playfab
			if(isSuccess)
				GetCurrentTimeFromPlayfab(OnCurrentPlayfabTimeReceived);
		}
		
		// PlayFab time received event
		public delegate void OnPlayfabTimeReceived(bool isSuccess);
		public static event OnPlayfabTimeReceived onPlayfabTimeReceived;
		public void RaiseOnPlayfabTimeReceived(bool isSuccess)
		{
			if (null != onPlayfabTimeReceived)
				onPlayfabTimeReceived(isSuccess);
		}
		
		// On User Data Updated
		public delegate void OnUserDataUpdated();
		public static event OnUserDataUpdated onUserDataUpdated;
		public void RaiseOnUserDataUpdated()
		{
			if (null != onUserDataUpdated)
				onUserDataUpdated();
		}
		
		/// <summary>
		/// Stored as JSON under an obscured pref, with a serialized empty BanInfo as the default.
		/// Each get deserializes a fresh object, so changes to the returned value persist only if
		/// assigned back.
		/// </summary>
		public static BanInfo UserBanInfo
		{
			get
			{
				string banInfo = ObscuredPrefs.GetString("UserBanInfo",JsonConvert.SerializeObject(new BanInfo()));
				return JsonConvert.DeserializeObject<BanInfo>(banInfo);
			}
			set
			{
				ObscuredPrefs.SetString("UserBanInfo",JsonConvert.SerializeObject(value));
			}
		}

		/// <summary>
		/// Same JSON-in-prefs pattern as UserBanInfo. AddRemoveAdsDays reads a copy, adjusts it,
		/// and assigns it back to save it.
		/// </summary>
		public RemoveAdState RemoveAdState
		{
			get
			{
				string adState = ObscuredPrefs.GetString("RemoveAdState",JsonConvert.SerializeObject(new RemoveAdState()));
				return JsonConvert.DeserializeObject<RemoveAdState>(adState);
			}
			set
			{
				ObscuredPrefs.SetString("RemoveAdState",JsonConvert.SerializeObject(value));
			}
		}
		
		/// <summary>
		/// Persisted flag that defaults to false. ProcessUserData overwrites it whenever user data
		/// holds an IsProfileImageBlocked entry.
		/// </summary>
		public ObscuredBool IsProfileImageBlocked
		{
			get { return ObscuredPrefs.GetBool ("IsProfileImageBlocked", false); }
			set { ObscuredPrefs.SetBool ("IsProfileImageBlocked", value); }
		}
		
		private void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Shared success handler for every login method. It records the IDs, then applies each
		/// part of the payload that is present, and raises login done last.
		/// </summary>
		private void OnLoginSuccess(LoginResult result)
		{
			PlayfabID = result.PlayFabId;
			entityId = result.EntityToken.Entity.Id;
			entityType = result.EntityToken.Entity.Type;
			
			Debug.LogError ("Playfab Login Success ==> " + result.NewlyCreated);
			Debug.Log("Playfab Login Result ==> " + result.PlayFabId);
			
			if (result.InfoResultPayload != null)
			{
				// The multiple-login poll starts only when the server reports a last login; that
				// value becomes the baseline for GetAccountInfo.
				if (result.InfoResultPayload.AccountInfo.TitleInfo.LastLogin.HasValue)
				{
					{
						_lastLoginTime = result.InfoResultPayload.AccountInfo.TitleInfo.LastLogin;
						StartCoroutine ("CheckForMultipleLogin");
					}
				}
				
                if (result.InfoResultPayload.UserData != null)
                {
	                // Replaces the user data cache, recomputes remove-ads state and raises
	                // onUserDataUpdated.
	                ProcessUserData(result.InfoResultPayload.UserData);
                }

                if (result.InfoResultPayload.AccountInfo.TitleInfo != null)
                {
	                CheckDisplayNameAndUpdateIt (result.InfoResultPayload.AccountInfo.TitleInfo);
                }

                if (result.InfoResultPayload.UserVirtualCurrency != null)
                {
	                // Currency code KC maps to coins and KK to keys. A code missing from the
	                // payload leaves that local balance unchanged.
	                if (result.InfoResultPayload.UserVirtualCurrency.ContainsKey ("KC"))
	                {
	                    DataManager.Instance.GameCurrency.SetCurrency (CurrencyType.Coin, result.InfoResultPayload.UserVirtualCurrency["KC"]);
	                }
	                if (result.InfoResultPayload.UserVirtualCurrency.ContainsKey ("KK"))
	                {
		                DataManager.Instance.GameCurrency.SetCurrency (CurrencyType.Key, result.InfoResultPayload.UserVirtualCurrency["KK"]);
	                }
                }

                if (result.InfoResultPayload.TitleData != null)
                {
	                // Title data goes to ContentManager here; the failure path sends it an empty
	                // dictionary instead.
	                ContentManager.Instance.ProcessTitleData(result.InfoResultPayload.TitleData);
                }
			}

			// Raised only after every piece of state above is set, so subscribers see populated
			// data.
			RaiseOnPlayfabLoginDone(true, result.NewlyCreated);
		}
	
		private void OnPlayfabLoginError(PlayFabError error)
		{
			Debug.LogError ("Playfab Error ==> " + error.ErrorMessage);
			// Ban info is reset on every login error, so a stale ban does not survive;
			// GetBanAndUpdate may refill it.
			UserBanInfo = new BanInfo();
			// A banned account does not raise login done. That path always ends in
			// DataManager.OnUserBanned, once the ban lookup finishes or fails.
			if (error.Error == PlayFabErrorCode.AccountBanned)
			{
				// Falls back to the last PlayFab ID DataManager remembers. Without one, the ID is
				// looked up from the profile's Google ID instead.
				PlayfabID = DataManager.Instance.LastPlayfabID;
				if (!string.IsNullOrEmpty(PlayfabID))
				{
					GetBanAndUpdate(PlayfabID);
				}
				else
				{
					ProcessGoogleBan();
				}
			}
			else
			{
				ContentManager.Instance.ProcessTitleData(new Dictionary<string, string>());
				RaiseOnPlayfabLoginDone(false, false);
			}
		}
		
		/// <summary>
		/// Reads the player's bans and then the server time. It picks the first active ban that
		/// either has no expiry or expires after that time. Every success and error branch ends in
		/// OnUserBanned.
		/// </summary>
		private void GetBanAndUpdate(string playfabID)
		{
			Debug.LogError ("GetBanAndUpdate");
			if (string.IsNullOrEmpty(playfabID))
			{
				DataManager.Instance.OnUserBanned();
			}
			
			PlayfabID = playfabID;
			        
	        GetUserBansRequest req = new GetUserBansRequest()
	        {
		        PlayFabId = PlayfabID
	        };
	        
	                
	        PlayFabServerAPI.GetUserBans(req,
		        (result) =>
		        {
			        PlayFabServerAPI.GetTime(new PlayFab.ServerModels.GetTimeRequest(), (timeResult) =>
			        {
				        DateTime currentTime = timeResult.Time;
				        // Example: a ban expiring two hours after server time gives a diff of 7200
				        // seconds, which is above 0, so it is chosen. If no ban qualifies,
				        // UserBanInfo keeps its earlier value.
				        foreach (var banInfo in result.BanData)
				        {
					        if (!banInfo.Active)
						        continue;

					        if (!banInfo.Expires.HasValue)
					        {
						        UserBanInfo = banInfo;
						        break;
					        }
					        
					        var diff = banInfo.Expires.Value - currentTime;
					        
					        Debug.LogError("Diff: " + diff.TotalSeconds);
					        if (diff.TotalSeconds > 0)
					        {
						        UserBanInfo = banInfo;
						        break;
					        }
				        }
				        
				        DataManager.Instance.OnUserBanned();
			        }, (timeError) =>
			        {
				        DataManager.Instance.OnUserBanned();
			        });
			        
		        },
		        (errorCallback) => { 
			        DataManager.Instance.OnUserBanned();
		        });
			
		}

		/// <summary>
		/// Treats the current profile ID as a Game Center ID and uses the first PlayFab ID that
		/// matches it. An empty result or an error goes straight to OnUserBanned.
		/// </summary>
		private void ProcessIOSBan()
		{
			var GameCenterIDs = new PlayFab.ClientModels.GetPlayFabIDsFromGameCenterIDsRequest
			{
				GameCenterIDs = new List<string>{ProfileManager.Instance.currentProfile.profileID}
			};
			PlayFabClientAPI.GetPlayFabIDsFromGameCenterIDs(GameCenterIDs, (result) =>
			{
				if (result.Data.Count > 0)
				{
					GetBanAndUpdate(result.Data[0].PlayFabId);
				}
				else
				{
					DataManager.Instance.OnUserBanned();
				}
			}, (error) =>
			{
				DataManager.Instance.OnUserBanned();
			});
		}
		
		/// <summary>
		/// Google counterpart of ProcessIOSBan. Login errors use it when no last PlayFab ID is
		/// stored.
		/// </summary>
		private void ProcessGoogleBan()
		{
			Debug.LogError ("ProcessGoogleBan");
			var GoogleIDs = new PlayFab.ClientModels.GetPlayFabIDsFromGoogleIDsRequest
			{
				GoogleIDs = new List<string>{ProfileManager.Instance.currentProfile.profileID}
			};
			PlayFabClientAPI.GetPlayFabIDsFromGoogleIDs(GoogleIDs, (result) =>
			{
				if (result.Data.Count > 0)
				{
					GetBanAndUpdate(result.Data[0].PlayFabId);
				}
				else
				{
					DataManager.Instance.OnUserBanned();
				}
			}, (error) =>
			{
				DataManager.Instance.OnUserBanned();
			});
		}

		public bool IsPlayfabLoggedIn()
		{
			return PlayFabClientAPI.IsClientLoggedIn ();
		}

		/// <summary>
		/// Logs in with the device-ID login, using the caller's ID as the device ID, and creates
		/// the account if needed.
		/// </summary>
		public void LoginEditor(string id)
		{
			Debug.Log ("Login Playfab from Editor");
			var req = new PlayFab.ClientModels.LoginWithAndroidDeviceIDRequest()
			{
				AndroidDeviceId = id,
				CreateAccount = true,
				InfoRequestParameters = GetRequestParameters()
			};
			PlayFabClientAPI.LoginWithAndroidDeviceID(req, OnLoginSuccess, OnPlayfabLoginError);
		}
		
		/// <summary>
		/// Game Center login, with the caller's player ID.
		/// </summary>
		public void LoginGameCenter(string id)
		{
			Debug.Log ("Login Playfab from iOS");
			var req = new PlayFab.ClientModels.LoginWithGameCenterRequest()
			{
				CreateAccount = true,
				PlayerId = id,
				InfoRequestParameters = GetRequestParameters()
			};
			PlayFabClientAPI.LoginWithGameCenter(req, OnLoginSuccess, OnPlayfabLoginError);
		}
		
		/// <summary>
		/// Uses custom-ID login, with the player ID as the custom ID.
		/// </summary>
		public void LoginGameService(string playerId)
		{
			Debug.Log ("Login Playfab from Android");
			PlayFabClientAPI.LoginWithCustomID(new PlayFab.ClientModels.LoginWithCustomIDRequest
			{
				CreateAccount = true,
				CustomId = playerId,
				InfoRequestParameters = GetRequestParameters()
			}, OnLoginSuccess, OnPlayfabLoginError);
		}
		
		/// <summary>
		/// Logs in with this device's unique identifier. PlayfabID is set before OnLoginSuccess,
		/// which sets it again from the same result.
		/// </summary>
		public void LoginGuest()
		{
			Debug.Log ("Login Playfab from Guest");
			PlayFabClientAPI.LoginWithAndroidDeviceID(new PlayFab.ClientModels.LoginWithAndroidDeviceIDRequest
			{
				CreateAccount = true,
				InfoRequestParameters = GetRequestParameters(),
				AndroidDeviceId = SystemInfo.deviceUniqueIdentifier
			}, (result) => {
				Debug.Log(("PlayFab Logged in true"));
				PlayfabID = result.PlayFabId;
                OnLoginSuccess (result);
			}, (error) => {
				Debug.Log (("PlayFab Logged in false"));
				Debug.LogError (error.GenerateErrorReport ());
				OnPlayfabLoginError(error);
			});
		}
		
		/// <summary>
		/// Asks for profile, account info, title data, user data, read-only data and currency in
		/// the login response, so OnLoginSuccess can process them without extra calls.
		/// </summary>
		private PlayFab.ClientModels.GetPlayerCombinedInfoRequestParams GetRequestParameters()
		{
			PlayFab.ClientModels.GetPlayerCombinedInfoRequestParams p = new PlayFab.ClientModels.GetPlayerCombinedInfoRequestParams
			{
				GetPlayerProfile = true,
				GetUserAccountInfo =  true,
				GetTitleData = true,
				GetUserData  = true,
				GetUserReadOnlyData = true,
				GetUserVirtualCurrency = true,
				ProfileConstraints = new PlayFab.ClientModels.PlayerProfileViewConstraints
				{
					ShowLinkedAccounts = true,
					ShowDisplayName = true,
					ShowAvatarUrl = true,
				}
			};
			return p;
		}

		/// <summary>
		/// Compares the server display name with the device-adjusted profile name. If the server
		/// name is empty or different, the raw profile name is sent. Exceptions are only logged, so
		/// a failure here does not stop login processing.
		/// </summary>
		private void CheckDisplayNameAndUpdateIt(PlayFab.ClientModels.UserTitleInfo userTitleInfo)
		{
			try
			{
				if (userTitleInfo != null)
				{
					string currentDisplayName = userTitleInfo.DisplayName;
					string devicePlayerName = PlayerManager.instance.GetMyNameByDevice(ProfileManager.Instance.currentProfile.profileName);
					if (string.IsNullOrEmpty (currentDisplayName) || !(currentDisplayName.Equals (devicePlayerName)))
					{
						UpdateDisplayNameToLatestName (ProfileManager.Instance.currentProfile.profileName);
					}
				}
			}
			catch (Exception e)
			{
				Debug.Log("Error CheckDisplayNameAndUpdateIt : " + e.StackTrace);
			}
		}

		// Update display name if changed
		public void UpdateDisplayNameToLatestName(string displayName)
		{
			if(IsPlayfabLoggedIn())
			{
				// The device adjustment happens here, so callers pass the raw profile name. That
				// keeps this call consistent with the comparison in CheckDisplayNameAndUpdateIt.
				displayName = PlayerManager.instance.GetMyNameByDevice(displayName);
				var req = new PlayFab.ClientModels.UpdateUserTitleDisplayNameRequest(){DisplayName = displayName};
				PlayFabClientAPI.UpdateUserTitleDisplayName(req, result =>
				{
					Debug.Log("Success UpdateDisplayNameToLatestName");
				}, error =>
				{
					Debug.LogError("Error UpdateDisplayNameToLatestName : " + error.ErrorMessage);
				});
			}
		}

		/// <summary>
		/// One step of the multiple-login poll. If the login times match, it schedules the next
		/// check; a mismatch calls OnMultipleLoginFound and stops polling. The empty error handler
		/// also ends the poll.
		/// </summary>
		private void GetAccountInfo()
		{
			if(!IsPlayfabLoggedIn()) return;
			PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), result =>
			{
				if (_lastLoginTime == null)
				{
					_lastLoginTime = result.AccountInfo.TitleInfo.LastLogin;
				}

				if (_lastLoginTime != null)
				{
					// Example: with a baseline of 10:00:00, a login elsewhere moves LastLogin to
					// 10:05:00; Compare is then nonzero and a multiple login is reported.
					if (result.AccountInfo.TitleInfo.LastLogin != null && DateTime.Compare(result
						    .AccountInfo.TitleInfo.LastLogin.Value, _lastLoginTime.Value) != 0)
					{
						Debug.Log ("Multiple Login triggered");
						DataManager.Instance.OnMultipleLoginFound ();
					}
					else
					{
						StartCoroutine ("CheckForMultipleLogin");
					}
				}
				else
				{
					StartCoroutine ("CheckForMultipleLogin");
				}
			}, error =>
			{
				
			});
		}
		
		// Get Avtaar Url And Coins data for opponent
		public void GetAvtarUrlAndCoinsOfPlayer(string playfabID, Action<bool, string, int> action)
		{
			if(!IsPlayfabLoggedIn())
			{
				action.Invoke (false, null, 0);
				return;
			}

			PlayFabServerAPI.GetPlayerCombinedInfo (new PlayFab.ServerModels.GetPlayerCombinedInfoRequest() { 
					PlayFabId = playfabID, 
					InfoRequestParameters = new PlayFab.ServerModels.GetPlayerCombinedInfoRequestParams () { 
						GetUserVirtualCurrency = true ,GetPlayerProfile = true, 
						ProfileConstraints = new PlayFab.ServerModels.PlayerProfileViewConstraints () 
						{ ShowAvatarUrl = true } 
					} 
				}, 
				(result) =>
				{
					string avtarUrl = string.Empty;
					int coins = 0;
					if(!string.IsNullOrEmpty(result.InfoResultPayload.PlayerProfile.AvatarUrl))
					{
						avtarUrl = result.InfoResultPayload.PlayerProfile.AvatarUrl;
					}

					if (result.InfoResultPayload.UserVirtualCurrency.ContainsKey ("KC")) {
						coins = result.InfoResultPayload.UserVirtualCurrency ["KC"];
					}
					action.Invoke (true, avtarUrl, coins);
				}, 
				(error) =>
				{
					action.Invoke(false, null, 0);
				});
		}

		
		// Update Internal Data
		public void RemoveAndUpdateCarDataInUserInternalData(Dictionary<string, string> dataDictionary, Action<bool, Dictionary<string, string>> action)
		{
			if(!IsPlayfabLoggedIn()) return;
			
			Dictionary<string, string> subList = new Dictionary<string, string>();
			foreach (var entry in dataDictionary)
			{
				subList[entry.Key] = entry.Value;
				if(subList.Count >= totalKeyCountCanUpdate)
				{
					RemoveAndUpdateCarDataInUserInternalDataInternal(new Dictionary<string, string>(subList), action);
					subList.Clear();
				}
			}
			
			if(subList.Count > 0)
			{
				RemoveAndUpdateCarDataInUserInternalDataInternal(new Dictionary<string, string>(subList), action);
			}
		}
		
		/// <summary>
		/// Sends one batch to the logged-in player's internal data. The callback receives that same
		/// batch on both success and error.
		/// </summary>
		public void RemoveAndUpdateCarDataInUserInternalDataInternal(Dictionary<string, string> dataDictionary, Action<bool, Dictionary<string, string>> action)
		{
			if(!IsPlayfabLoggedIn()) {
				action.Invoke(false, new Dictionary<string, string>());
				return;
			}
			
			UpdateUserInternalDataRequest req = new UpdateUserInternalDataRequest()
			{
				PlayFabId = PlayfabID,
				Data = dataDictionary,
			};
			
			PlayFabServerAPI.UpdateUserInternalData(req,
				(result) => {
					Debug.Log ("UpdateUserData Data Susccess : ");
					action.Invoke (true, dataDictionary);
				},
				(error) => {
					Debug.LogError ("UpdateUserData Data Error : " + error.ErrorMessage);
					action.Invoke (false, dataDictionary);
				});
		}
		
		// Remove Data from User Internal Data
		public void RemoveCarDataInUserInternalData(List<string> keysToRemove, Action<bool, List<string>> action)
		{
			if(!IsPlayfabLoggedIn()) return;

			var subKeys = new List<string>();
			foreach (var entry in keysToRemove)
			{
				subKeys.Add(entry);
				if (subKeys.Count >= totalKeyCountCanUpdate)
				{
					RemoveCarDataInUserInternalDataInternal (new List<string> (subKeys), action);
					subKeys.Clear ();
				}
			}
			
			if(subKeys.Count > 0)
			{
				RemoveCarDataInUserInternalDataInternal(new List<string>(subKeys), action);
			}
		}
		
		// Remove Data from User Internal Data
		public void RemoveCarDataInUserInternalDataInternal(List<string> keysToRemove, Action<bool, List<string>> action)
		{
			if(!IsPlayfabLoggedIn()) {
				action.Invoke(false, new List<string>());
				return;
			}
			
			UpdateUserInternalDataRequest req = new UpdateUserInternalDataRequest()
			{
				PlayFabId = PlayfabID,
				Data = new Dictionary<string, string>(),
				KeysToRemove = keysToRemove,
			};
			
			PlayFabServerAPI.UpdateUserInternalData(req,
				(result) => {
					Debug.Log ("UpdateUserData Data Susccess : ");
					action.Invoke (true, keysToRemove);
				},
				(error) => {
					Debug.LogError ("UpdateUserData Data Error : " + error.ErrorMessage);
					action.Invoke (false, keysToRemove);
				});
		}
		
		// Update Data to User Internal Data
		public void UpdateCarDataInUserData(Dictionary<string, string> dataDictionary, Action<bool, Dictionary<string, string>> action)
		{
			if(!IsPlayfabLoggedIn()) return;

			var subList = new Dictionary<string, string>();
			foreach (var entry in dataDictionary)
			{
				subList[entry.Key] = entry.Value;
				if (subList.Count >= totalKeyCountCanUpdate)
				{
					UpdateCarDataInUserInternalData (new Dictionary<string, string> (subList), action);
					subList.Clear ();
				}
			}
			
			if(subList.Count > 0)
			{
				UpdateCarDataInUserInternalData(new Dictionary<string, string>(subList), action);
			}
		}
		
		public void UpdateCarDataInUserInternalData(Dictionary<string, string> dataDictionary, Action<bool, Dictionary<string, string>> action)
		{
			if(!IsPlayfabLoggedIn()) {
				action.Invoke(false, new Dictionary<string, string>());
				return;
			}
			
			UpdateUserInternalDataRequest req = new UpdateUserInternalDataRequest()
			{
				PlayFabId = PlayfabID,
				Data = dataDictionary,
			};
			
			PlayFabServerAPI.UpdateUserInternalData(req,
				(result) => {
					Debug.Log ("UpdateUserData Data Susccess");
					action.Invoke (true, dataDictionary);
				},
				(error) => {
					Debug.LogError ("UpdateUserData Data Error : " + error.ErrorMessage);
					// On error the callback gets an empty dictionary rather than the batch.
					action.Invoke (false, new Dictionary<string, string>());
				});
		}
		
		// Get Car Data from User Internal Data
		public void GetCarDataFromUserInternalData(List<string> carNameList, Action<bool, Dictionary<string, string>> action)
		{
			if(!IsPlayfabLoggedIn()) {
				action.Invoke(false, new Dictionary<string, string>());
				return;
			}
			PlayFabServerAPI.GetUserInternalData(new PlayFab.ServerModels.GetUserDataRequest() { PlayFabId = PlayfabID, Keys = carNameList},  
				(result) => {
					Debug.Log("GetCarDataFromUserData Result : " + result.Data.Count);
					
					if (result.Data.Count == 0)
					{
						Debug.LogError("data nathi car no uper : ");
					}
					
					Dictionary<string, string> userData = new Dictionary<string, string> ();
					foreach (var entry in result.Data)
					{
						userData [entry.Key] = entry.Value.Value;
					}
					
					action.Invoke(true, userData);
				},
				(error) => {
					Debug.LogError("GetCarDataFromUserData Error : " + error.ErrorMessage);
					action.Invoke (false, new Dictionary<string, string>());
				});
		}
		
		// Send account link request
		public void SendAccountLinkRequestToUser(string playfabId, bool isGameCenterAccount, Action<bool, string> action)
		{
			if (!IsPlayfabLoggedIn())
			{
				action.Invoke (false, "ACCOUNT REQUEST SENT FAILED");
				return;
			}
			AccountLinkStruct request = new AccountLinkStruct
			{
				playerID = ProfileManager.Instance.currentProfile.profileID,
				playerName = ProfileManager.Instance.currentProfile.profileName,
				isGameCenterAccount = isGameCenterAccount
			};

			Dictionary<string, string> data = new Dictionary<string, string>();
			data["AccountLinkRequest"] = JsonConvert.SerializeObject(request);
			
			UpdateUserData(playfabId, data, new List<string>(), (isSuccess, errorMessage) =>
			{
				if (isSuccess)
				{
					Debug.LogError ("Account Link Request Sent Successfully");
					action.Invoke (true, "ACCOUNT LINK REQUEST SENT SUCCESSFULLY");
				}
				else
				{
					Debug.LogError ("Account Request sent failed : " + errorMessage);
					action.Invoke (false, "ACCOUNT REQUEST SENT FAILED : " + errorMessage);
				}
			});
		}
		
		// Link Account
		public void LinkAccount(Action<bool, string, string> action)
		{
			if (!IsPlayfabLoggedIn())
			{
				action.Invoke (false, string.Empty, "ACCOUNT LINKING ERROR");
				return;
			}

			AccountLinkStruct accountInfo = JsonConvert.DeserializeObject<AccountLinkStruct>(userDataRecords["AccountLinkRequest"].Value);
			// Only Game Center requests are linked, with ForceLink set. Any other request is
			// reported as a failure with a message.
			if (accountInfo.isGameCenterAccount)
			{

				PlayFabClientAPI.LinkGameCenterAccount (new LinkGameCenterAccountRequest () { ForceLink = true, GameCenterId = accountInfo.playerID }, 
					(result) => {
						Debug.Log ("Game center Account Linked Successfully");
						action.Invoke (true, accountInfo.playerName, "GAME CENTER ACCOUNT LINKED SUCCESSFULLY");
					}, 
					(error) => {
						Debug.LogError ("Game center Account Linking Error" + error.ErrorMessage);
						action.Invoke (false, string.Empty, "GAME CENTER ACCOUNT LINKING ERROR" + error.ErrorMessage);
					});
			}
			else
			{
				action.Invoke (false, string.Empty, "YOU CURRENTLY LINKED WITH GOOGLE ACCOUNT. YOU CAN NOT LINK OTHER");
			}
		}
		
		
		// Link current device with the current login playfab id
		public void LinkGuestUserAccountToGameCenter(string gamecenterId, Action<bool, string> action)
		{
			if (!IsPlayfabLoggedIn())
			{
				action.Invoke (false, "GAME CENTER ACCOUNT LINKING ERROR");
				return;
			}
			PlayFabClientAPI.LinkGameCenterAccount (new LinkGameCenterAccountRequest () { ForceLink = true, GameCenterId = gamecenterId }, 
				(result) => {
					Debug.Log ("Game center Account Linked Successfully");
					action.Invoke (true, "GAME CENTER ACCOUNT LINKED SUCCESSFULLY");
				}, 
				(error) => {
					Debug.LogError ("Game center Account Linking Error" + error.ErrorMessage);
					action.Invoke (false, "GAME CENTER ACCOUNT LINKING ERROR" + error.ErrorMessage);
				});
		}
		
		// Link current device with the current login playfab id
		public void LinkGuestUserAccountToGameService(string playerId, Action<bool, string> action)
		{
			if (!IsPlayfabLoggedIn())
			{
				action.Invoke (false, "GOOGLE ACCOUNT LINKING ERROR");
				return;
			}
			PlayFabClientAPI.LinkCustomID (new LinkCustomIDRequest () { ForceLink = true, CustomId = playerId },
				(result) => {
					Debug.Log ("Google Account Linked Successfully");
					action.Invoke (true, "GOOGLE ACCOUNT LINKED SUCCESSFULLY");
				}, 
				(error) => {
					Debug.LogError ("Google Account Linking Error : " + error.ErrorMessage);
					action.Invoke (false, "GOOGLE ACCOUNT LINKING ERROR" + error.ErrorMessage);
				});
		}
		
		// Link current device with the current login playfab id
		public void LinkGuestUserAccountToEditor(string playerId, Action<bool, string> action)
		{
			PlayFabClientAPI.LinkAndroidDeviceID (new LinkAndroidDeviceIDRequest () { ForceLink = true, AndroidDeviceId = playerId, OS = "Android" }, 
				(result) => {
					Debug.Log ("GOOGLE ACCOUNT LINKED SUCCESSFULLY");
					action.Invoke (true, "GOOGLE ACCOUNT LINKED SUCCESSFULLY");
				}, 
				(error) => {
					Debug.LogError ("GOOGLE ACCOUNT LINKING ERROR : " + error.ErrorMessage);
					action.Invoke (false, "GOOGLE ACCOUNT LINKING ERROR" + error.ErrorMessage);
				});
		}
		
		// Add User Virtual Currency
		public void AddUserVirtualCurrency(CurrencyType currencyType, int amount, System.Action<bool, int, int> updateAction)
		{
			if (!IsPlayfabLoggedIn())
			{
				updateAction.Invoke(false, 0, 0);
				return;
			}

			string currency = currencyType == CurrencyType.Coin ? "KC" : "KK";
			PlayFabServerAPI.AddUserVirtualCurrency(new PlayFab.ServerModels.AddUserVirtualCurrencyRequest{PlayFabId =  PlayfabID, Amount = amount, VirtualCurrency = currency}, result =>
			{
				Debug.Log("AddUserVirtualCurrency Success : Added : " + result.BalanceChange + " Balance : " + result.Balance);
				updateAction.Invoke(true, result.BalanceChange, result.Balance);
			}, error =>
			{
				Debug.Log("AddUserVirtualCurrency failed");
				updateAction.Invoke(false, 0, 0);
			});
		}
		
		// Subtract User Virtual Currency
		public void SubtractUserVirtualCurrency(CurrencyType currencyType, int amount, System.Action<bool, int, int> updateAction)
		{
			if (!IsPlayfabLoggedIn())
			{
				updateAction.Invoke(false, 0, 0);
				return;
			}
			string currency = currencyType == CurrencyType.Coin ? "KC" : "KK";
			PlayFabServerAPI.SubtractUserVirtualCurrency(new PlayFab.ServerModels.SubtractUserVirtualCurrencyRequest{PlayFabId =  PlayfabID, Amount = amount, VirtualCurrency = currency}, result =>
			{
				Debug.Log("SubtractUserVirtualCurrency Success : Subtracted : " + result.BalanceChange + " Balance : " + result.Balance);
				updateAction.Invoke(true, result.BalanceChange, result.Balance);
			}, error =>
			{
				Debug.Log("SubtractUserVirtualCurrency failed");
				updateAction.Invoke(false, 0, 0);
			});
		}
		
		// Refresh title data
		public void UpdateGameTitleDataFromPlayfabInBetweenGame(System.Action<bool> action)
		{
			PlayFabServerAPI.GetTitleData(new PlayFab.ServerModels.GetTitleDataRequest(),
				result =>
				{
					Debug.Log ("Get Title Data Success : " + result.Data.Count);
					ContentManager.Instance.ProcessTitleData (result.Data);
					action.Invoke (true);
				},
				error =>
				{
					Debug.LogError ("Get Title Data Error : " + error.ErrorMessage);
					action.Invoke (false);
				});
		}
		
		// Refresh user data
		public void RefreshUserData(Action<bool> onDataRetrived = null)
		{
			if(IsPlayfabLoggedIn())
			{
				PlayFabClientAPI.GetUserData(new PlayFab.ClientModels.GetUserDataRequest (), (result) =>
				{
					ProcessUserData (result.Data); 
					if(null != onDataRetrived) onDataRetrived.Invoke(true);
				}, (error) =>
				{
					Debug.LogError ("Error RefreshUserData : " + error.GenerateErrorReport ());
					if(null != onDataRetrived) onDataRetrived.Invoke(false);
				});
			}
			else
			{
				if(null != onDataRetrived) onDataRetrived.Invoke(false);
			}
		}
		
		/// <summary>
		/// Replaces the cache, recomputes remove-ads state, raises onUserDataUpdated, and then
		/// applies the profile-image flag. Handlers of the event therefore still see the old flag
		/// value. Exceptions are logged, not rethrown.
		/// </summary>
		private void ProcessUserData(Dictionary<string, PlayFab.ClientModels.UserDataRecord> userData)
		{
			try
			{
				userDataRecords = userData;

				VerifyAndUpdateRemoveAdDays ();
                RaiseOnUserDataUpdated();

                if (userData.ContainsKey("IsProfileImageBlocked"))
                 {
	                 IsProfileImageBlocked = JsonConvert.DeserializeObject<bool>(userData["IsProfileImageBlocked"].Value);	
                 }
			}
			catch (Exception e)
			{
				Debug.LogError("Error ProcessUserData " + e.StackTrace);
			}
		}
			
		// Remove data from user data
        public void RemoveDataFromUserData(string playfabId, List<string> keysToRemove)
        {
	        UpdateUserData(playfabId, new Dictionary<string, string>(), keysToRemove, (isSuccess, errorMessage) =>
	        {
		        if (isSuccess)
		        {
			        Debug.LogError ("Data removed from user data Successfully");
		        }
		        else
		        {
			        Debug.LogError ("Data removed from user data failed : " + errorMessage);
		        }
	        });
        }

		// Update User Data
		public void UpdateUserData(string playfabId, Dictionary<string, string> data, List<string> keysToRemove, Action<bool, string> onUpdateAction)
		{
			if (playfabId.Equals (PlayfabID))
			{
				foreach (var key in keysToRemove)
				{
					if(userDataRecords.ContainsKey(key))
					{
						userDataRecords.Remove(key);
					}
				}
				
				foreach (var kvp in data)
				{
					if (userDataRecords.ContainsKey(kvp.Key))
					{
						userDataRecords[kvp.Key].Value = kvp.Value;
					}
					else
					{
						userDataRecords.Add(kvp.Key, new PlayFab.ClientModels.UserDataRecord(){Value = kvp.Value});
					}
				}
			}

			PlayFabServerAPI.UpdateUserData(new PlayFab.ServerModels.UpdateUserDataRequest {
					PlayFabId = playfabId,
					Data = data, 
					KeysToRemove = keysToRemove
				}, 
				(result) => {
					Debug.Log ("UpdatePlayerData S : = " + JsonConvert.SerializeObject(result));
					onUpdateAction.Invoke (true, string.Empty);
				}, (error) => {
					Debug.LogError ("UpdatePlayerData E : " + error.GenerateErrorReport ());
					onUpdateAction.Invoke (false, error.ErrorMessage);
				});
		}
		
		void Test()
		{
			Debug.LogError ("SetPlayerSecret");
			PlayFab.ServerModels.SetPlayerSecretRequest req = new PlayFab.ServerModels.SetPlayerSecretRequest
			{
				PlayFabId = PlayfabID,
				PlayerSecret = "Secret"
			};
			PlayFabServerAPI.SetPlayerSecret(req, result =>
			{
				Debug.LogError ("SetPlayerSecret Result : ");
			}, error =>
			{
				Debug.LogError ("SetPlayerSecret Error : " + error.ErrorMessage); 
			});
		}

		//Add Remove Ads days to user data
		public void AddRemoveAdsDays(long days, System.Action<bool> onRemoveAdUpdateAction)
		{
			GetCurrentTimeFromPlayfab ((success, date) =>
			{
				if (success)
				{
					AdManager.Instance.isRemoveAdActive = true;
					var state = RemoveAdState;
					if (state.removeAdDays > 0)
					{
						var timeDiff = date - state.lastUpdatedDate;
						// Days counts whole days only, so under 24 hours nothing is deducted and
						// lastUpdatedDate stays put. Example: 5 days stored three days ago, plus
						// 7, gives 5 - 3 + 7 = 9, dated now.
						if (timeDiff.Days > 0)
						{
							Debug.LogError ("timeDiff.Days > 0");
							if (state.removeAdDays >= timeDiff.Days)
							{
								state.removeAdDays -= (long)timeDiff.Days;
							}
							else
							{
								state.removeAdDays = 0;
							}
							state.lastUpdatedDate = date;
						}
						state.removeAdDays += days;
					}
					else
					{
						state.removeAdDays = days;
						state.lastUpdatedDate = date;	
					}
					
					// Store it in Player's user data
					Dictionary<string, string> dataDictionary = new Dictionary<string, string> ();
					if (state != null)
					{
						dataDictionary.Add ("RemoveAdDays", JsonConvert.SerializeObject (state));
					}
					UpdateUserData (PlayfabID, dataDictionary, new List<string>(), (isSuccess, errorMessage) =>
					{
						onRemoveAdUpdateAction.Invoke (isSuccess);
					});
					
					// Assign it Locally
					RemoveAdState = state;
				}
				else
				{
					Debug.LogError ("RetriveTimeFromPlayfab : false");
					onRemoveAdUpdateAction.Invoke (false);
				}
			});
		}

		//Verify and Update Remove ad days
		private void VerifyAndUpdateRemoveAdDays()
		{
			if (userDataRecords.ContainsKey ("RemoveAdDays"))
			{
				try
				{
					RemoveAdState state = JsonConvert.DeserializeObject<RemoveAdState>(userDataRecords["RemoveAdDays"].Value);
					GetCurrentTimeFromPlayfab ((sucess, date) =>
					{
						if (sucess && state.removeAdDays > 0)
						{
							var timeDiff = date - state.lastUpdatedDate;
							if (timeDiff.Days > 0)
							{
								if (state.removeAdDays >= timeDiff.Days)
								{
									state.removeAdDays -= (long)timeDiff.Days;
								}
								else
								{
									state.removeAdDays = 0;
								}
								state.lastUpdatedDate = date;

								// Store it in Player's user data
								UpdateUserData(PlayfabID, new Dictionary<string, string>(){{"RemoveAdDays", JsonConvert.SerializeObject (state)}}, 
									new List<string>(), (isSuccess, errorMessage) =>
									{
										
									});
							}
						}
						RemoveAdState = state;
						AdManager.Instance.isRemoveAdActive = (state.removeAdDays > 0);
					});
				}
				catch (Exception e)
				{
					Debug.LogError("VerifyAndUpdateRemoveAdDays E : " + e.StackTrace);
					RemoveAdState = new RemoveAdState();
				}
			}
			else
			{
				// No record means no remove-ads days, so local state resets to a fresh
				// RemoveAdState.
				RemoveAdState = new RemoveAdState();
			}
		}

		// Get Current time from playfab
		public void GetCurrentTimeFromPlayfab(Action<bool, DateTime> onRetrivedAction)
		{
			if (IsPlayfabLoggedIn())
			{
				PlayFabClientAPI.GetTime(new PlayFab.ClientModels.GetTimeRequest(), (result) =>
				{
					Now = result.Time;
					onRetrivedAction.Invoke(true, result.Time);
				}, (error) =>
				{
					onRetrivedAction.Invoke(false, DateTime.Now);
				});
			}
			else
			{
				onRetrivedAction.Invoke(false, DateTime.Now);
			}
		}

		//Add Additional receipt in User Data
		public void AddNewIAPReceiptInReadOnlyData(string receipt)
		{
			// The key is Receipt_ plus Now in sortable yyyy-MM-ddTHH:mm:ss form.
			// UpdateIAPReceiptData parses the part after the underscore back into a date.
			string receiptID = "Receipt_" + Now.ToString("s");
			var Data = new Dictionary<string, string>();
			Data[receiptID] = receipt;
			PlayFab.ServerModels.UpdateUserDataRequest req = new PlayFab.ServerModels.UpdateUserDataRequest()
			{
				PlayFabId = PlayfabID,
				Data = Data,
			};
			
			PlayFabServerAPI.UpdateUserReadOnlyData(req, (result) =>
				{
					Debug.Log("IAP Receipt Added successfully");
					UpdateIAPReceiptData();
				},
				(error) =>
				{
					Debug.Log("Failed to add IAP Receipt");
				});
		}

		/// <summary>
		/// When there are more than 10 read-only entries, it removes the one with the earliest date
		/// before Now. It removes one per call, so 12 entries drop to 11.
		/// </summary>
		public void UpdateIAPReceiptData()
		{
			PlayFab.ServerModels.GetUserDataRequest getReq = new PlayFab.ServerModels.GetUserDataRequest();
			getReq.PlayFabId = PlayfabID;
			PlayFabServerAPI.GetUserReadOnlyData(getReq, (result) =>
			{
				Debug.Log("Get IAP Data Result Count : " + result.Data.Count);
				if (result.Data.Count > 10)
				{
					string key = string.Empty;
					DateTime initialDate = Now;
					foreach(var entry in result.Data)
					{
						string dataKey = entry.Key;
						// Keys without an underscore are skipped. Every key that has one must
						// carry a parseable date after the first underscore, or DateTime.Parse
						// throws inside this callback.
						string[] data = dataKey.Split(new char[] { '_' });
						if (data.Length >= 2)
						{
							var date = DateTime.Parse(data[1]);
							if (date < initialDate)
							{
								initialDate = date;
								key = entry.Key;
							}
						}
					}

					if (!string.IsNullOrEmpty(key))
					{
						PlayFab.ServerModels.UpdateUserDataRequest req = new PlayFab.ServerModels.UpdateUserDataRequest()
						{
							PlayFabId = PlayfabID,
							Data = new Dictionary<string, string>(),
							KeysToRemove = new List<string>() { key }
						};

						PlayFabServerAPI.UpdateUserReadOnlyData(req,
							(result1) =>
							{
								Debug.Log("IAP Old Receipt Removed successfully");
							},
							(error) =>
							{
								Debug.Log("Failed to Remove Old IAP Receipt");
							});
					}
				}
			}, (error) =>
			{
				
			});
		}

		/// <summary>
		/// On success it syncs Now, notifies subscribers, and restarts the ticking clock. On
		/// failure it notifies and retries after five seconds, repeating until a fetch succeeds.
		/// </summary>
		private void OnCurrentPlayfabTimeReceived(bool isSuccess, DateTime currentTime)
		{
			if (isSuccess)
			{
				Now = currentTime;
				RaiseOnPlayfabTimeReceived(true);
				// Stopping first keeps a second ticker from running, which would advance Now two
				// seconds per second. Both calls use the string name, which Unity needs to stop a
				// coroutine started by name.
				StopCoroutine("UpdateTime");
				StartCoroutine("UpdateTime");
			}
			else
			{
				RaiseOnPlayfabTimeReceived(false);
				StartCoroutine(RetryCurrentPlayfabTime());
			}
		}

		// A failed time request is sent again after a pause, not at once.
		private IEnumerator RetryCurrentPlayfabTime()
		{
			// Real-time wait, so it is unaffected by Time.timeScale.
			yield return new WaitForSecondsRealtime(5f);
			GetCurrentTimeFromPlayfab(OnCurrentPlayfabTimeReceived);
		}

		/// <summary>
		/// Started by name from OnLoginSuccess and GetAccountInfo. It uses a scaled wait, so the
		/// ten-second delay stretches, or halts, when timeScale drops.
		/// </summary>
		private IEnumerator CheckForMultipleLogin()
		{
			yield return new WaitForSeconds(10);
			GetAccountInfo();
		}

		/// <summary>
		/// Advances Now by one second per real-time wait between server syncs. Each wait lasts at
		/// least a second, so Now can fall slightly behind server time until the next sync.
		/// </summary>
		private IEnumerator UpdateTime()
		{
			while (true)
			{
				yield return new WaitForSecondsRealtime(1f);
				Now = Now.AddSeconds(1);
			}
		}
	}
}
