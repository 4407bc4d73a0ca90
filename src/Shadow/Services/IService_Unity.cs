using System;
using System.Collections.Generic;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// Unity's in-app purchasing and analytics.
	/// </summary>
	public abstract class IService_Unity
	{
		private static IService_Unity _instance;

		public static IService_Unity instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Service_Unity();
				}
				return _instance;
			}
		}

		public bool isInitialized { get; protected set; }

		public Action<bool> onInitialized = result => { };
		/// <summary>A bought product's content: the currency and its amount.</summary>
		public Action<string, int> onPurchaseProduct = (type, amount) => { };
		/// <summary>A purchase ended: the product's short name and whether it was paid.</summary>
		public Action<string, bool> onPurchaseProcessingComplete = (shortName, success) => { };

		public abstract void Initialize(IEnumerable<ModelItem_Product> products);
		public abstract void Buy(ModelItem_Product product);
		public abstract void RestoreProducts();
		public abstract void CustomEvent(string eventName, IDictionary<string, object> eventData);
	}
}
