/*
 * Draws the connecting lines between the level cities of one layer: two short diagonal segments
 * for each gap between neighbours and one trailing segment after the last city. Lines come from a
 * pool and are released at the start of each SetData, so repeated calls reuse objects. The sprite
 * depends on whether the layer of the first level is upgraded.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionLines : MonoBehaviour
{
	[SerializeField]
	private Transform _rootLine;

	[SerializeField]
	private Transform _transLine;

	private GameObjectPool _poolLines = new GameObjectPool();

	private List<Transform> _lineList = new List<Transform>();

	public void SetData(float marginX, float marginY, List<ExpeditionMainInfo> levelInfoList)
	{
		for (int i = 0; i < _lineList.Count; i++)
		{
			GameObject go = _lineList[i].gameObject;
			_poolLines.Release(go);
		}
		_lineList.Clear();
		_transLine.gameObject.SetActive(value: false);
		_poolLines.Initialize(_transLine.gameObject, _rootLine.gameObject);
		// levelInfoList must hold at least one level, and the first entry's layer decides the
		// sprite for every line.
		long layerID = levelInfoList[0].LayerID;
		bool lineUpgraded = ExpeditionManager.Instance.GetLayerState(layerID) == DB.ExpeditionData.LayerState.Upgraded;
		for (int j = 0; j < levelInfoList.Count - 1; j++)
		{
			ExpeditionMainInfo expeditionMainInfo = levelInfoList[j];
			ExpeditionMainInfo expeditionMainInfo2 = levelInfoList[j + 1];
			Transform transform = AddLine(lineUpgraded);
			Transform transform2 = AddLine(lineUpgraded);
			// The two segments sit at a quarter and three quarters of the gap; for example,
			// marginX 200 and j = 1 give x = 250 and 350. Whether a level's Y is 0 sets whether
			// the segment next to it sits at plus or minus a quarter of marginY. The Y of both
			// levels sets the two 45-degree tilts.
			float x = marginX * 0.25f + j * marginX;
			float x2 = marginX * 0.75f + j * marginX;
			float y = 0f;
			float y2 = 0f;
			float z = 0f;
			float z2 = 0f;
			if (expeditionMainInfo.Y == 0L)
			{
				if (expeditionMainInfo2.Y == 0L)
				{
					y = (y2 = 0.25f * marginY);
					z = -45f;
					z2 = 45f;
				}
				else
				{
					y = 0.25f * marginY;
					y2 = -0.25f * marginY;
					z = (z2 = -45f);
				}
			}
			else if (expeditionMainInfo2.Y == 0L)
			{
				y = -0.25f * marginY;
				y2 = 0.25f * marginY;
				z = (z2 = 45f);
			}
			else
			{
				y = (y2 = -0.25f * marginY);
				z = 45f;
				z2 = -45f;
			}
			transform.localPosition = new Vector3(x, y, 0f);
			transform.localEulerAngles = new Vector3(0f, 0f, z);
			transform2.localPosition = new Vector3(x2, y2, 0f);
			transform2.localEulerAngles = new Vector3(0f, 0f, z2);
		}
		ExpeditionMainInfo expeditionMainInfo3 = levelInfoList[levelInfoList.Count - 1];
		Transform transform3 = AddLine(lineUpgraded);
		float x3;
		float y3;
		float z3;
		if (expeditionMainInfo3.Y == 0L)
		{
			// The trailing segment sits a quarter gap past the last city; for example, 4 levels
			// with marginX 200 give x = 650.
			x3 = marginX * 0.25f + (levelInfoList.Count - 1) * marginX;
			y3 = 0.25f * marginY;
			z3 = -45f;
		}
		else
		{
			x3 = marginX * 0.25f + (levelInfoList.Count - 1) * marginX;
			y3 = -0.25f * marginY;
			z3 = 45f;
		}
		transform3.localPosition = new Vector3(x3, y3, 0f);
		transform3.localEulerAngles = new Vector3(0f, 0f, z3);
	}

	private Transform AddLine(bool upgraded)
	{
		Transform transform = _poolLines.AddChild(_rootLine.gameObject).transform;
		transform.gameObject.SetActive(value: true);
		transform.GetComponent<UISprite>().spriteName = ((!upgraded) ? "expedition_line_1" : "expedition_line_2");
		_lineList.Add(transform);
		return transform;
	}

	private bool CheckPassed(ExpeditionMainInfo levelInfo)
	{
		return ExpeditionManager.Instance.CurrentLevel == levelInfo || ExpeditionManager.Instance.CheckLevelPassed(levelInfo.internalId);
	}
}
