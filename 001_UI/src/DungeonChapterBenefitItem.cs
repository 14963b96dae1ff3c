/*
 * Builds one chapter's benefit block: it hides the template row, resets the pool to clone it, then
 * adds one row per benefit pair to the grid and repositions the grid. An active chapter gets a
 * yellow heading and fully opaque rows, while an inactive one gets red and 0.6 alpha.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Unit for benefit, including a chapter name and a table of benefits
/// </summary>
public class DungeonChapterBenefitItem : MonoBehaviour 
{
	[SerializeField] private UILabel _labelChapterName;
	[SerializeField] private DungeonBenefitItem _benefitItem;
	[SerializeField] private UIGrid _grid;

	private GameObjectPool _benefitItemPool = new GameObjectPool();
	
	public void SetData(DungeonChapterInfo chapterInfo, bool actived)
	{
		_benefitItem.gameObject.SetActive(false);
		
		_benefitItemPool.Clear();
		_benefitItemPool.Initialize(_benefitItem.gameObject, gameObject);

		// With null info no rows are added and the chapter label keeps its previous text.
		if (chapterInfo != null)
		{
			// The chapter number is passed under parameter key "0" of the localized heading.
			var parm = new Dictionary<string, string>() { { "0", chapterInfo.chapter.ToString() } };
			
			var color = actived? ColorConstant.Yellow : ColorConstant.Red;
			_labelChapterName.text = ColorConstant.FormatWithColor(
				ScriptLocalization.GetWithPara(
					"dragon_knight_boost_complete_chapter", parm, true), color);
			
			var benefitPairs = chapterInfo.Benefits.GetBenefitsPairs(false);
			foreach (var benefitValuePair in benefitPairs)
			{
				DungeonBenefitItem newBenfit = _benefitItemPool.AddChild(_grid.gameObject).GetComponent<DungeonBenefitItem>();
				newBenfit.gameObject.SetActive(true);
				newBenfit.SetData(benefitValuePair, actived ? 1 : 0.6f);
			}	
		}
		
		// Runs even when chapterInfo is null.
		_grid.Reposition();
	}
}
