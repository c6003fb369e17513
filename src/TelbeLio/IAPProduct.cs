/*
 * Holds one in-app purchase product. The constructor sets all seven values once, and the private
 * setters allow no change from outside. Both the display price string with its currency code and
 * the numeric price are kept.
 */
namespace TelbeLio
{
	public class IAPProduct : IIAPProduct
	{
		public string ShortID {
			get;
			private set;
		}
		public string FullID { 
			get; 
			private set; 
		}

		public string Title {
			get;
			private set;
		}

		public string Description {
			get;
			private set;
		}

		public string PriceString {
			get;
			private set;
		}

		public string CurrencyCode {
			get;
			private set;
		}

		public decimal Price {
			get;
			private set;
		}

        public IAPProduct(string shortID, string fullID, string title, string description, string priceString, string currencyCode, decimal price)
        {
			ShortID = shortID;
			FullID = fullID;
			Title = title;
			Description = description;
			PriceString = priceString;
			CurrencyCode = currencyCode;
			Price = price;
		}
	}

}
