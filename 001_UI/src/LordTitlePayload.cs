using UnityEngine;

/// <summary>
/// Shows a player's lord title on the player's portrait: the title's avatar frame (its config's
/// AvatarFrame image) on a child texture of the portrait, or no frame for no title.
/// </summary>
public class LordTitlePayload
{
    private const string FRAME_NAME = "LordTitleFrame";
    private const string FRAME_PATH = "Texture/LordTitle/";

    private static LordTitlePayload _instance;

    public static LordTitlePayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new LordTitlePayload();
            return _instance;
        }
    }

    /// <summary>Puts the frame of the title on the portrait; source tells where the portrait is shown.</summary>
    public void ApplyUserAvator(UITexture portrait, long lordTitleId, int source = 0)
    {
        if (portrait == null)
            return;
        Transform old = portrait.transform.Find(FRAME_NAME);
        LordTitleMainInfo info = lordTitleId == 0 ? null : ConfigManager.inst.DB_LordTitleMain.Get(lordTitleId);
        if (info == null || string.IsNullOrEmpty(info.AvatarFrame))
        {
            if (old != null)
                Object.Destroy(old.gameObject);
            return;
        }
        UITexture frame = old != null ? old.GetComponent<UITexture>() : null;
        if (frame == null)
        {
            GameObject go = NGUITools.AddChild(portrait.gameObject);
            go.name = FRAME_NAME;
            frame = go.AddComponent<UITexture>();
            frame.depth = portrait.depth + 1;
        }
        BuilderFactory.Instance.HandyBuild(frame, FRAME_PATH + info.AvatarFrame, null, false, true);
    }
}
