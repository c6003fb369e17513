using UnityEngine;

namespace TelbeLio
{
	// The class represents config for an IAP product.
	public class ProductConfig
	{
		public string ID_Default;
		public string ID_Android;
		public string ID_iOS;
		public string ID_macOS;
		public string ID_UWP;

		private string id;
		/// <summary>
		/// Copied from ID_Default on first read and re-copied while still null or empty. Once
		/// non-empty, later edits to ID_Default are not seen.
		/// </summary>
		public string ID {
			get {
				if (string.IsNullOrEmpty(id)) {
					InitID();
				}
				return id;
			}
		}

		/// <summary>
		/// The platform-specific ID fields play no part here.
		/// </summary>
		private void InitID() {
			id = ID_Default;
		}
	}

}
