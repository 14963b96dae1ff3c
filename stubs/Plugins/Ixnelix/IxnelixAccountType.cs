// Stand-in for the Ixnelix SDK's account types: the third-party accounts a game account can be bound to.
namespace Ixnelix
{
	public enum IxnelixAccountType
	{
		FPAccountTypeFacebook,
		FPAccountTypeGameCenter,
		FPAccountTypeGooglePlus,
		FPAccountTypeVK,
		FPAccountTypeWechat,
		FPAccountTypeTalsaVio,
	}
}
