using System;
using XmlReader = System.Xml.XmlReader;

namespace Siemens.Automation.CompatibilityCheck
{
	/// <summary>
	/// Contains information about a single product that is either installed or used as criteria.
	/// </summary>
	public sealed class ProductInfo : ICloneable, IEquatable<ProductInfo>
	{
		private readonly string m_Id;
		private readonly string m_DisplayName;
		private readonly string m_DisplayVersion;

		/// <summary>
		/// Constructs an instance of <see cref="ProductInfo">ProductInfo</see> using the given parameters.
		/// </summary>
		/// <param name="id">Product identifier.</param>
		/// <param name="displayName">Name displayed in productInfo lists and messages.</param>
		/// <param name="displayVersion">Version displayed in productInfo lists and messages.</param>
		internal ProductInfo(string id, string displayName, string displayVersion)
		{
			m_Id = id;
			m_DisplayName = displayName;
			m_DisplayVersion = displayVersion;
		}

		/// <summary>
		/// Constructs an instance of <see cref="ProductInfo">ProductInfo</see> using the parameters given as attributes of the xmlReader.
		/// </summary>
		/// <param name="xmlReader"><see cref="XmlReader">XmlReader</see> positioned on a xml-tag containing product information.</param>
		internal ProductInfo(XmlReader xmlReader)
			: this(
				xmlReader.GetAttribute("id"),
				ValueOrNull(xmlReader.GetAttribute("displayName")),
				ValueOrNull(xmlReader.GetAttribute("displayVersion")))
		{
		}

		/// <summary>
		/// Product identifier.
		/// </summary>
		internal string Id
		{
			get { return m_Id; }
		}

		/// <summary>
		/// "Marketing" name of the product.
		/// </summary>
		internal string DisplayName
		{
			get { return m_DisplayName; }
		}

		/// <summary>
		/// "Marketing" version of the product.
		/// </summary>
		internal string DisplayVersion
		{
			get { return m_DisplayVersion; }
		}

		/// <summary>
		/// Product name including product identifier if name was not given.
		/// </summary>
		internal string FullDisplayName
		{
			get
			{
				// With both name and version null the result is " ", which trims to empty and
				// falls back to the id; "WinCC" and "V14" give "WinCC V14".
				string fullDisplayName = m_DisplayName + ' ' + m_DisplayVersion;
				if (!string.IsNullOrEmpty(fullDisplayName.Trim()))
					return fullDisplayName;
				return m_Id;
			}
		}

		/// <summary>
		/// Checks if this product matches the given criteria.
		/// </summary>
		/// <param name="criteriaProductInfo">Have to contain the marketing name and version of some product.</param>
		/// <returns>True: products are equal; false: products are different.</returns>
		internal bool Matches(ProductInfo criteriaProductInfo)
		{
			// A null criterion matches everything.
			if (criteriaProductInfo == null)
				return true;

			string criteriaDisplayName = criteriaProductInfo.DisplayName;
			string criteriaDisplayVersion = criteriaProductInfo.DisplayVersion;

			// A criterion with neither name nor version works as a wildcard; otherwise both must
			// be equal by ordinal comparison, and null differs from empty.
			return string.IsNullOrEmpty(criteriaDisplayName) && string.IsNullOrEmpty(criteriaDisplayVersion) ||
				(string.Equals(m_DisplayName, criteriaDisplayName) && string.Equals(m_DisplayVersion, criteriaDisplayVersion));
		}

		/// <summary>
		/// Makes a deep copy of the productInfo.
		/// </summary>
		/// <returns>Copy of the productInfo.</returns>
		public object Clone()
		{
			return new ProductInfo(m_Id, m_DisplayName, m_DisplayVersion);
		}

		/// <summary>
		/// Checks if the given criteria <see cref="ProductInfo">ProductInfo</see> matches this productInfo.
		/// </summary>
		/// <param name="criteria">Criteria that this<see cref="ProductInfo">ProductInfo</see> should have.</param>
		/// <returns>True if this <see cref="ProductInfo">ProductInfo</see> matches criteria / False if this <see cref="ProductInfo">ProductInfo</see> does not match criteria.</returns>
		public bool Equals(ProductInfo criteria)
		{
			// Compares id, name and version ordinally; unlike Matches, a null argument is never
			// equal.
			if (criteria == null)
				return false;

			return m_Id == criteria.m_Id && m_DisplayName == criteria.m_DisplayName && m_DisplayVersion == criteria.m_DisplayVersion;
		}

		/// <summary>
		/// Empty <see cref="string">string</see> is forced to null, i.e. when reading a xml attribute
		/// there's no difference from it actually having no value at all.
		/// </summary>
		/// <param name="value"><see cref="string">String</see> just red from a xml attribute.</param>
		/// <returns>null if the given string was empty; else the given string will be returned.</returns>
		private static string ValueOrNull(string value)
		{
			// Lets an empty attribute and a missing one both read back as null.
			if (string.IsNullOrEmpty(value))
				return null;
			return value;
		}
	}
}
