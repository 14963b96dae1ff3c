/*
 * Opening with a Parameter stores its package and shows the group's translated name. The buy
 * button then buys that stored package by its product id, package id and group id.
 */
using UI;

/// <summary>
/// 推荐礼包界面：显示打开时给的礼包（名字），购买走IAPStorePackagePayload.BuyProduct。
/// </summary>
public class IAPRecommendedPackageDialog : Dialog
{
	public UILabel nameLabel;

	private IAPStorePackage _package;

	public class Parameter : DialogParameter
	{
		public IAPStorePackage package;
		public bool fixPackage;
		public bool isFromFirstLoading;
	}

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		_package = param != null ? param.package : null;
		if (_package != null && _package.group != null)
		{
			nameLabel.text = Utils.XLAT(_package.group.name);
		}
	}

	public void OnClickBuyBtn()
	{
		// A click before any package was given does nothing.
		if (_package != null)
		{
			IAPStorePackagePayload.Instance.BuyProduct(_package.package.productId, _package.id, _package.group_id);
		}
	}
}
