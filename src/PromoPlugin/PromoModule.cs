using UnityEngine;

namespace PromoPlugin
{
	/// <summary>
	/// Holds the publisher's store alias for the promo buttons. The first instance is kept across
	/// scene loads.
	/// </summary>
	public class PromoModule : MonoBehaviour
	{
		public static PromoModule Instance = null;

		/// <summary>
		/// When true, the promo code writes its request errors and skipped batches to the log.
		/// </summary>
		public static bool debug = false;

		[Tooltip("Publisher name as the stores know it")]
		public string publisher;

		void Awake()
		{
			if (!PromoModule.Instance)
			{
				PromoModule.Instance = this;
				DontDestroyOnLoad(gameObject);
			}
		}

		public string GetPublisher()
		{
			return publisher;
		}
	}
}
