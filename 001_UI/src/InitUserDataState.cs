/*
 * Runs the loading step that logs the player in to the game server and turns the server's reply
 * into client state. Prepare calls Login, which builds the "call init" request from account,
 * device and channel data and queues it in the inherited batch. Login also starts loading basic
 * bundles and starts a coroutine that preloads city prefabs and dialogs, and Prepare subscribes
 * UpdateEventHandler to the Oscillator update event. When the batch completes, OnAllFileFinish
 * decodes the reply and copies payload flags into many managers; if every required part is
 * present, it sets server time, token and player data and then starts a LocalizationSynchro.
 * UpdateEventHandler calls Finish once that synchro reports Finished, and Finish either opens a
 * policies popup or hands control to Preloader. A rejected reply shows a restart dialog or a retry
 * dialog, and Retry resets the batch and runs Login again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using Ixnelix;
using Gaia;
using UnityEngine;

/// <summary>
/// Loading state for the LoadUserData splash phase; it ends only through the LocalizationSynchro
/// check in UpdateEventHandler.
/// </summary>
public class InitUserDataState : LoadBaseState
{

    /// <summary>
    /// Stays null until an init reply is accepted. Once it is set, RefreshProgress shows the
    /// localization-update text instead of the base progress, and its Finished flag is the only
    /// thing that lets UpdateEventHandler call Finish.
    /// </summary>
    private QuadaNo.LocalizationSynchro _localizationSynchro;
    /// <summary>
    /// Holds the "payload" table of the last init reply. It is a field because Finish reads its
    /// "policies" entry later, after the localization sync has finished, and because initAccepted
    /// requires it to be non-null.
    /// </summary>
    private Hashtable preload;
    public InitUserDataState(int step)
        : base(step)
    {
    }

    public override string Key
    {
        get
        {
            return "InitUserDataState";
        }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.LoadUserData;
        }
    }
    /// <summary>
    /// Static, so it is shared by every instance. Login sets it to true and nothing in this class
    /// sets it back to false.
    /// </summary>
    public static bool Visited = false;
    /// <summary>
    /// The loading-state label is set before base.Prepare runs. Login then queues the request, and
    /// only after that is the per-tick handler subscribed.
    /// </summary>
    protected override void Prepare()
    {
        HockeyAppCustomLogHeader.LoadingState = "InitUserDataState";
        base.Prepare();
        Login();
        Oscillator.Instance.updateEvent += UpdateEventHandler;
    }

    /// <summary>
    /// Called on each Oscillator tick. It moves the shared GameEngine.iTweenValue 2% of the way
    /// toward the phase's target value; for example, at 0.5 with a target of 0.7 it becomes 0.504.
    /// It redraws the progress and ends the state when the localization sync is done. Because
    /// Finish unsubscribes this handler, the Finish call happens once in normal flow.
    /// </summary>
    private void UpdateEventHandler(double t)
    {
        float toValue = SplashDataConfig.GetValue(CurrentPhase);
        GameEngine.Instance.iTweenValue = Mathf.Lerp(GameEngine.Instance.iTweenValue, toValue, 0.02f);
        RefreshProgress(GameEngine.Instance.iTweenValue);
        if (_localizationSynchro!=null && _localizationSynchro.Finished)
        {
            Finish();
        }
    }

    /// <summary>
    /// While a localization sync exists, this ignores the passed value. It pins iTweenValue to the
    /// phase target and shows the localized "load_localiztaion_update" text at that target. Before
    /// that, the base class draws the eased value.
    /// </summary>
    protected override void RefreshProgress(float value)
    {
        if (_localizationSynchro != null)
        {
            GameEngine.Instance.iTweenValue = SplashDataConfig.GetValue(CurrentPhase);
            Preloader.SplashScreen(I2.Loc.ScriptLocalization.Get("load_localiztaion_update", true), SplashDataConfig.GetValue(CurrentPhase));
        }
        else
        {
            base.RefreshProgress(value);
        }
    }

    /// <summary>
    /// Unsubscribes only when the Oscillator is available, so disposal does not reach an
    /// unavailable Oscillator instance.
    /// </summary>
    protected override void OnDispose()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }
    }
    /// <summary>
    /// Builds the init parameters and queues one request. Keys added with Hashtable.Add must not
    /// already exist, or Add throws. Keys that are set later through the indexer, such as fpid, os
    /// and gaid, overwrite any earlier value. The fpid value is resolved in three steps: the
    /// account id first, then "0" for the hero channel, then IxnelixID when one exists.
    /// </summary>
    void Login()
    {
        Visited = true;
        //Load Config Settings
        PerformanceConfiguration.Instance.Initialize();
        // Request parameters sent as "params" inside the call/init envelope built further down.
        Hashtable cinit = new Hashtable();
        cinit.Add("app_version", AppSetting.AppVersion);
        cinit.Add("fpid", AccountManager.Instance.AccountId);
        cinit.Add("push_service", ThirdPartyPushManager.Instance.GetPushService());
        cinit.Add("lang", Language.Instance.GetLocalizationLanguage());
        // Only one channel branch runs. The U8 branch adds u8_uid only when user data exists. The
        // hero branch runs only when its user info is valid.
        if (CustomDefine.IsU8Define())
        {
            if (U8Warpper.Instance.UserData != null)
            {
                cinit.Add("u8_uid", U8Warpper.Instance.UserData.userID);
            }
        }
        else if (CustomDefine.IsHeroDefine() && HeroWrapper.Instance.IsUserInfoValid)
        {
            cinit.Add("hero_uid", HeroWrapper.Instance.UserInfo.heroUserId);
            cinit.Add("hero_token", HeroWrapper.Instance.UserInfo.token);
            cinit.Add("sub_channel", HeroWrapper.Instance.GetChannelId().ToString());
            // For this channel, fpid is forced to "0". It is still overwritten below if a
            // IxnelixID exists.
            cinit["fpid"] = "0"; // clear fpid in hero game, because starling not ready yet.
        }
        cinit.Add("client_version", NativeManager.inst.AppMajorVersion);
        cinit.Add("kingdom_id", AccountManager.Instance.KingdomID);
        cinit.Add("cv", NetApi.inst.ConfigFilesVersion);
        // os and os_version are written through the indexer, so they replace rather than add.
        cinit["os"] = NativeManager.inst.GetOS(); //"iOS" Or "Android"
        cinit["os_version"] = IxnelixSdkUtils.Instance.GetOsVersion();
        // adjust_tracker is left out entirely when empty, rather than sent as an empty string.
        if (!string.IsNullOrEmpty(NetApi.inst.AdjustTracker))
        {
            cinit.Add("adjust_tracker", NetApi.inst.AdjustTracker);
        }
        //不同渠道传不同channel
        var server_channel = CustomDefine.GetSeverChannel();
        // The channel key is sent only when the build defines a non-empty server channel.
        if (!string.IsNullOrEmpty(server_channel))
        {
            cinit.Add("channel", server_channel);
        }
        string imei = string.Empty;
        // The IMEI is sent only on Android, with ReYun enabled, and only when the SDK returns a
        // non-empty value.
        if (CustomDefine.IsReYunEnable() && Application.platform == RuntimePlatform.Android)
        {
            imei = Ixnelix.IxnelixSdkUtils.Instance.GetAndroidIMEI();
            if (!string.IsNullOrEmpty(imei))
            {
                cinit.Add("imei", imei);
            }
        }

        string systemLang = NativeManager.inst.SysLanguage;
        // Falls back to "en_US" when the native system language is null or empty.
        cinit.Add("sys_lang", string.IsNullOrEmpty(systemLang) ? "en_US" : systemLang);

        // A logged-in IxnelixID takes priority over the account id and over the "0" set for the
        // hero channel, and it brings its session key with it.
        if (!string.IsNullOrEmpty(AccountManager.Instance.IxnelixID))
        {
            cinit["fpid"] = AccountManager.Instance.IxnelixID;
            cinit.Add("session_key", AccountManager.Instance.SessionKey);
        }
        
        // social_id is always sent, as an empty string.
        cinit["social_id"] = string.Empty;

        // On iOS only, IDFA and IDFV are each added when non-empty. The idfa variable is reused
        // for the IDFV value.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string idfa = IxnelixSdkUtils.Instance.GetIDFA();
            if (!string.IsNullOrEmpty(idfa))
            {
                cinit["idfa"] = idfa;
            }
            idfa = IxnelixSdkUtils.Instance.GetIDFV();
            if (!string.IsNullOrEmpty(idfa))
            {
                cinit["idfv"] = idfa;
            }
        }
        // Currency code, time zone and device language are sent on every platform, without checks.
        cinit["currency_code"] = PaymentManager.Instance.GetCurrencyCode();
        cinit["time_zone"] = IxnelixSdkUtils.Instance.GetCurrentTimeZone();
        cinit["device_lang"] = IxnelixSdkUtils.Instance.GetLanguage();

        if (Application.platform == RuntimePlatform.Android)
        {
            string androidID = IxnelixSdkUtils.Instance.GetAndroidID();
            if (!string.IsNullOrEmpty(androidID))
            {
                cinit["android_id"] = androidID;
            }
        }

        // gaid is always present. It stays empty unless the platform is Android and the account
        // holds a non-empty Gaid.
        cinit["gaid"] = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            string gaid = AccountManager.Instance.Gaid;
            if (!string.IsNullOrEmpty(gaid))
            {
                cinit["gaid"] = gaid;
            }
        }
        
        // Envelope sent to the API: class "call", method "init", with cinit as params.
        Hashtable ht = new Hashtable();
        ht["class"] = "call";
        ht["method"] = "init";
        ht["params"] = cinit;
        // The loader name "call init" must match the name OnAllFileFinish passes to GetResultInfo,
        // or the reply is not found. The request is posted to the base API URL with encryption
        // forced.
        LoaderInfo loader = GetLoaderInfo("call init", NetApi.inst.BuildApiUrl(string.Empty));
        loader.PostData = ht;
        loader.ForceEncrypt = true;
        batch.Add(loader);

        // Submits the batch. Completion comes back through OnAllFileFinish.
        LoaderManager.inst.Add(batch, false);

        // These bundle loads start alongside the init request and do not wait for its reply.
        BundleManager.Instance.LoadBasicBundle("static+basic_common");
        BundleManager.Instance.LoadBasicBundle("static+basic_gui2");
        BundleManager.Instance.LoadBasicBundle("static+scene_ui");
        BundleManager.Instance.LoadBasicBundle("static+common_mat");
        BundleManager.Instance.LoadBasicBundle("static+citybase");
        BundleManager.Instance.LoadBasicBundle("static+citybuildings");
        BundleManager.Instance.LoadBasicBundle("static+walls");
        //load city bg  
        
        CitadelSystem.inst.StartCoroutine(InitBigPrefab());
        
        
    }

    /// <summary>
    /// Runs as a coroutine on CitadelSystem. It spreads the preload work across frames with 0.01 s
    /// waits between groups. Each LoadAsync only starts a load, so its callback may run after the
    /// coroutine has moved on. The city background and the city map are created only while the
    /// matching CitadelSystem field is still null.
    /// </summary>
    public IEnumerator InitBigPrefab()
    {
        if (null == CitadelSystem.inst.citybggo)
        {
            AssetManager.Instance.LoadAsync("Prefab/City/CityBG", (bg, isSucess) =>
            {
                if (isSucess)
                {
                    // The background is instantiated at the origin with unit scale and kept
                    // inactive. The city camera is turned on, and the source asset is unloaded
                    // once the copy exists.
                    CitadelSystem.inst.citybggo = UnityEngine.Object.Instantiate(bg) as GameObject;
                    CitadelSystem.inst.citybggo.transform.localPosition = Vector3.zero;
                    CitadelSystem.inst.citybggo.transform.localScale = Vector3.one;
                    CitadelSystem.inst.citybggo.SetActive(false);
                    UI.UIManager.inst.cityCamera.gameObject.SetActive(true);
                    AssetManager.Instance.UnLoadAsset("Prefab/City/CityBG");
                }
            });
        }

        yield return new WaitForSeconds(0.01f);
        if (null == CitadelSystem.inst.CMP)
        {
            AssetManager.Instance.LoadAsync("Prefab/City/CityMap", (obj, isSucess) =>
            {
                if (isSucess)
                {
                    // The map instance is looked up by its CityMapPrefabs component, renamed
                    // "CityMap" and kept inactive.
                    CitadelSystem.inst.CMP = ((GameObject) UnityEngine.Object.Instantiate(obj)).GetComponent<CityMapPrefabs>();
                    CitadelSystem.inst.CMP.name = "CityMap";
                    CitadelSystem.inst.CMP.gameObject.SetActive(false);
                    AssetManager.Instance.UnLoadAsset("Prefab/City/CityMap");
                }
            });
        }

        yield return new WaitForSeconds(0.01f);
        // These parade-ground callbacks discard their results; the calls only start the loads.
        AssetManager.Instance.LoadAsync("Prefab/ParadeGround/InfantryParadeGround", (obj, isSucess) => { });
        AssetManager.Instance.LoadAsync("Prefab/ParadeGround/Ranged", (obj, isSucess) => { });
        AssetManager.Instance.LoadAsync("Prefab/ParadeGround/Cavalry", (obj, isSucess) => { });
        AssetManager.Instance.LoadAsync("Prefab/ParadeGround/ArtyFar", (obj, isSucess) => { });
        yield return new WaitForSeconds(0.01f);
        // Dialog UIs are created one per step, with a short wait between each.
        UI.UIManager.inst._CreateDlgUIAsync("QuestDlg");
        yield return new WaitForSeconds(0.01f);
        UI.UIManager.inst._CreateDlgUIAsync("BuildingConstruction");
        yield return new WaitForSeconds(0.01f);
        UI.UIManager.inst._CreateDlgUIAsync("Construction/ConstructionSelectDlg");
        yield return new WaitForSeconds(0.01f);
        UI.UIManager.inst._CreateDlgUIAsync("Barracks/TrainTroopDlg");
        yield return new WaitForSeconds(0.01f);
        // The cloud screen is instantiated, its source asset is unloaded, and the copy is parented
        // to the 2D overlay camera at unit scale. It is kept inactive and registered as
        // UIManager.Cloud.
        AssetManager.Instance.LoadAsync("Prefab/UI/Common/CloudScreen", (obj, isSucess) =>
        {
            if (isSucess)
            {
                GameObject cloudscreen = UnityEngine.Object.Instantiate(obj) as GameObject;
                AssetManager.Instance.UnLoadAsset("Prefab/UI/Common/CloudScreen");
                cloudscreen.transform.parent = UI.UIManager.inst.ui2DOverlayCamera.transform;
                cloudscreen.transform.localScale = Vector3.one;
                cloudscreen.SetActive(false);
                UI.UIManager.inst.Cloud = cloudscreen.GetComponent<CloudScreen>();
            }
        }, typeof(GameObject));
        yield return new WaitForSeconds(0.01f);
        // The timer HUD is set up last, after every earlier load has been started.
        UI.UIManager.inst.InitTimerHud();

    }


    /// <summary>
    /// Builds a smaller init request that carries a numeric fpid, which IxnelixID replaces when
    /// set. Its request name appends the fpid, so an fpid of 42 gives "call init42", not the "call
    /// init" name that OnAllFileFinish looks up.
    /// </summary>
    void CallInit(int fpid)
    {
        //call init
        Hashtable cinit = new Hashtable();
        cinit.Add("app_version", AppSetting.AppVersion);
        cinit.Add("fpid", fpid);
        cinit.Add("lang", Language.Instance.GetLocalizationLanguage());
        cinit.Add("kingdom_id", AccountManager.Instance.KingdomID);
        string systemLang = IxnelixSdkUtils.Instance.GetLanguage();
        cinit.Add("sys_lang", string.IsNullOrEmpty(systemLang) ? "en_US" : systemLang);
        if (!string.IsNullOrEmpty(AccountManager.Instance.IxnelixID))
        {
            cinit["fpid"] = AccountManager.Instance.IxnelixID;
            cinit.Add("session_key", AccountManager.Instance.SessionKey);
        }
        
        Hashtable ht = new Hashtable();
        ht["class"] = "call";
        ht["method"] = "init";
        ht["params"] = cinit;
        batch.Add("call init" + fpid, NetApi.inst.BuildApiUrl(string.Empty), ht, false, 3, true);
        LoaderManager.inst.Add(batch, false);
    }

    /// <summary>
    /// The batch is reset before Login so the new "call init" loader goes into a clean batch. Login
    /// also resets Visited and requests the bundles and the prefab coroutine again.
    /// </summary>
    protected override void Retry()
    {
        ResetBatch();
        Login();
    }

    /// <summary>
    /// Reads the "call init" result. It returns early when there is no data or CheckResult fails.
    /// Otherwise it applies payload flags, which happens whether or not the reply is accepted, then
    /// either commits the login or shows a failure dialog. After that it caches city buildings and,
    /// only on acceptance, starts the localization sync.
    /// </summary>
    protected override void OnAllFileFinish(LoaderBatch batch)
    {
        base.OnAllFileFinish(batch);
        LoaderInfo initinfo = batch.GetResultInfo("call init");
        // With no reply data, this returns before any stored value or manager is touched.
        if (initinfo.ResData == null)
        {
            return;
        }

        if (!CheckResult(initinfo))
        {
            return;
        }
        // Rotates the stored login times: the previous "login_time" becomes "last_login", and the
        // current server timestamp becomes the new "login_time". For example, a stored 1000 moves
        // to last_login. This runs before the reply's "ok" value is checked.
        int lastlogintime = PlayerPrefsEx.GetInt("login_time", 0);
        PlayerPrefsEx.SetInt("last_login", lastlogintime);
        PlayerPrefsEx.SetInt("login_time", NetServerTime.inst.ServerTimestamp);
        PlayerPrefsEx.SetInt("recommend_package", 0);
        // The reply is decoded with the loader's own decoding, then parsed from JSON into a
        // Hashtable.
        string decode = Encryptor.LoaderDecode(initinfo);
        var rootData = Utils.Json2Object(decode, true);
        var rootTable = rootData as Hashtable;
        string result = string.Empty;
        // The login counts as accepted only when "ok" reads exactly "1".
        if (rootTable.Contains("ok"))
        {
            result = rootTable["ok"].ToString();
        }

        // "time" is later divided by 1000.0 before it is passed to SetServerTime, so 5000 becomes
        // 5.0. A missing or zero time blocks acceptance.
        long timestamp = 0;
        if (rootTable.ContainsKey("time") && rootTable["time"] != null)
        {
            timestamp = Utils.TryParseLong(rootTable, "time");
        }

        Hashtable init_payload = null;
        string token = string.Empty;
        
        // Every flag below is applied even if the reply is rejected later.
        if (rootTable.Contains("payload") && rootTable["payload"] != null)
        {
            preload = rootTable["payload"] as Hashtable;

            if (preload.ContainsKey("is_alipay_open") && preload["is_alipay_open"] != null)
            {
                bool isalipayopen = false;
                DatabaseTools.UpdateData(preload, "is_alipay_open", ref isalipayopen);
                IapPaymentModePopup.AlipayEnabled = isalipayopen;
            }

            if (preload.ContainsKey("is_magic_store_open") && preload["is_magic_store_open"] != null)
            {
                bool isMagicStoreOpen = false;
                DatabaseTools.UpdateData(preload, "is_magic_store_open", ref isMagicStoreOpen);
                DungeonAncientStoreDialog.MagicStoreEnabled = isMagicStoreOpen;
            }

            if (preload.ContainsKey("kingdom") && preload["kingdom"] != null)
            {
                // The "kingdom" table is loaded into PVPMapData. It is also the init_payload that
                // acceptance requires.
                init_payload = preload["kingdom"] as Hashtable;
                PVPMapData.LoadKingdom(init_payload);
            }

            if (preload.ContainsKey("token") && preload["token"] != null)
            {
                // Stays an empty string when absent; it is assigned to NetApi.Token only on
                // acceptance.
                token = preload["token"].ToString();
            }

            if (preload.ContainsKey("is_open_account_unbind") && preload["is_open_account_unbind"] != null)
            {
                var lockAccount = preload["is_open_account_unbind"].ToString();
                lockAccount = lockAccount.Trim();
                lockAccount = lockAccount.ToLower();
                // After trimming and lowercasing, any value other than "true" locks account
                // replacement. "False" or "0" locks it, while " TRUE " does not.
                if (lockAccount != "true")
                {
                    AccountManager.Instance.LockReplaceAccount();
                }
            }
            if (preload.ContainsKey("is_open_kg_account_new") && preload["is_open_kg_account_new"] != null)
            {
                var hasKGGift = preload["is_open_kg_account_new"].ToString();
                hasKGGift = hasKGGift.Trim();
                hasKGGift = hasKGGift.ToLower();
                // Resets the KG flag to false and then turns it on for any value except "false",
                // so "0" or "yes" shows it.
                AccountManager.Instance.SetShowKG(false);
                if (hasKGGift != "false")
                {
                    AccountManager.Instance.SetShowKG(true);
                }
            }
            if (preload.ContainsKey("kingsgroup_claim_bind_reward") && preload["kingsgroup_claim_bind_reward"] != null)
            {
                var hasKGReward = preload["kingsgroup_claim_bind_reward"].ToString();
                hasKGReward = hasKGReward.Trim();
                hasKGReward = hasKGReward.ToLower();
                // Uses the opposite rule to the flag above: rewards are on only for "true".
                AccountManager.Instance.HasRewards = false;
                if (hasKGReward == "true")
                {
                    AccountManager.Instance.HasRewards = true;
                }
            }

            if (preload.ContainsKey("chat_token") && preload["chat_token"] != null)
            {
                NetApi.inst.RtmToken = preload["chat_token"].ToString();
            }
            // Chat decoding runs on every payload. A missing "chat" key makes the Hashtable
            // indexer return null, and that null is passed to Decode.
            GameEngine.Instance.ChatManager.Decode(preload["chat"] as Hashtable);

            // Reads account slots 1 through 5. A slot is added only when both its name and its
            // type are present and non-null, and a gap does not stop the loop. A missing mtime key
            // reads as null through the Hashtable indexer.
            for (int i = 0; i < 5; ++i)
            {
                string tempInfo = "account_name_" + (i + 1);
                string tempType = "account_type_" + (i + 1);
                string tempMtime = "account_mtime_" + (i + 1);
                if (preload.ContainsKey(tempInfo) && preload[tempInfo] != null
                    && preload.ContainsKey(tempType) && preload[tempType] != null)
                {
                    string info = preload[tempInfo].ToString();
                    string type = preload[tempType].ToString();
                    int mtime = 0;
                    if (preload[tempMtime] != null)
                    {
                        string mtimeString = preload[tempMtime].ToString();
                        int.TryParse(mtimeString, out mtime);
                    }
                    AccountManager.Instance.AddAccount(info, type);
                }
            }
            
            // The unopened chest count changes only when the value parses as an int.
            if (preload.ContainsKey("alliance_treasury_vault_count"))
            {
                int count = 0;
                if (int.TryParse(preload["alliance_treasury_vault_count"].ToString(), out count))
                {
                    AllianceTreasuryCountManager.Instance.SetUnopendChestCount(count);
                }
            }

            if (preload.ContainsKey("gm_contact") && preload["gm_contact"] != null)
            {
                string gmContact = preload["gm_contact"].ToString();
                AccountManager.Instance.SetGMContact(gmContact);
            }
            ChatAndMailConstraint.Instance.Decode(preload);
            bool filter;
            // bool.TryParse accepts "true" or "false" in any letter case. Any other value leaves
            // the current filter setting unchanged.
            if (preload.ContainsKey("mail_client_filter") && preload["mail_client_filter"] != null)
            {
                //邮件返回参数是string类型 true/false
                if (bool.TryParse(preload["mail_client_filter"].ToString(), out filter))
                {
                    MsgService.Instance.MsgCheckFilter = filter;
                }
            }

            if (preload.ContainsKey("rtm_filter") && preload["rtm_filter"] != null)
            {
                //rtm返回参数是true/false
                if (bool.TryParse(preload["rtm_filter"].ToString(), out filter))
                {
                    MsgService.Instance.RTMFilter = filter;
                }
            }

            if (preload.ContainsKey("msg_check_url") && preload["msg_check_url"] != null)
            {
                MsgService.Instance.MsgCheckUrl = preload["msg_check_url"].ToString();
            }

            if (preload.ContainsKey("rtm_check_url") && preload["rtm_check_url"] != null)
            {
                MsgService.Instance.RTMCheckUrl = preload["rtm_check_url"].ToString();
            }

            // Clears Country to null when the reply does not carry one, so an earlier value does
            // not survive.
            if (preload.ContainsKey("country") && preload["country"] != null)
            {
                string country = preload["country"].ToString();
                PlayerData.inst.Country = country;
            }
            else
            {
                PlayerData.inst.Country = null;
            }
            // The upgrade-troop switch is changed only when the key is present; otherwise it keeps
            // its previous value.
            if (preload.ContainsKey("is_open_upgrade_troop") && preload["is_open_upgrade_troop"] != null)
            {
                string upgradeTroopOpen = preload["is_open_upgrade_troop"].ToString();
                upgradeTroopOpen = upgradeTroopOpen.Trim();
                upgradeTroopOpen = upgradeTroopOpen.ToLower();
                if (upgradeTroopOpen == "true")
                {
                    BarracksManager.Instance.IsUpgradeTroopOpen = true;
                }
                else
                {
                    BarracksManager.Instance.IsUpgradeTroopOpen = false;
                }
            }
            // The push alias is set from IxnelixID at this point, before acceptance is decided.
            ThirdPartyPushManager.Instance.SetAlias(AccountManager.Instance.IxnelixID);

            // The tavern wheel is open whenever the key is present. Its groupId and end time are
            // optional and are left untouched when absent. Without the key, the wheel is closed.
            if (preload.ContainsKey("open_tavern_wheel") && preload["open_tavern_wheel"] != null)
            {
                RoulettePayload.Instance.IsOpen = true;
                var payload = preload["open_tavern_wheel"] as Hashtable;
                if (payload.ContainsKey("groupId") && payload["groupId"] != null)
                {
                    var groupId = Utils.TryParseLong(payload, "groupId");
                    RoulettePayload.Instance.GroupId = groupId;
                }
                if (payload.ContainsKey("end") && payload["end"] != null)
                {
                    var endTime = Utils.TryParseLong(payload, "end");
                    RoulettePayload.Instance.EndTime = endTime;
                }
            }
            else
            {
                RoulettePayload.Instance.IsOpen = false;
            }

            if (preload.ContainsKey("func_switch"))
            {
                SwitchManager.Instance.Append(preload["func_switch"] as Hashtable);
            }

            // The "switch" entry is unboxed straight to bool, so it has to arrive as a JSON
            // boolean. The string entries become null when they are missing or not strings.
            if (preload.Contains("ai_help"))
            {
                Hashtable ht = preload["ai_help"] as Hashtable;
                if(ht != null)
                {
                    string appId = ht["app_id"] as string;
                    string appKey = ht["app_key"] as string;
                    string serverDomain = ht["domain"] as string;
                    string level = ht["level"] as string;
                    bool secAppKey = (bool)ht["switch"];
                    AIhelpService.Instance.Init(appKey, serverDomain, appId, level, secAppKey);
                }
            }

            if (preload.Contains("is_open_config_merge"))
            {
                // This is also a direct unbox, so the value has to be a boolean when the key
                // exists.
                bool isOpenConfigMerge = (bool)preload["is_open_config_merge"];
                PaymentManager.Instance.IsOpenConfigMerge = isOpenConfigMerge;
            }

            // The anniversary token and operation URL are cleared to empty when they are absent.
            if (preload.Contains("anni_token") && preload["anni_token"] != null)
            {
                 AnniversaryEntrancePayload.Instance.AnniversaryToken =  preload["anni_token"].ToString();
            }
            else
            {
                AnniversaryEntrancePayload.Instance.AnniversaryToken = string.Empty;
            }

            if (preload.Contains("opt_url") && preload["opt_url"]!=null)
            {
                 AnniversaryEntrancePayload.Instance.OperationURL =  preload["opt_url"].ToString();
            }
            else
            {
                AnniversaryEntrancePayload.Instance.OperationURL = string.Empty;
            }
        }

        object data = null;
        if (rootTable.ContainsKey("data") && rootTable["data"] != null)
        {
            data = rootTable["data"];
        }
        // Acceptance requires "ok" equal to "1", a non-zero time, a payload, a "data" entry and a
        // kingdom table.
        bool initAccepted = result == "1" && timestamp!=0 && token != null && preload != null && data != null && init_payload != null;
        if (initAccepted)
        {
            // Server time is set in seconds, and periodic syncing starts from that base.
            NetServerTime.inst.SetServerTime(timestamp / 1000.0);
            NetServerTime.inst.StartSyncTime();

            //云审核
            if (preload.ContainsKey("is_certifying_required") && preload["is_certifying_required"] != null)
            {
                AccountManager.Instance.SetCertifyingRequired(preload["is_certifying_required"].ToString());
            }

            //Reset CurrencyWhitelist First
            IxnelixPayment.Instance.SetCurrencyWhitelist(null);
            // The token becomes the API token only after acceptance.
            NetApi.inst.Token = token;
            
            AccountManager.Instance.CheckAccountType();

            // The token is decoded to read its "uid" claim. That uid is set on the host player and
            // saved as "saved_uid"; without it, only an error is logged.
            Hashtable token_header = (Hashtable)JWT.JsonWebToken.DecodeToObject(token, "YOUR_JWT_SECRET", true);
            if (token_header != null && token_header["uid"] != null)
            {
                PlayerData.inst.hostPlayer.SetUid(Utils.TryParseLong(token_header, "uid"));
                PlayerPrefsEx.SetString("saved_uid", token_header["uid"].ToString());
            }
            else
            {
                Debug.LogError("token decode fail!!!");
            }
            // The database tables are loaded from "data" at the reply's timestamp before
            // PlayerData is initialized from the payload.
            DBManager.inst.LoadDatas(data, timestamp);
            PlayerData.inst.InitData(preload);
            PlayerData.inst.moderatorInfo.InitFromHashtable(data as Hashtable);
            LanguageSDK.Instance.SetBiLanguage(true);
            if (preload.ContainsKey("annv_data") && preload["annv_data"] != null)
            {
                AnniversaryManager.Instance.SetUp(preload["annv_data"]);
            }

            if (preload.ContainsKey("is_certifying_required") && preload["is_certifying_required"] != null)
            {
                AccountManager.Instance.SetCertifyingRequired(preload["is_certifying_required"].ToString());
            }
            
            if (preload.ContainsKey("patch_needed") && preload["patch_needed"] != null)
            {
                AccountManager.Instance.NeedPathCheck = preload["patch_needed"].ToString() == "1";
            }

            if (preload.ContainsKey("annv_conf") && preload["annv_conf"] != null)
            {
                AnniversaryIapPayload.Instance.SetTimeFromServer(preload["annv_conf"] as Hashtable);
            }

            if (preload.ContainsKey("back_flow") && preload["back_flow"] != null)
            {
                BackFlowManager.Instance.Decode(preload["back_flow"]);
            }

            // Overwrites the account's KingdomID with the player's world id once user data exists.
            if (PlayerData.inst.userData != null)
            {
                AccountManager.Instance.KingdomID = PlayerData.inst.userData.world_id;
            }

            // In the hero channel, a "new_player" value of "true" in any case creates a role and
            // logs a new user. The game entry and login are logged in that channel every time.
            if (CustomDefine.IsHeroDefine())
            {
                if (preload.Contains("new_player") && preload["new_player"]!=null)
                {
                    var isnewuser = preload["new_player"].ToString().ToLower()=="true";
                    if (isnewuser)
                    {
                        HeroWrapper.Instance.IsNewUser = true;
                        HeroWrapper.Instance.CreateNewRole(new HeroWrapper.HeroRoleInfo());
                        Ixnelix.IxnelixSdk.Instance.LogNewUser(PlayerData.inst.uid.ToString());
                    }
                }
                HeroWrapper.Instance.EnterGame(new HeroWrapper.HeroRoleInfo());
                Ixnelix.IxnelixSdk.Instance.LogUserLogin(PlayerData.inst.uid.ToString());
                HeroLYLinkPayload.Instance.InitLinkSkipData(preload);
            }

            LanguageSDK.Instance.SetBiLanguage(true);

            // A paying-user tracking event is sent on each accepted login of a paid user.
            if (PaymentManager.Instance.IsPaidUser)
            {
                TrackEvent.Instance.Trace("paying_user",TrackEvent.Type.Adjust);
            }
            
            if (SettingReader.Instance.FirebaseAdIsEnable())
            {
                TrackEvent.Instance.SetUserId();
                FirebaseProxy.Instance.Login();
            }
            LogLoginAdjust();
            InitAIHelpUserInfo();
        }
        else
        {
            // A server message leads to a restart-or-quit dialog, and the error is reported first
            // unless a restart is already pending. With no message, a retry tip is shown that
            // calls Retry.
            string msg = string.Empty;
            if (rootTable.Contains("msg"))
            {
                msg = rootTable["msg"].ToString();
            }
            string title = I2.Loc.ScriptLocalization.Get("data_error_title", true);
            string description = I2.Loc.ScriptLocalization.Get("data_error_initialization3_description", true);
            if (!string.IsNullOrEmpty(msg))
            {
                if (!NetWorkDetector.Instance.IsReadyRestart())
                {
                    NetWorkDetector.Instance.SendRestartGameError2RUM(NetWorkDetector.RestartErrorType.Loading, "InitUserDataFail", msg);
                }

                NetWorkDetector.Instance.RestartOrQuitGame(description, title);
            }
            else
            {
                description = I2.Loc.ScriptLocalization.Get("data_error_initialization1_description", true);
                NetWorkDetector.Instance.RetryTip(Retry, title, description);
            }
        }

        // City buildings are cached on both the accepted path and the rejected path.
        CitadelSystem.inst.StartCoroutine(CacheCityBuildings());
        if (!initAccepted)
        {
            return;
        }

        // userData is dereferenced here without a check. The language switch and the
        // LocalizationSynchro are set up only when the init response was accepted.
        if (QuadaNo.Localization.Instance.CurrentLanguage != PlayerData.inst.userData.language)
        {
            QuadaNo.Localization.Instance.CurrentLanguage = PlayerData.inst.userData.language;
            QuadaNo.Localization.Instance.ReloadLoadingLanguage();
        }
        // Creating the synchro flips RefreshProgress to the localization text, and its Finished
        // flag is what UpdateEventHandler waits for.
        _localizationSynchro = new QuadaNo.LocalizationSynchro();
        Hashtable manifest = NetApi.inst.Manifest;
        // Reads the base URL and the loading and game versions from the manifest's "translate"
        // table. Without that table, fixed values are used and an error is logged.
        if (manifest != null && manifest.Contains("translate"))
        {
            Hashtable translate = manifest["translate"] as Hashtable;
            _localizationSynchro.SetLocalizationInfo(translate["base_url"].ToString(),
                translate["loading_version"].ToString(), translate["game_version"].ToString());
        }
        else
        {
            //TEST DATA
            string base_url = "http://cdn.example/assets/language/dev";
            string version_l = "0.0.1";
            string version_g = "0.0.1";
            _localizationSynchro.SetLocalizationInfo(base_url, version_l, version_g);
            Debug.LogError("NO TRANSLATION INFO IN MANIFEST, USE TEST DATA!!!");
        }
        _localizationSynchro.StartSync();
    }

    /// <summary>
    /// For each building of the player's current city, this requests a level-flag prefab and a
    /// building prefab, waiting 0.01 s per building. The building path is the type name plus "_l"
    /// and the icon level; for example, type "farm" at icon level 2 gives "Prefab/City/farm_l2".
    /// The collection effects are then loaded one per step, each only while its CitadelSystem field
    /// is still null.
    /// </summary>
    public IEnumerator CacheCityBuildings()
    {
        var buildings = DBManager.inst.DB_CityMap.GetByUid_CityId(PlayerData.inst.uid, PlayerData.inst.cityId);
        foreach (var building in buildings)
        {
            string levelFlagPath = "Prefab/City/level_" + Utils.ZeroPad(building.level, 3);
            AssetManager.Instance.LoadAsync(levelFlagPath, (obj, isSucess) => { });
            string buildingType = CityManager.BuildingItem.GetBuildingTypeByTypeId(building.typeId);
            var iconLevel = CityManager.inst.GetIconLevelFromBuildingLevel(building.level, building == null? null : buildingType);
            string fullpath = "Prefab/City/" + buildingType + "_l" + iconLevel;
            AssetManager.Instance.LoadAsync(fullpath, (obj, isSucess) => { });
            yield return new WaitForSeconds(0.01f);
        }
        //idle effect
        if (null == CitadelSystem.inst.idleEffectGOB)
        {
            AssetManager.Instance.LoadAsync("Prefab/VFX/fx_jianzhukongxian", (obj, isSucess) =>
            {
                if (isSucess)
                {
                    // Unlike the collection effects below, the idle effect stores the loaded asset
                    // itself rather than an instantiated copy.
                    CitadelSystem.inst.idleEffectGOB = obj as GameObject;
                }
            }, null);
        }
        yield return new WaitForSeconds(0.01f);
        if (null == CitadelSystem.inst.foodCollectionGOB)
        {
            AssetManager.Instance.LoadAsync("Prefab/VFX/fx_foodcollection", (obj, isSucess) =>
            {
                if (isSucess)
                {
                    CitadelSystem.inst.foodCollectionGOB = UnityEngine.Object.Instantiate(obj) as GameObject;
                }
            }, null);
        }

        yield return new WaitForSeconds(0.01f);

        if (null == CitadelSystem.inst.woodCollectionGOB)
        {
            AssetManager.Instance.LoadAsync("Prefab/VFX/fx_woodcollection", (obj, isSucess) =>
            {
                if (isSucess)
                {
                    CitadelSystem.inst.woodCollectionGOB = UnityEngine.Object.Instantiate(obj) as GameObject;
                }
            }, null);
        }

        yield return new WaitForSeconds(0.01f);

        if (null == CitadelSystem.inst.oreCollectionGOB)
        {
            AssetManager.Instance.LoadAsync("Prefab/VFX/fx_orecollection", (obj, isSucess) =>
            {
                if (isSucess)
                {
                    CitadelSystem.inst.oreCollectionGOB = UnityEngine.Object.Instantiate(obj) as GameObject;
                }
            }, null);
        }

        yield return new WaitForSeconds(0.01f);

        if (null == CitadelSystem.inst.silverCollectionGOB)
        {
            AssetManager.Instance.LoadAsync("Prefab/VFX/fx_coincollection_02", (obj, isSucess) =>
            {
                if (isSucess) CitadelSystem.inst.silverCollectionGOB = UnityEngine.Object.Instantiate(obj) as GameObject;
            }, null);
        }
    }   

    /// <summary>
    /// Floors the account's CTime to a multiple of 86400 seconds and counts whole days from there
    /// to server time. For example, CTime 100000 floors to 86400, and a server time of 200000 gives
    /// 113600, which is 1 day, so "day_2_login" is sent. A count of exactly 7 sends "day_7_login".
    /// </summary>
    private void LogLoginAdjust()
    {
        int lastLoginTimestamp = (int)PlayerData.inst.userData.CTime / 86400 * 86400;
        int newUserflagTimestamp = NetServerTime.inst.ServerTimestamp - lastLoginTimestamp;
        int days = newUserflagTimestamp / 86400;

        if (days == 1)
        {
            TrackEvent.Instance.Trace("day_2_login", TrackEvent.Type.Adjust);
        }

        if (days == 7)
        {
            TrackEvent.Instance.Trace("day_7_login", TrackEvent.Type.Adjust);
        }
    }


    /// <summary>
    /// Does nothing once the state is destroyed. Otherwise it finishes the base state, redraws
    /// progress, unsubscribes the tick handler and reloads the in-game language. It then opens the
    /// policies popup when the payload has "policies"; otherwise, including when the key is missing
    /// and the indexer returns null, it hands off to Preloader.OnInitDataFinish.
    /// </summary>
    protected override void Finish()
    {
        if (IsDestroy)
        {
            return;
        }
        base.Finish();
        RefreshProgress();
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }
        QuadaNo.Localization.Instance.ReloadInGameLanguage();
        if (preload["policies"] != null)
        {
            UI.UIManager.inst.OpenPopup("NoticePopup", new NoticePopup.Parameter()
            {
                ht = preload["policies"] as Hashtable
            });
        }
        else
        {
            Preloader.OnInitDataFinish();
        }
    }

    /// <summary>
    /// Passes user data to the help service, using userName both as the name and as the game id,
    /// and the world id as the server string. Without user data, it only logs an error.
    /// </summary>
    protected void InitAIHelpUserInfo()
    {
        DB.UserData userData = PlayerData.inst.userData;
        if(userData != null)
        {
            string userName = userData.userName;
            string fpid = AccountManager.Instance.IxnelixID;
            string gameId = userData.userName;
            string server = userData.world_id.ToString();
            string language = userData.language;
            AIhelpService.Instance.SetData(userName, fpid, gameId, server, language);
        }
        else
        {
            Debug.LogError("No user data to initialize AI Help");
        }
    }
}
