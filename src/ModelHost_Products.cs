/*
 * Product host that attaches store products to the catalogue items loaded from its resource.
 */
using UnityEngine;
using RUSShadow;
using UnityEngine.Purchasing;

namespace LorvoTix
{
	namespace Shadow
	{
	public class ModelHost_Products : ModelHost<ModelHost_Products, ModelItem_Product>
	{
		#region Instantiate/Constructors -/
		public ModelHost_Products() : base() { }
		#endregion

			#region Methods -/
			public void InitializeProduct(Product product)
		{
				// Matched by the store definition id; products with no item of that ID are
				// ignored.
				ModelItem_Product item = GetItem(product.definition.id);
				if (item != null)
				{
					item.InitializeProduct(product);
				}
		}

			#endregion
		}
	}
}
