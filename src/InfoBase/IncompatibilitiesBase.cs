using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Automation.CompatibilityCheck.InfoBase
{
	/// <summary>
	/// Information base created for internal use. Not intended for general use.
	/// The class therefore implements the interface without any inheritance allowing for later refactoring.
	/// </summary>
	public abstract class IncompatibilitiesBase : IncompatibilityResources, IIncompatibilities
	{
		/// <summary>
		/// Symmetric lookup table: id1 -&gt; id2 -&gt; incompatibility, with every entry stored
		/// under both orders.
		/// </summary>
		private readonly Dictionary<string, Dictionary<string, Incompatibility>> m_PreparedIncompatibilities;

		private ProductLines m_ProductLines;

		// -------------------
		// Constructor
		// -------------------

		/// <summary>
		/// Constructs a new instance of <see cref="IncompatibilitiesBase">IncompatibilitiesBase</see> initializing all internal databases.
		/// </summary>
		/// <param name="cultureInfo">Selects the text resource for this <see cref="System.Globalization.CultureInfo">CultureInfo</see>.
		/// Pass null for user preferred settings (thread based). Pass <see cref="System.Globalization.CultureInfo.InstalledUICulture">CultureInfo.InstalledUICulture</see>
		/// for operating system preferred settings. This is important on custom applications.</param>
		internal IncompatibilitiesBase(CultureInfo cultureInfo)
			: this(cultureInfo, new Dictionary<string, Dictionary<string, Incompatibility>>())
		{
		}

		private IncompatibilitiesBase(
				CultureInfo cultureInfo,
				Dictionary<string, Dictionary<string, Incompatibility>> preparedIncompatibilities)
			: base(cultureInfo)
		{
			m_PreparedIncompatibilities = preparedIncompatibilities;
		}

		// -------------------------
		// IIncompatibilities Implementation
		// -------------------------

		/// <summary>
		/// Gets an <see cref="Incompatibility">Incompatibility</see>, regardless if they are installED or to be installED.
		/// </summary>
		/// <param name="product1">Information about the first product</param>
		/// <param name="product2">Information about the second product</param>
		/// <returns>Null if no compatibility issue is known. Otherwise this class returns the strictest finding.
		/// On unknownness the unknown product is reported first. Display options may be completed internally from knowledge base.</returns>
		public Incompatibility Incompatibility(ProductInfo product1, ProductInfo product2)
		{
			// Remove incomparable things right upfront!

			if (product1 == null)
				return null;

			if (product2 == null)
				return null;

			// A known incompatibility has precedence over unknownness. The stored instance stays
			// unchanged; a copy of it is returned with the given products and completed display
			// options.
			Incompatibility incompatibility = SelectSingleIncompatibility(product1.Id, product2.Id);
			if (incompatibility != null)
				return new Incompatibility(incompatibility.Reaction, incompatibility.DisplayMessage, ImportInfoBaseDisplayOptions(product1), ImportInfoBaseDisplayOptions(product2));
			
			// Unknownness is reported only when no incompatibility matched.
			bool product1IsUnknown = !ProductLines.IsKnown(product1.Id);
			bool product2IsUnknown = !ProductLines.IsKnown(product2.Id);
			if (product1IsUnknown || product2IsUnknown)
			{
				string displayMessage = UnknownProductDisplayMessage();
				// The unknown product is put first; when both are unknown both are kept, otherwise
				// the second slot is null.
				if (!product1IsUnknown)
				{
					product1 = product2;
					product2 = null;
				}
				else if (!product2IsUnknown)
					product2 = null;

				return new Incompatibility(Reaction.UnknownProduct, displayMessage, product1, product2);
			}

			return null;
		}

		/// <summary>
		/// Adds an incompatibility of specified reaction to the internal databases. Note that it is forbidden to change or restrict any incompatibility on older product versions
		/// in the InfoBase but to mention all such incompatibilities for the newer product versions, i.e. the InfoBase must grow and never be shortened.
		/// </summary>
		/// <param name="incompatibility"><see cref="Incompatibility">Incompatibility</see> to be added.</param>
		/// <remarks>Entries in the InfoBase constructed using this method will be strictly rejected if they are less strict than existing entries.
		/// <para>UnknownProduct implies that a product is missing in the system that is mentioned in the InfoBase. It is therefore sensed as the strictest reaction.
		/// This class can not handle that any products should be missing (=UnkownProduct). Such a detection must be carried out on application level using
		/// a <see cref="System.IO.FileInfo">FileInfo</see> or any other principle of detection.</para></remarks>
		protected internal void Add(Incompatibility incompatibility)
		{
			if (incompatibility == null)
				return;

			string id1 = incompatibility.ProductId1;
			string id2 = incompatibility.ProductId2;

			Dictionary<string, Incompatibility> incompatibilityList;
			if (m_PreparedIncompatibilities.ContainsKey(id1))
				incompatibilityList = m_PreparedIncompatibilities[id1];
			else
			{
				incompatibilityList = new Dictionary<string, Incompatibility>();
				m_PreparedIncompatibilities[id1] = incompatibilityList;
			}
			if (!m_PreparedIncompatibilities.ContainsKey(id2))
				m_PreparedIncompatibilities[id2] = new Dictionary<string, Incompatibility>();
			// An existing entry is kept unless the new one is strictly stricter (lower value); an
			// equal reaction does not replace it.
			if (incompatibilityList.ContainsKey(id2) && incompatibility.Reaction >= incompatibilityList[id2].Reaction)
				return;		// Compatibility issues are reduced in time!

			// Stored under both orders so lookups work regardless of product order.
			m_PreparedIncompatibilities[id1][id2] = incompatibility;
			m_PreparedIncompatibilities[id2][id1] = incompatibility;
		}

		/// <summary>
		/// Sets all products that are not related to incompatibility issues. Unknownness issues may be related and thus
		/// be reported here if the PrefetchGate gets an id that is not mentioned in the productLines.
		/// </summary>
		/// <param name="productLines"><see cref="ProductLines">Product lines</see> that shall be detected unrelated to any incompatibility
		/// initially when this InfoBase is created.</param>
		protected void SetProductLines(ProductLines productLines)
		{
			m_ProductLines = productLines;
		}

		/// <summary>
		/// Gets the InfoBase product lines that is an <see cref="ProductInfo">ProductInfo</see> list.
		/// </summary>
		internal ProductLines ProductLines
		{
			get { return m_ProductLines; }
		}

		// -------------------------
		// Implementation
		// -------------------------

		private ProductInfo ImportInfoBaseDisplayOptions(ProductInfo productInfo)
		{
			// Display text from the caller wins; only a product with neither name nor version gets
			// the knowledge base entry for its id.
			if (!string.IsNullOrEmpty(productInfo.DisplayName) || !string.IsNullOrEmpty(productInfo.DisplayVersion))
				return productInfo;
			return ProductLines.GetKnownProductInfo(productInfo.Id);
		}

		private Incompatibility SelectSingleIncompatibility(string id1, string id2)
		{
			IList<Incompatibility> collectedIncompatibilities = FilterIncompatibilities(id1, id2);
			switch (collectedIncompatibilities.Count)
			{
				case 0:
					return null;
				case 1:
					return collectedIncompatibilities[0];
				default:
					// Check strictness
					for (int outerIndex = collectedIncompatibilities.Count - 1; outerIndex > 0; outerIndex--)
					{
						for (int innerIndex = outerIndex - 1; innerIndex >= 0; innerIndex--)
						{
							int comparison = StrictnessComparison(collectedIncompatibilities[outerIndex], collectedIncompatibilities[innerIndex]);
							if (comparison == -1)
							{
								collectedIncompatibilities.RemoveAt(innerIndex);
								// Removing an item below outerIndex shifts the current item down
								// one place.
								outerIndex--;
							}
							else if (comparison == 1)
							{
								collectedIncompatibilities.RemoveAt(outerIndex);
								break;
							}
						}
					}
					// Reaction has value, but no longer strictness order.
					Incompatibility finalIncompatibility = collectedIncompatibilities[0];
					for (int index = 1; index < collectedIncompatibilities.Count; index++)
					{
						Incompatibility item = collectedIncompatibilities[index];
						if (item.Reaction < finalIncompatibility.Reaction)
							finalIncompatibility = item;
					}
					return finalIncompatibility;
			}
		}

		/// <summary>
		/// Returns -1 when incompatibility1 is at least as specific in both ids, 1 for the reverse,
		/// and 0 when they differ in direction or are unrelated.
		/// </summary>
		private static int StrictnessComparison(Incompatibility incompatibility1, Incompatibility incompatibility2)
		{
			// Determine whether the more specific id is an element of the more general one or the contrary
			int firstComparison = StartsWithComparison(incompatibility1.ProductId1, incompatibility2.ProductId1);
			int secondComparison = StartsWithComparison(incompatibility1.ProductId2, incompatibility2.ProductId2);
			if (firstComparison == -1)
			{
				if (secondComparison != 1)
					return -1;

				return 0;
			}
			if (firstComparison == 1)
			{
				if (secondComparison != -1)
					return 1;

				return 0;
			}
			return secondComparison;
		}

		/// <summary>
		/// -1 means string1 is the more specific (longer prefix match): "A_V14_SP1" against "A_V14"
		/// gives -1. An empty or null string is the most general.
		/// </summary>
		private static int StartsWithComparison(string string1, string string2)
		{
			if (string1 == string2)
				return 0;
			if (string.IsNullOrEmpty(string2))
				return -1;
			if (string.IsNullOrEmpty(string1))
				return 1;
			if (string1.StartsWith(string2))
				return -1;
			if (string2.StartsWith(string1))
				return 1;
			return 0;
		}

		/// <summary>
		/// Stored ids are prefixes, so "A_V14" covers "A_V14_SP1". Every prefix pair found is
		/// collected, and SelectSingleIncompatibility then picks one.
		/// </summary>
		private IList<Incompatibility> FilterIncompatibilities(string id1, string id2)
		{
			var collectedIncompatibilities = new List<Incompatibility>(1);
			foreach (KeyValuePair<string, Dictionary<string, Incompatibility>> outerPair in m_PreparedIncompatibilities)
			{
				// The comparison is culture-sensitive StartsWith; an empty key matches every id.
				if (!id1.StartsWith(outerPair.Key))
					continue;

				foreach (KeyValuePair<string, Incompatibility> innerPair in outerPair.Value)
				{
					if (id2.StartsWith(innerPair.Key))
						collectedIncompatibilities.Add(innerPair.Value);
				}
			}

			return collectedIncompatibilities;
		}
	}
}
