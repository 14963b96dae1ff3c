using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using I2.Loc;
using UnityEngine;

/// <summary>
/// The game's shared helpers: localized texts, number and time formats, parsing of the server's
/// hashtables, game objects, delayed calls and the common message boxes.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Debug-only features (cheats, test buttons) show when this is set.
    /// </summary>
    public static bool isDebugTest = false;

    #region Localization

    public static string XLAT(string key)
    {
        return ScriptLocalization.Get(key, true);
    }

    /// <summary>
    /// The localized text with its named parameters filled: the arguments are name, value pairs,
    /// e.g. XLAT("rank_text", "0", rank).
    /// </summary>
    public static string XLAT(string key, params object[] pairs)
    {
        if (pairs == null || pairs.Length == 0)
            return XLAT(key);
        var para = new Dictionary<string, string>();
        for (int i = 0; i + 1 < pairs.Length; i += 2)
            para[Convert.ToString(pairs[i], CultureInfo.InvariantCulture)] = Convert.ToString(pairs[i + 1], CultureInfo.InvariantCulture);
        return ScriptLocalization.GetWithPara(key, para, true);
    }

    /// <summary>
    /// The localized text with its parameters filled in order: the first argument is {0}, the next
    /// {1}...
    /// </summary>
    public static string XLATParam(string key, params object[] args)
    {
        return ScriptLocalization.GetWithMultyContents(key, true, ToStrings(args));
    }

    public static string XLAT_Extend(string key, params object[] args)
    {
        return XLATParam(key, args);
    }

    public static string XLATNoParam(string key)
    {
        return XLAT(key);
    }

    /// <summary>The term's text, or defaultText when the language source has no such term.</summary>
    public static string XLATNoParam(string key, string defaultText, bool fixForRTL)
    {
        return I2.Loc.LocalizationManager.GetTermTranslation(key) ?? defaultText;
    }

    static string[] ToStrings(object[] args)
    {
        if (args == null)
            return new string[0];
        var result = new string[args.Length];
        for (int i = 0; i < args.Length; i++)
            result[i] = Convert.ToString(args[i], CultureInfo.InvariantCulture);
        return result;
    }

    #endregion

    #region Numbers

    /// <summary>
    /// Groups the digits by thousands: "1234567" gives "1,234,567".
    /// </summary>
    public static string FormatThousands(string number)
    {
        if (string.IsNullOrEmpty(number))
            return number;
        int end = number.IndexOf('.');
        if (end < 0)
            end = number.Length;
        int start = (number[0] == '-' || number[0] == '+') ? 1 : 0;
        var sb = new StringBuilder(number.Substring(0, start));
        for (int i = start; i < end; i++)
        {
            if (i > start && (end - i) % 3 == 0)
                sb.Append(',');
            sb.Append(number[i]);
        }
        sb.Append(number.Substring(end));
        return sb.ToString();
    }

    /// <summary>
    /// Shortens large numbers: 999 stays, 12345 gives "12.3K", 4500000 gives "4.5M", then "B".
    /// </summary>
    public static string FormatShortThousandsLong(long number)
    {
        long abs = Math.Abs(number);
        if (abs < 1000)
            return number.ToString();
        if (abs < 1000000)
            return ShortUnit(number, 1000d, "K");
        if (abs < 1000000000)
            return ShortUnit(number, 1000000d, "M");
        return ShortUnit(number, 1000000000d, "B");
    }

    static string ShortUnit(long number, double unit, string suffix)
    {
        // Truncated, not rounded, so a count never shows more than it is.
        double value = Math.Truncate(number / unit * 10d) / 10d;
        return value.ToString("0.#", CultureInfo.InvariantCulture) + suffix;
    }

    public static string FormatShortThousands(int number)
    {
        return FormatShortThousandsLong(number);
    }

    public static string FormatShortThousands(double number)
    {
        return FormatShortThousandsLong((long)number);
    }

    public static string ConvertNumberToNormalString(long number)
    {
        return FormatThousands(number.ToString());
    }

    public static long CeilToLong(double value)
    {
        return (long)Math.Ceiling(value);
    }

    public static string ZeroPad(long value, int width)
    {
        return value.ToString().PadLeft(width, '0');
    }

    /// <summary>
    /// A random whole number from min up to max, both included.
    /// </summary>
    public static int RndRange(int min, int max)
    {
        return UnityEngine.Random.Range(min, max + 1);
    }

    static readonly string[] ROMAN = { "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX" };

    public static string GetRomaNumeralsBelowTen(int number)
    {
        return number >= 0 && number < ROMAN.Length ? ROMAN[number] : number.ToString();
    }

    #endregion

    #region Colours

    /// <summary>
    /// The colour of a 0xRRGGBB value.
    /// </summary>
    public static Color GetColorFromHex(uint rgb)
    {
        return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
    }

    /// <summary>
    /// The colour of a 0xRRGGBBAA value.
    /// </summary>
    public static Color GetColorFromHexAlpha(uint rgba)
    {
        return new Color(((rgba >> 24) & 0xFF) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
    }

    public static string GetColoredString(string text, Color color)
    {
        return ColorConstant.FormatWithColor(text, color);
    }

    #endregion

    #region Time

    /// <summary>
    /// A duration as "hh:mm:ss"; with showDay, whole days come first ("2d 03:04:05"); with
    /// showUnit, units instead of colons ("3h 04m 05s"); without showSecond, no seconds. A
    /// negative duration shows as zero.
    /// </summary>
    public static string FormatTime(long seconds, bool showDay = false, bool showUnit = false, bool showSecond = true)
    {
        if (seconds < 0)
            seconds = 0;
        long days = showDay ? seconds / 86400 : 0;
        long rest = seconds - days * 86400;
        long h = rest / 3600, m = rest % 3600 / 60, s = rest % 60;
        string time;
        if (showUnit)
            time = showSecond ? string.Format("{0}h {1:00}m {2:00}s", h, m, s) : string.Format("{0}h {1:00}m", h, m);
        else
            time = showSecond ? string.Format("{0:00}:{1:00}:{2:00}", h, m, s) : string.Format("{0:00}:{1:00}", h, m);
        return days > 0 ? string.Format("{0}d {1}", days, time) : time;
    }

    /// <summary>
    /// A duration with the largest units only: "2d 3h", "3h 4m", "4m 5s", "5s".
    /// </summary>
    public static string FormatTime1(long seconds)
    {
        if (seconds < 0)
            seconds = 0;
        long d = seconds / 86400, h = seconds % 86400 / 3600, m = seconds % 3600 / 60, s = seconds % 60;
        if (d > 0)
            return string.Format("{0}d {1}h", d, h);
        if (h > 0)
            return string.Format("{0}h {1}m", h, m);
        if (m > 0)
            return string.Format("{0}m {1}s", m, s);
        return string.Format("{0}s", s);
    }

    public static string ConvertSecsToString(double seconds)
    {
        return FormatTime((long)seconds, true);
    }

    public static DateTime ServerTime2UTCDateTime(long timestamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;
    }

    public static DateTime ServerTime2DateTime(long timestamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
    }

    public static string FormatTimeToUTCTime(long timestamp)
    {
        return ServerTime2UTCDateTime(timestamp).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " UTC";
    }

    public static string FormatTimeToDay(long timestamp)
    {
        return ServerTime2UTCDateTime(timestamp).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    public static string FormatTimeMMDDUTC(long timestamp, string separator)
    {
        return ServerTime2UTCDateTime(timestamp).ToString("MM" + separator + "dd", CultureInfo.InvariantCulture) + " UTC";
    }

    public static string FormatTimeMMDDHHMMSS(long timestamp, string separator)
    {
        return ServerTime2UTCDateTime(timestamp).ToString("MM" + separator + "dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    public static string FormatTimeForMail(long timestamp)
    {
        return ServerTime2DateTime(timestamp).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
    }

    public static string FormatReportTime(long timestamp)
    {
        return ServerTime2DateTime(timestamp).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    #endregion

    #region Server data

    /// <summary>
    /// A hashtable of the arguments taken as key, value pairs.
    /// </summary>
    public static Hashtable Hash(params object[] pairs)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < pairs.Length; i += 2)
            hash[pairs[i]] = pairs[i + 1];
        return hash;
    }

    /// <summary>
    /// The whole number at the hashtable's key (a number or its text; a fraction is cut), or the
    /// default when the key is missing or holds none.
    /// </summary>
    public static long TryParseLong(Hashtable hash, string key, long defaultValue = 0)
    {
        if (hash == null || key == null || hash[key] == null)
            return defaultValue;
        string text = Convert.ToString(hash[key], CultureInfo.InvariantCulture);
        long value;
        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            return value;
        double d;
        if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            return (long)d;
        return defaultValue;
    }

    public static string Object2Json(object obj)
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
    }

    /// <summary>
    /// Parses JSON into Hashtables, ArrayLists, strings, longs, doubles and bools (with
    /// hashtable set; else the JSON library's own objects).
    /// </summary>
    public static object Json2Object(string json, bool hashtable = true)
    {
        if (string.IsNullOrEmpty(json))
            return null;
        var token = Newtonsoft.Json.Linq.JToken.Parse(json);
        return hashtable ? ToPlain(token) : token;
    }

    static object ToPlain(Newtonsoft.Json.Linq.JToken token)
    {
        switch (token.Type)
        {
            case Newtonsoft.Json.Linq.JTokenType.Object:
                var hash = new Hashtable();
                foreach (var p in (Newtonsoft.Json.Linq.JObject)token)
                    hash[p.Key] = ToPlain(p.Value);
                return hash;
            case Newtonsoft.Json.Linq.JTokenType.Array:
                var list = new ArrayList();
                foreach (var item in token)
                    list.Add(ToPlain(item));
                return list;
            case Newtonsoft.Json.Linq.JTokenType.Null:
            case Newtonsoft.Json.Linq.JTokenType.Undefined:
                return null;
            default:
                return ((Newtonsoft.Json.Linq.JValue)token).Value;
        }
    }

    /// <summary>
    /// A copy of the object through JSON, sharing nothing with it; a [Serializable] class is copied
    /// field by field, private fields included, as a binary copy would.
    /// </summary>
    public static T DeepCopy<T>(T obj)
    {
        if (obj == null)
            return default(T);
        var settings = new Newtonsoft.Json.JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver { IgnoreSerializableAttribute = false } };
        return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(obj, settings), settings);
    }

    /// <summary>
    /// The folder of the UI's textures, before a texture's name.
    /// </summary>
    public static string GetUITextPath()
    {
        return "Texture/GUI_Textures/";
    }

    public static int GameConfigIntValue(string key)
    {
        return ConfigManager.inst.DB_GameConfig.GetIntValue(key, 0);
    }

    #endregion

    #region Game objects

    /// <summary>
    /// Activates or deactivates the object; a missing object is skipped.
    /// </summary>
    public static void SetActive(GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
            go.SetActive(active);
    }

    /// <summary>
    /// A copy of the object under the parent (the original's parent when none is given), at the
    /// parent's origin with unit scale, or with the original's local placement kept.
    /// </summary>
    public static GameObject DuplicateGOB(GameObject original, Transform parent = null, bool keepLocalTransform = false)
    {
        if (original == null)
            return null;
        if (parent == null)
            parent = original.transform.parent;
        var go = UnityEngine.Object.Instantiate(original);
        go.name = original.name;
        go.transform.SetParent(parent, false);
        if (keepLocalTransform)
        {
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
        }
        else
        {
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }
        go.layer = parent != null ? parent.gameObject.layer : original.layer;
        return go;
    }

    /// <summary>
    /// Sets the layer of the object and of everything below it.
    /// </summary>
    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null)
            return;
        go.layer = layer;
        foreach (Transform child in go.transform)
            SetLayer(child.gameObject, layer);
    }

    /// <summary>
    /// The first object below go (at any depth) with that name.
    /// </summary>
    public static GameObject FindChild(GameObject go, string name)
    {
        if (go == null)
            return null;
        foreach (Transform child in go.transform)
        {
            if (child.name == name)
                return child.gameObject;
            var found = FindChild(child.gameObject, name);
            if (found != null)
                return found;
        }
        return null;
    }

    public static void PlayParticles(GameObject go)
    {
        if (go == null)
            return;
        foreach (var ps in go.GetComponentsInChildren<ParticleSystem>(true))
            ps.Play();
    }

    public static void StopParticles(GameObject go, bool clear = false)
    {
        if (go == null)
            return;
        foreach (var ps in go.GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.Stop();
            if (clear)
                ps.Clear();
        }
    }

    /// <summary>
    /// Shows the portrait at path on the texture, through the texture's PlayerPortraitSetter
    /// (added if missing).
    /// </summary>
    public static void SetPortrait(UITexture texture, string path, bool useWidgetSetting = false, bool forceReload = false, Action<string> onPortraitLoaded = null, bool needTempIcon = true)
    {
        texture.gameObject.AddMissingComponent<PlayerPortraitSetter>().SetPortrait(path, useWidgetSetting, forceReload, onPortraitLoaded, needTempIcon);
    }

    /// <summary>Drops the texture's pending portrait callback, so a load that lands later calls nothing.</summary>
    public static void ResetPortrait(UITexture texture)
    {
        PlayerPortraitSetter setter = texture.GetComponent<PlayerPortraitSetter>();
        if (setter != null)
            setter.ResetPortraitLoadedCallback();
    }

    /// <summary>
    /// Moves the object vertically to y, keeping its local x and z.
    /// </summary>
    public static void SetLPY(GameObject go, float y)
    {
        var p = go.transform.localPosition;
        go.transform.localPosition = new Vector3(p.x, y, p.z);
    }

    public static void SetClipboardText(string text)
    {
        GUIUtility.systemCopyBuffer = text;
    }

    #endregion

    #region Scroll views

    /// <summary>
    /// Scrolls the view so that the child shows at its top-left edge.
    /// </summary>
    public static void FocusOnChild(UIScrollView scrollView, Transform child)
    {
        MoveToChild(scrollView, child, false);
    }

    /// <summary>
    /// Scrolls the view so that the child shows at its centre.
    /// </summary>
    public static void FocusOnChildCenter(UIScrollView scrollView, Transform child)
    {
        MoveToChild(scrollView, child, true);
    }

    public static void FocusOnCertainChild(UIScrollView scrollView, Transform child)
    {
        MoveToChild(scrollView, child, false);
    }

    static void MoveToChild(UIScrollView scrollView, Transform child, bool center)
    {
        if (scrollView == null || child == null)
            return;
        var panel = scrollView.panel;
        Vector3 childLocal = scrollView.transform.InverseTransformPoint(child.position);
        Vector4 clip = panel.finalClipRegion;
        Vector3 target = center
            ? new Vector3(clip.x, clip.y, 0f)
            : new Vector3(clip.x - clip.z / 2f, clip.y + clip.w / 2f, 0f);
        Vector3 offset = target - childLocal;
        if (!scrollView.canMoveHorizontally)
            offset.x = 0f;
        if (!scrollView.canMoveVertically)
            offset.y = 0f;
        offset.z = 0f;
        scrollView.MoveRelative(offset);
    }

    /// <summary>
    /// How many cells of the grid fit in the view's clip region.
    /// </summary>
    public static int GetScrollViewClipItemCount(UIScrollView scrollView, UIGrid grid)
    {
        var clip = scrollView.panel.finalClipRegion;
        if (scrollView.canMoveVertically)
            return grid.cellHeight > 0 ? Mathf.CeilToInt(clip.w / grid.cellHeight) : 0;
        return grid.cellWidth > 0 ? Mathf.CeilToInt(clip.z / grid.cellWidth) : 0;
    }

    #endregion

    #region Delayed calls

    public static Coroutine ExecuteInSecs(float seconds, Action action)
    {
        return Oscillator.Instance.StartCoroutine(InSecs(seconds, action));
    }

    static IEnumerator InSecs(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    public static Coroutine ExecuteAtTheEndOfFrame(Action action)
    {
        return Oscillator.Instance.StartCoroutine(AtEndOfFrame(action));
    }

    static IEnumerator AtEndOfFrame(Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }

    /// <summary>
    /// Runs the action every interval seconds until the returned coroutine is stopped.
    /// </summary>
    public static Coroutine ExecuteInIntervalTime(float interval, Action action)
    {
        return Oscillator.Instance.StartCoroutine(InInterval(interval, action));
    }

    static IEnumerator InInterval(float interval, Action action)
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            action();
        }
    }

    public static void StopCoroutine(Coroutine coroutine)
    {
        if (coroutine != null && Oscillator.IsAvailable)
            Oscillator.Instance.StopCoroutine(coroutine);
    }

    #endregion

    #region Message boxes

    /// <summary>
    /// The one-button box, from localization keys (a null button key gives "OK").
    /// </summary>
    public static void MessageBoxWith1Buttons(string titleKey, string contentKey, string okayKey, Action okayCallback, Action closeCallback = null)
    {
        UI.UIManager.inst.OpenPopup("MessageBoxWith1Button", new MessageBoxWith1Button.Parameter
        {
            Title = string.IsNullOrEmpty(titleKey) ? string.Empty : XLAT(titleKey),
            Content = string.IsNullOrEmpty(contentKey) ? string.Empty : XLAT(contentKey),
            Okay = XLAT(string.IsNullOrEmpty(okayKey) ? "id_uppercase_okay" : okayKey),
            OkayCallback = okayCallback,
            OnCloseCallback = closeCallback
        });
    }

    /// <summary>
    /// The yes/no box, from localization keys (null button keys give "YES" and "NO").
    /// </summary>
    public static void MessageBoxWith2Buttons(string titleKey, string contentKey, string yesKey, string noKey,
        Action yesCallback, Action noCallback = null, MessageBoxWith2Buttons.Style style = global::MessageBoxWith2Buttons.Style.RedBlue)
    {
        UI.UIManager.inst.OpenPopup("MessageBoxWith2Buttons", new MessageBoxWith2Buttons.Parameter
        {
            title = string.IsNullOrEmpty(titleKey) ? string.Empty : XLAT(titleKey),
            content = string.IsNullOrEmpty(contentKey) ? string.Empty : XLAT(contentKey),
            yes = XLAT(string.IsNullOrEmpty(yesKey) ? "id_uppercase_yes" : yesKey),
            no = XLAT(string.IsNullOrEmpty(noKey) ? "id_uppercase_no" : noKey),
            yesCallback = yesCallback,
            noCallback = noCallback,
            style = style
        });
    }

    #endregion

    /// <summary>
    /// The frame texture of an item quality (data helper).
    /// </summary>
    public static string GetQualityImagePath(int quality)
    {
        return "Texture/Equipment/frame_equipment_" + quality;
    }

    #region Items, prices and tips (data helper)

    public const string ITEM_TIP_PATH = "Prefab/UI/Tips/ItemTipBaseInfo";
    static GameObject s_itemTip;
    static Coroutine s_delayedItemTip;

    /// <summary>
    /// The item's quality frame on background; an unknown item leaves it as it is.
    /// </summary>
    public static void SetItemBackground(UITexture background, long itemId)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
        if (info != null && background != null)
        {
            BuilderFactory.Instance.HandyBuild(background, info.QualityImagePath);
        }
    }

    public static void SetPriceToLabel(UILabel label, int price)
    {
        label.text = FormatThousands(price.ToString());
    }

    /// <summary>A warning box with the given buttons; onConfirm runs on its confirm.</summary>
    public static void ShowWarning(string content, ChooseConfirmationBox.ButtonState buttonState, Action onConfirm)
    {
        UI.UIManager.inst.ShowConfirmationBox(XLAT("id_uppercase_warning"), content, XLAT("id_uppercase_confirm"),
            XLAT("id_uppercase_cancel"), buttonState, onConfirm);
    }

    public static void ShowNotEnoughGoldTip()
    {
        UI.UIManager.inst.toast.Show(XLAT("toast_not_enough_gold"));
    }

    /// <summary>
    /// Shows the item's tip (its description) at target, replacing the tip shown before. The
    /// trailing arguments are passed as 0 by the callers and not used for items.
    /// </summary>
    public static void ShowItemTip(long itemId, Transform target, long arg1 = 0, long arg2 = 0, int arg3 = 0)
    {
        StopShowItemTip();
        if (ConfigManager.inst.DB_Items.GetItem(itemId) == null || target == null)
        {
            return;
        }
        s_itemTip = DuplicateGOB(AssetManager.Instance.Load(ITEM_TIP_PATH, typeof(GameObject)) as GameObject, UI.UIManager.inst.ui2DOverlayCamera.transform);
        s_itemTip.transform.position = target.position;
        s_itemTip.SetActive(true);
        s_itemTip.GetComponent<ItemTipBaseInfo>().SetData(itemId);
    }

    /// <summary>A hero artifact's tip is the tip of its item.</summary>
    public static void ShowItemTip(ParliamentHeroArtifactInfo artifactInfo, Transform target)
    {
        ShowItemTip(artifactInfo.itemInternalId, target);
    }

    /// <summary>
    /// Shows the tip once the press has lasted half a second; StopShowItemTip on release cancels it.
    /// </summary>
    public static void DelayShowTip(long itemId, Transform target, long arg1 = 0, long arg2 = 0, int arg3 = 0)
    {
        StopShowItemTip();
        s_delayedItemTip = ExecuteInSecs(0.5f, () =>
        {
            s_delayedItemTip = null;
            ShowItemTip(itemId, target, arg1, arg2, arg3);
        });
    }

    public static void StopShowItemTip()
    {
        if (s_delayedItemTip != null)
        {
            StopCoroutine(s_delayedItemTip);
            s_delayedItemTip = null;
        }
        if (s_itemTip != null)
        {
            UnityEngine.Object.Destroy(s_itemTip);
            s_itemTip = null;
        }
    }

    #endregion

    /// <summary>
    /// Whether an alliance temple spell may hit the tile: it must hold a player's city, of an enemy
    /// (another alliance, or none) for target "enemy", of the player's own alliance (or the
    /// player) for "ally", of anybody otherwise. error names why not.
    /// </summary>
    public static bool CanSpellToTargetTile(TempleSkillInfo skill, TileData tile, ref string error)
    {
        if (tile.TileType != TileType.City || tile.OwnerID <= 0)
        {
            error = "toast_spell_target_not_city";
            return false;
        }
        bool ally = tile.OwnerID == PlayerData.inst.uid || (PlayerData.inst.allianceId > 0 && tile.AllianceID == PlayerData.inst.allianceId);
        if (skill.Target == TempleSkillInfo.TARGET_ENEMY && ally)
        {
            error = "toast_spell_target_not_enemy";
            return false;
        }
        if (skill.Target == TempleSkillInfo.TARGET_ALLY && !ally)
        {
            error = "toast_spell_target_not_ally";
            return false;
        }
        return true;
    }

    /// <summary>Asks the server again for the kingdom map's block that holds location, then calls back.</summary>
    public static void RefreshBlock(Coordinate location, System.Action onRefreshed = null)
    {
        PVPSystem.Instance.Map.RefreshBlock(location, onRefreshed);
    }

    /// <summary>
    /// Opens the story popup of an event: title and text terms, and the picture's path.
    /// </summary>
    public static void OpenGeneralPlotPopup(string titleKey, string descriptionKey, string bgPath)
    {
        GeneralPlotInstructionPopup.Parameter param = new GeneralPlotInstructionPopup.Parameter();
        param.tile = XLAT(titleKey);
        param.description = XLAT(descriptionKey);
        param.bgPath = bgPath;
        UI.UIManager.inst.OpenPopup("General/GeneralPlotInstructionPopup", param);
    }

    /// <summary>The player is an alliance member of rank R4 or above.</summary>
    public static bool IsR4Member()
    {
        return PlayerData.inst.isAllianceR4Member;
    }

    #region Equipment (equipment part)

    /// <summary>The label in the colour of the item quality.</summary>
    public static void SetItemNormalName(UILabel label, int quality)
    {
        EquipmentManager.Instance.ConfigQualityLabelWithColor(label, quality);
    }

    /// <summary>The item's name, in the colour of its quality.</summary>
    public static void SetItemName(UILabel label, long itemId)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
        if (info != null)
        {
            label.text = info.LocName;
            SetItemNormalName(label, info.Quality);
        }
    }

    /// <summary>
    /// What wearing addItem in place of removeItem (either may be null) changes: the benefits of
    /// the piece put on and of the piece taken off, at their enhance levels, and the enhance
    /// resonance tier gained and lost (both null when the tier stays).
    /// </summary>
    public static void GetEquipmentBenefitChangedInfo(BagType bagType, DB.InventoryItemData addItem, DB.InventoryItemData removeItem,
        out List<Benefits.BenefitValuePair> allRemovedBenefit, out List<Benefits.BenefitValuePair> allAddedBenefit,
        out ConfigEquipmentSuitEnhanceInfo addEquipmentSuitEnhance, out ConfigEquipmentSuitEnhanceInfo delEquipmentSuitEnhance)
    {
        allAddedBenefit = GetEquipmentBenefits(bagType, addItem);
        allRemovedBenefit = GetEquipmentBenefits(bagType, removeItem);
        List<DB.InventoryItemData> worn = DB.DBManager.inst.GetInventory(bagType).GetEquippedItemsByID(PlayerData.inst.uid);
        List<int> before = worn.ConvertAll(x => x.enhanced);
        List<DB.InventoryItemData> after = worn.FindAll(x => removeItem == null || x.itemId != removeItem.itemId);
        if (addItem != null && !after.Exists(x => x.itemId == addItem.itemId))
            after.Add(addItem);
        GetSuitEnhanceChange(bagType, before, after.ConvertAll(x => x.enhanced), out delEquipmentSuitEnhance, out addEquipmentSuitEnhance);
    }

    /// <summary>
    /// The enhance resonance tier before and after item's last enhancement (item.enhanced is the
    /// new level); both null when the tier stays.
    /// </summary>
    public static void GetEquipmentBenefitChangeInfoAfterEnhancement(BagType bagType, DB.InventoryItemData item,
        out ConfigEquipmentSuitEnhanceInfo curSuitEnhanceInfo, out ConfigEquipmentSuitEnhanceInfo newSuitEnhanceInfo)
    {
        List<DB.InventoryItemData> worn = DB.DBManager.inst.GetInventory(bagType).GetEquippedItemsByID(PlayerData.inst.uid);
        List<int> after = worn.ConvertAll(x => x.enhanced);
        List<int> before = worn.ConvertAll(x => x.itemId == item.itemId ? x.enhanced - 1 : x.enhanced);
        GetSuitEnhanceChange(bagType, before, after, out curSuitEnhanceInfo, out newSuitEnhanceInfo);
    }

    static List<Benefits.BenefitValuePair> GetEquipmentBenefits(BagType bagType, DB.InventoryItemData item)
    {
        if (item != null)
        {
            ConfigEquipmentPropertyInfo property = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(item.internalId, item.enhanced);
            if (property != null && property.benefits != null)
                return property.benefits.GetBenefitsPairs();
        }
        return new List<Benefits.BenefitValuePair>();
    }

    /// <summary>
    /// The resonance level of a worn set is the lowest enhance level of its pieces, 0 with fewer
    /// than six pieces worn.
    /// </summary>
    static void GetSuitEnhanceChange(BagType bagType, List<int> before, List<int> after,
        out ConfigEquipmentSuitEnhanceInfo oldTier, out ConfigEquipmentSuitEnhanceInfo newTier)
    {
        oldTier = ConfigManager.inst.DB_EquipmentSuitEnhance.GetLessEqual(GetSuitEnhanceLevel(before), bagType);
        newTier = ConfigManager.inst.DB_EquipmentSuitEnhance.GetLessEqual(GetSuitEnhanceLevel(after), bagType);
        if (oldTier == newTier)
        {
            oldTier = null;
            newTier = null;
        }
    }

    static long GetSuitEnhanceLevel(List<int> enhanceLevels)
    {
        if (enhanceLevels.Count < 6)
            return 0;
        int level = int.MaxValue;
        foreach (int enhanced in enhanceLevels)
            level = Math.Min(level, enhanced);
        return level;
    }

    #endregion

    /// <summary>The item frame of a quality (0 = plain).</summary>
    public static void SetItemNormalBackground(UITexture background, int quality)
    {
        if (background != null)
        {
            BuilderFactory.Instance.HandyBuild(background, GetQualityImagePath(quality));
        }
    }

    /// <summary>The store's package of the package group (by its internalId) that can still be bought; null when none.</summary>
    public static IAPStorePackage GetIapPackageByGroupId(long groupId)
    {
        foreach (IAPStorePackage package in IAPStorePackagePayload.Instance.GetAllPackages())
        {
            if (package.group != null && package.group.internalId == groupId && package.CanPurchase)
                return package;
        }
        return null;
    }

    /// <summary>The same, the package group named by its id.</summary>
    public static IAPStorePackage GetIapPackageByGroupId(string groupId)
    {
        IAPPackageGroupInfo group = ConfigManager.inst.DB_IAPPackageGroup.Get(groupId);
        return group == null ? null : GetIapPackageByGroupId(group.internalId);
    }

    /// <summary>Opens the store, on the package group the parameter names if any.</summary>
    public static void ShowIAPStore(IAPStoreDialog.Parameter param = null)
    {
        UI.UIManager.inst.OpenDlg("IAP/IAPStoreDialog", param);
    }

    /// <summary>Opens the store's package list (this month's specials, all packages...) the parameter names.</summary>
    /// <summary>
    /// The seven-day event shows by itself once a day in the account's first seven days.
    /// </summary>
    public static bool IsShowSevenDay()
    {
        DB.UserData user = PlayerData.inst.userData;
        return user != null && NetServerTime.inst.ServerTimestamp - user.CTime < 7 * 86400
            && !NetServerTime.inst.IsToday(PlayerPrefsEx.GetIntByUid("seven_days_show_time"));
    }

    /// <summary>
    /// The player signed in for today's daily reward.
    /// </summary>
    public static bool IsSignedIn()
    {
        DB.UserData user = PlayerData.inst.userData;
        return user != null && NetServerTime.inst.IsToday(user.signInTime);
    }

    /// <summary>
    /// Offers the first package on sale in the recommended package dialog; false when none is.
    /// </summary>
    public static bool ShowRecommendIAPPackagePopupByPolicy(bool isFromFirstLoading)
    {
        List<IAPStorePackage> packages = IAPStorePackagePayload.Instance.GetAvailablePackages();
        if (packages == null || packages.Count == 0)
        {
            return false;
        }
        UI.UIManager.inst.OpenDlg("IAP/IAPRecommendedPackageDialog", new IAPRecommendedPackageDialog.Parameter
        {
            package = packages[0],
            isFromFirstLoading = isFromFirstLoading
        }, true, true, true);
        return true;
    }

    public static void ShowMonthlySpecialStore(IAPStoreMonthlySpecialDlg.Parameter param)
    {
        UI.UIManager.inst.OpenDlg("IAP/IAPStoreMonthlySpecialDlg", param);
    }
}
