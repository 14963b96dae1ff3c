// Stand-in for the Ixnelix SDK's store product: its id and price as the store lists it.
namespace Ixnelix
{
	public class IxnelixProduct
	{
		public string ProductId;
		public string Price;
		public string PriceCurrencyCode;
	}
}
