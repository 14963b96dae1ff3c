/*
 * Draws the banner over monster tiles, using sizes and names from the Alliance1v1Monster config.
 * It shows the monster's name, an optional HP bar, and a circle placed beside the name. UpdateUI
 * rebuilds only when the tile's type, resource id or value differs from the copies cached in
 * fields, and then it sets m_UpdateAnchor. The next Update reads that flag to line the circle up
 * with the rendered name, and it moves GveCamp banners down once. OnFinalize resets the cache and
 * flags so that a reused banner rebuilds on its next UpdateUI.
 */
using UnityEngine;
using I2.Loc;

public class AvaMonsterBanner : SpriteBanner
{
    // Fields ...
    public Transform m_RootNode;
    public UISpriteMesh m_Circle;
    public UIProgressBar monsterHPBar;
    public UILabel  monsterHP;

    TileType m_TileType;
    long m_ResourceId;
    long m_Value;
    /// <summary>
    /// Set by UpdateUI and cleared by the next Update. Each rebuild therefore repositions the
    /// circle one time.
    /// </summary>
    bool m_UpdateAnchor;
    bool m_CampOffsetApplied;


    public float Y_OFFSET = 40f;

    //----------------------------------------
    public override void OnFinalize()
    {
        base.OnFinalize();
        m_TileType = TileType.None;
        m_ResourceId = 0;
        m_Value = 0;
        m_UpdateAnchor = false;
        m_CampOffsetApplied = false;
    }

    public override void UpdateUI(TileData tile)
    {
        base.UpdateUI(tile);
        
        // Change check: refreshing with the same type, resource id and value leaves the layout,
        // name and HP bar as they were.
        if (m_TileType != tile.TileType || m_ResourceId != tile.ResourceId || m_Value != tile.Value)
        {
            m_TileType = tile.TileType;
            m_ResourceId = tile.ResourceId;
            m_Value = tile.Value;
            
            if (tile.TileType == TileType.AVAMonster)
            {
                Alliance1v1MonsterInfo data = ConfigManager.inst.DB_Alliance1v1Monster.Get(tile.ResourceId);
                if (data != null)
                {
                    var mapData = MapUtils.GetMapData(GameEngine.Instance.CurrentGameMode);
                    // Lowers the root by one tile height for each tile of size above one, plus
                    // Y_OFFSET. For example, size 3 with 64 px per tile in y gives y = -(2 * 64) -
                    // 40 = -168.
                    m_RootNode.transform.localPosition = new Vector3(0f, -(data.size - 1) * mapData.PixelsPerTile.y - Y_OFFSET, 0f);    
                    Name = ScriptLocalization.Get(data.LocName);
                    // Only config types below 3 show the HP bar. Every other type, and every
                    // non-monster tile, hides it.
                    if (data.type < 3)
                    {
                        monsterHPBar.gameObject.SetActive(true);
                        // Ratio of the tile value to unitValue1. At 375 of 1000 the ratio is
                        // 0.375, then 0.375 * 10000 = 3750, truncated and divided by 100 gives
                        // "37.5%". An exact match skips the math and prints "100%".
                        var ecampHurtPercents = (float)tile.Value / data.unitValue1;
                        if (tile.Value == data.unitValue1)
                        {
                            monsterHP.text = "100%";
                        }
                        else
                        {
                            monsterHP.text = (System.Math.Truncate(ecampHurtPercents * 10000) / 100)+ "%";
                        }
                        monsterHPBar.value = ecampHurtPercents;
                        
                    }
                    else
                    {
                         monsterHPBar.gameObject.SetActive(false);
                    }
                }
                else
                {
                    D.Error("Bad world encounter data! " + tile.Location);
                }
                
            }
            else
            {
                monsterHPBar.gameObject.SetActive(false);
            }
            // The circle is placed in Update rather than here, so it reads the name renderer's
            // bounds after Name has been set above.
            m_UpdateAnchor = true;

        }
    }

    private void Update()
    {
        if (m_UpdateAnchor)
        {
            m_UpdateAnchor = false;
            
            if (m_NameRenderer)
            {
                // Takes the left edge of the name's world bounds at their vertical centre and
                // converts that point into the name label's local space. It then steps left by
                // half the circle's width and uses the result as the circle's local position.
                Bounds bounds = m_NameRenderer.bounds;
                Vector3 min = new Vector3(bounds.min.x,bounds.center.y,bounds.center.z);
                min = m_NameLabel.transform.InverseTransformPoint(min);
                min.x -= 0.5f * m_Circle.width;
                m_Circle.transform.localPosition = min;
            }

            if(m_TileType == TileType.GveCamp && !m_CampOffsetApplied)
            {
                // This shift is relative and runs once per use, so repeated refreshes leave a
                // GveCamp banner in place.
                m_CampOffsetApplied = true;
                Vector3 pos = transform.localPosition;
                pos.y -= 80f;
                transform.localPosition = pos;
            }

        }

    }
}
