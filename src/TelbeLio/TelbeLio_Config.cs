/*
 * Defines in-app purchase settings and empty message types for purchase events; IAPConfig resolves
 * its AppID lazily from the default ID.
 */
namespace TelbeLio
{
	public class IAPConfig
	{
		public string AppID_Default = null;
		public string AppID_Android = null;
		public string AppID_iOS = null;
		public string AppID_macOS = null;
		public string AppID_UWP = null;

		private string id = null;

		public string AppID
		{
			get
			{
				// While id is null or empty, every read reruns InitID.
				if (string.IsNullOrEmpty(id))
				{
					InitID();
				}

				return id;
			}
		}

		private void InitID()
		{
			id = AppID_Default;
		}

		public ProductConfig[] Products = new ProductConfig[0];
	}

	public class OnPurchaseComplete
	{}

	public class OnPurchaseFailed
	{}

	public class OnPurchasesRestored
	{
		public bool Success;
	}

	public class OnIAPInitialized
	{}
}
