/*
 * Turns the active and inactive line objects on or off from the unlock state of the config layer
 * numbered one above `layer`, and restarts the active line's animation each time that layer is
 * unlocked.
 */
using UnityEngine;
public class SecretTerritoryLine : MonoBehaviour
{
    [SerializeField]GameObject _objLineActived;
    [SerializeField]GameObject _objLineDeactive;

    public int layer;
    public void UpdateLine() {
        // The config row used is one above the serialized value: with layer = 2 both lookups below
        // read layer 3.
        int curLayer = layer + 1;
        FortuneHeraldLayerInfo preLayerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetByLayer(curLayer);
        FortuneHeraldLayerInfo curLayerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetByLayer(curLayer);
        // With no config row for that number, neither object is touched, so both keep whatever
        // state they had before.
        if (preLayerInfo == null || curLayerInfo == null) {
            return;
        }
		bool isUnlocked = SecretTerritoryPayload.Instance.IsLayerUnlocked(preLayerInfo.internalId);
        isUnlocked &= SecretTerritoryPayload.Instance.IsLayerUnlocked(curLayerInfo.internalId);
        NGUITools.SetActive(_objLineActived, isUnlocked);
        // The inactive object is shown in every case; only the active one depends on the unlock
        // check.
        NGUITools.SetActive(_objLineDeactive, true);
        if (isUnlocked)
        {
            Animation animation = _objLineActived.GetComponent<Animation>();
            if((bool)animation)
            {
                // Stopping before playing restarts the clip from its start on every refresh, even
                // when it is already running.
                animation.Stop();
                animation.Play();
            }
        }
    }
}
