// Stand-in for the Ixnelix SDK's payment wrapper base (Ixnelix.Abstract): what a store bridge that
// the game writes for a platform implements.
namespace Ixnelix.Abstract
{
	public abstract class BasePaymentWrapper
	{
		public abstract void SetGameObject (string gameObjectName);
		public abstract void SetCurrencyWhitelist (string whitelist);
		public abstract bool CanMakePurchases ();
		public abstract void StartHelper ();
		public abstract void Buy (string productId, string throughCargo);
		public abstract void Buy (string productId, string serverId, string throughCargo);
		public abstract void RestoreIAPCompletedTransactions ();
		public abstract bool GetSubsRenewing (string productId);
		public abstract bool CanCheckSubs ();
	}
}
