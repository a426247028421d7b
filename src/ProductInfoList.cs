using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using InfoBaseProductLines = Siemens.Automation.CompatibilityCheck.InfoBase.ProductLines;

namespace Siemens.Automation.CompatibilityCheck
{
	/// <summary>
	/// A <see cref="List{T}">List&lt;<see cref="ProductInfo">ProductInfo</see>&gt;</see> on the level of productId,
	/// that contains methods to set and get the content of the list with consideration of product lines
	/// and with a delegate interface instead of interfaces without general use for product lines and productIds.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ProductInfoList : List<ProductInfo>, ICloneable
	{
		/// <summary>
		/// Delegate type of a name comparison.
		/// </summary>
		/// <param name="pattern"><see cref="Regex">Regular expression</see> defining a productId or its end on the left side
		/// of a comparison, the right side of which is the expression given to identify the right overload to delegate.</param>
		/// <returns>True if the parameters suit the delegate's purpose; Otherwise false.</returns>
		private delegate bool IsMatch(string pattern);

		/// <summary>
		/// Checks if some <see cref="ProductInfo">ProductInfo</see> in this list is a product line containing the given product id.
		/// </summary>
		/// <param name="id">Product id that this ProductInfo list may contain.</param>
		/// <returns>True: It contains the given product id. False: It does not contain the given string.</returns>
		internal bool ContainsItemsMatchingToId(string id)
		{
			return ContainsMatchingId(
				delegate (string idFromList)
			{
				// A new Regex is built for every list item on every call; an invalid pattern in
				// the list throws ArgumentException.
				return new Regex(idFromList).IsMatch(id);
			});
		}

		/// <summary>
		/// Checks if some <see cref="ProductInfo">ProductInfo</see> in this list is equal to the given product id.
		/// </summary>
		/// <param name="id">Product id that this ProductInfo list may contain.</param>
		/// <returns>True: It contains the given product id. False: It does not contain the given string.</returns>
		internal bool ContainsId(string id)
		{
			// Exact ordinal comparison. A null id throws NullReferenceException.
			return ContainsMatchingId(id.Equals);
		}

		private bool ContainsMatchingId(IsMatch isMatching)
		{
			foreach (ProductInfo productInfo in this)
			{
				if (isMatching(productInfo.Id))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the <see cref="ProductInfo">ProductInfo</see> that is a product line containing the given id.
		/// The display options of the returned productInfo are derived from the matching product line entry.
		/// </summary>
		/// <param name="id">Product id that the returned productInfo may contain.</param>
		/// <returns>All <see cref="ProductInfo">ProductInfo</see>s of the productLine with completed display options.</returns>
		internal ProductInfo GetItemMatchingToId(string id)
		{
			foreach (ProductInfo productInfo in this)
			{
				// The first item whose pattern matches wins, so list order decides between
				// overlapping patterns.
				Regex regex = new Regex(productInfo.Id);
				if (!regex.Match(id).Success)
					continue;

				string productDisplayName = productInfo.DisplayName;
				// The display text is a substitution pattern applied to the id: pattern
				// "^X_(\d+)$", display name "Product $1" and id "X_14" give "Product 14". A null
				// display text stays null.
				string nameForDisplay = productDisplayName == null ? null : regex.Replace(id, productDisplayName);
				string productDisplayVersion = productInfo.DisplayVersion;
				string versionForDisplay = productDisplayVersion == null ? null : regex.Replace(id, productDisplayVersion);

				return new ProductInfo(
					id,
					nameForDisplay,
					versionForDisplay);
			}

			return null;
		}

		/// <summary>
		/// Gets the <see cref="ProductInfo">ProductInfo</see> having exactly the product id as key 'index'.
		/// </summary>
		/// <param name="id">Identifier of the returned productInfo.</param>
		/// <returns><see cref="ProductInfo">ProductInfo</see> referred by <see cref="string">id</see>.</returns>
		internal ProductInfo this[string id]
		{
			get
			{
				foreach (ProductInfo productInfo in this)
				{
					// Exact lookup; a null id throws NullReferenceException.
					if (id.Equals(productInfo.Id))
						return productInfo;
				}

				return null;
			}
		}

		/// <summary>
		/// Removes all <see cref="ProductInfo">ProductInfos</see> specified in a collection.
		/// </summary>
		/// <param name="productInfos">ProductInfo list containing <see cref="ProductInfo">ProductInfos</see>.</param>
		/// <param name="productLines">ProductInfos that are mentioned here are to be removed including other versions or
		/// respective upgraded versions.</param>
		internal void RemoveAll(ProductInfoList productInfos, InfoBaseProductLines productLines)
		{
			foreach (ProductInfo productInfo in productInfos)
				Remove(productInfo, productLines);
		}

		/// <summary>
		/// Removes all <see cref="ProductInfo">ProductInfos</see> specified in a collection and adds the new versions.
		/// </summary>
		/// <param name="productInfos">ProductInfo list containing <see cref="ProductInfo">ProductInfos</see>.</param>
		/// <param name="productLines">Though there's an entry already <see cref="ProductInfo">ProductInfos</see>
		/// that have online state can not be a replacement.</param>
		internal void UpgradeAll(ProductInfoList productInfos, InfoBaseProductLines productLines)
		{
			foreach (ProductInfo productInfo in productInfos)
				Upgrade(productInfo, productLines);
		}

		/// <summary>
		/// Removes all <see cref="ProductInfo">ProductInfos</see> contained by the given ProductInfo list that is a product line containing the given product id including other versions or
		/// respective upgraded versions.
		/// </summary>
		/// <param name="productInfo">ProductInfo to be removed.</param>
		/// <param name="productLines">Product lines and its display options.</param>
		internal void Remove(ProductInfo productInfo, InfoBaseProductLines productLines)
		{
			// Without a product line the item is removed by value equality, so a differing display
			// name or version prevents removal.
			ProductInfoList productLine = productLines.LocateProductLine(productInfo.Id);
			if (productLine == null)
			{
				base.Remove(productInfo);
				return;
			}

			// Only the last item matching the product line is removed, even if several match.
			for (int matchedItemIndex = Count - 1; matchedItemIndex >= 0; --matchedItemIndex)
			{
				if (!productLine.ContainsItemsMatchingToId(this[matchedItemIndex].Id))
					continue;

				RemoveAt(matchedItemIndex);
				return;
			}
		}

		/// <summary>
		/// Removes all <see cref="ProductInfo">ProductInfos</see> contained by the given ProductInfo list that is a product line containing the given product id including other versions or
		/// respective upgraded versions and adds the new versions.
		/// </summary>
		/// <param name="productInfo">ProductInfo to be updated.</param>
		/// <param name="productLines">Product lines and its display options.</param>
		internal void Upgrade(ProductInfo productInfo, InfoBaseProductLines productLines)
		{
			ProductInfoList productLine;
			ProductInfo productLineItem;
			productLines.LocateProductInfo(productInfo.Id, out productLine, out productLineItem);

			// Walks from the end and removes every other member of the same product line until the
			// item with the same id is found; if it is found, the method returns without adding
			// anything.
			for (int index = Count - 1; index >= 0; --index)
			{
				string id = this[index].Id;
				if (productInfo.Id.Equals(id))			// We reached the productInfo to upgrade. Editions beyond are irrelevant, the sorting criterion ensures this.
					return;

				// With no product line known for the id, nothing is removed and the product is
				// only appended.
				if (productLine != null && productLine.ContainsItemsMatchingToId(id))
					RemoveAt(index);
			}

			// Name and version are taken from the product line entry only when the incoming item
			// has neither and the entry has at least one.
			if (productLineItem != null && string.IsNullOrEmpty(productInfo.DisplayName) && string.IsNullOrEmpty(productInfo.DisplayVersion))
			{
				if (!string.IsNullOrEmpty(productLineItem.DisplayName) || !string.IsNullOrEmpty(productLineItem.DisplayVersion))
					productInfo = new ProductInfo(productInfo.Id, productLineItem.DisplayName, productLineItem.DisplayVersion);
			}

			Add(productInfo);
		}

		/// <summary>
		/// Adds a new <see cref="ProductInfo">ProductInfo</see> to this list. The product info will have no marketing names.
		/// </summary>
		/// <param name="id">Product id of the product to be added.</param>
		internal void Add(string id)
		{
			Add(new ProductInfo(id, null, null));
		}

		/// <summary>
		/// Remove all occurrences of <see cref="ProductInfo">ProductInfos</see> contained in this list
		/// that are contained by the given collection.
		/// </summary>
		/// <param name="collection"><see cref="ProductInfo">ProductInfos</see> to be removed.</param>
		protected void RemoveAllMatches(ProductInfoList collection)
		{
			// Iterates backwards so RemoveAt does not shift indices that are still to be visited.
			for (int index = Count - 1; index >= 0; --index)
			{
				// A null collection removes nothing.
				if (collection != null && collection.ContainsItemsMatchingToId(this[index].Id))
					RemoveAt(index);
			}
		}

		/// <summary>
		/// Makes a deep copy of the <see cref="ProductInfoList">ProductInfoList</see>.
		/// </summary>
		/// <returns>Copy of the productInfoList.</returns>
		public object Clone()
		{
			// The new list holds the same ProductInfo references; they are not cloned.
			var clone = new ProductInfoList();
			foreach (ProductInfo productInfo in this)
				clone.Add(productInfo);
			return clone;
		}
	}
}
