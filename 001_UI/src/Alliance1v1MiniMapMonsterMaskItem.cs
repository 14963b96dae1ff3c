/*
 * A minimap monster marker. SetData hides every variant object, then shows the one picked by the
 * monster's configured type. A click jumps the map to the stored coordinate and closes the top
 * popup.
 */
using DB;
using UI;

public class Alliance1v1MiniMapMonsterMaskItem : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject[] GoMonsterList;

    private long _monsterID;
    private Coordinate _coordinate;

    public void SetData(long monsterID, Coordinate coordinate)
    {
        _monsterID = monsterID;
        _coordinate = coordinate;

        for (int i = 0; i < GoMonsterList.Length; i++)
        {
            GoMonsterList[i].SetActive(false);
        }

        Alliance1v1MonsterInfo monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(monsterID);
        // The type minus 3 picks the slot: type 3 shows GoMonsterList[0] and type 4 shows [1]. A
        // type outside the list leaves every variant hidden.
        long index = monsterInfo.type - 3;

        if (0 <= index && index < GoMonsterList.Length)
        {
            GoMonsterList[index].SetActive(true);
        }
    }


    public void OnClicked()
    {
        PVPSystem.Instance.Map.GotoLocation(_coordinate, false);

        UIManager.inst.CloseTopPopup(null);
    }
}
