using System.Collections.Generic;

namespace Siemens.Automation.CompatibilityCheck.InfoBase
{
	/// <summary>
	/// Product lines of the information base. Each line is a <see cref="ProductInfoList">ProductInfoList</see> whose ids are
	/// regular expressions and whose display options are substitution patterns applied to a matching id.
	/// </summary>
	public sealed class ProductLines : List<ProductInfoList>
	{
		/// <summary>
		/// Gets the product line containing the given product id.
		/// </summary>
		/// <param name="id">Product id to be located.</param>
		/// <returns>The first product line with an item matching the id; null if no line matches.</returns>
		internal ProductInfoList LocateProductLine(string id)
		{
			foreach (ProductInfoList productLine in this)
			{
				if (productLine.ContainsItemsMatchingToId(id))
					return productLine;
			}

			return null;
		}

		/// <summary>
		/// Gets the product line containing the given product id and its item for that id.
		/// </summary>
		/// <param name="id">Product id to be located.</param>
		/// <param name="productLine">The product line containing the id; null if no line matches.</param>
		/// <param name="productLineItem">The line's item for the id with completed display options; null if no line matches.</param>
		internal void LocateProductInfo(string id, out ProductInfoList productLine, out ProductInfo productLineItem)
		{
			productLine = LocateProductLine(id);
			productLineItem = productLine == null ? null : productLine.GetItemMatchingToId(id);
		}

		/// <summary>
		/// Checks if some product line contains the given product id.
		/// </summary>
		/// <param name="id">Product id to be checked.</param>
		/// <returns>True: the product is known. False: no product line contains it.</returns>
		internal bool IsKnown(string id)
		{
			return LocateProductLine(id) != null;
		}

		/// <summary>
		/// Gets the product info of the given id with the display options of its product line.
		/// </summary>
		/// <param name="id">Product id to be looked up.</param>
		/// <returns>The line's item for the id; a product info of the bare id if no line knows it.</returns>
		internal ProductInfo GetKnownProductInfo(string id)
		{
			ProductInfoList productLine;
			ProductInfo productLineItem;
			LocateProductInfo(id, out productLine, out productLineItem);
			return productLineItem ?? new ProductInfo(id, null, null);
		}
	}
}
