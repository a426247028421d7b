namespace Siemens.Automation.CompatibilityCheck
{
	/// <summary>
	/// Provides an incompatibility and information about its effect on installation as well as at product startup.
	/// </summary>
	public class Incompatibility : ResultBase
	{
		private ProductInfo m_ProductInfo1;
		private ProductInfo m_ProductInfo2;

		/// <summary>
		/// Constructs an instance of <see cref="Incompatibility">Incompatibility</see> for internal use.
		/// </summary>
		/// <param name="reaction"><see cref="Reaction">Reaction</see> as a result of incompatibility of the two products.</param>
		/// <param name="displayMessage">Message in case of <paramref name="reaction"/>. A display message containing information about the two products to ease identification is displayed in this method.</param>
		/// <param name="product1">Product information about the first product of the incompatibility. Pass <see langword="null"/> for no entry.</param>
		/// <param name="product2">Product information about the second product of the incompatibility. Pass <see langword="null"/> for no entry.</param>
		internal Incompatibility(Reaction reaction, string displayMessage, ProductInfo product1, ProductInfo product2)
			: base(reaction, displayMessage)
		{
			// The products are cloned so later changes to the caller's objects do not reach the
			// incompatibility. A null product stays null.
			m_ProductInfo1 = product1 == null ? null : (ProductInfo)product1.Clone();
			if (product2 == null)
				m_ProductInfo2 = null;
			else
				m_ProductInfo2 = (ProductInfo)product2.Clone();
		}

		/// <summary>
		/// Constructs an instance of <see cref="Incompatibility">Incompatibility</see> for internal use.
		/// </summary>
		/// <param name="reaction"><see cref="Reaction">Reaction</see> as a result of incompatibility of the two products.</param>
		/// <param name="displayMessage">Message in case of <paramref name="reaction"/>. A display message containing information about the two products to ease identification is displayed in this method.</param>
		/// <param name="product1Id">Product id of the first product of the incompatibility. Pass <see langword="null"/> for no entry.</param>
		/// <param name="product2Id">Product id of the second product of the incompatibility. Pass <see langword="null"/> for no entry.</param>
		internal Incompatibility(Reaction reaction, string displayMessage, string product1Id, string product2Id)
			: base(reaction, displayMessage)
		{
			// ProductInfoList collection contains ProductInfo, not string!
			m_ProductInfo1 = new ProductInfo(product1Id, null, null);
			// Both ids become products without display text, so FullDisplayName shows the id.
			m_ProductInfo2 = new ProductInfo(product2Id, null, null);
		}

		/// <summary>
		/// Gets or sets the first product info of the incompatibility.
		/// </summary>
		internal ProductInfo ProductInfo1
		{
			get { return m_ProductInfo1; }
			// Setting null throws NullReferenceException at Clone.
			set { m_ProductInfo1 = (ProductInfo)value.Clone(); }
		}

		/// <summary>
		/// Gets or sets the second product info of the incompatibility.
		/// </summary>
		internal ProductInfo ProductInfo2
		{
			get { return m_ProductInfo2; }
			set { m_ProductInfo2 = (ProductInfo)value.Clone(); }
		}

		/// <summary>
		/// Gets the product identifier of the first product involved in the incompatibility. This ID indicates the product enabled version number.
		/// </summary>
		public string ProductId1
		{
			get
			{
				if (m_ProductInfo1 == null)
					return null;

				return m_ProductInfo1.Id;
			}
		}

		/// <summary>
		/// Gets the product identifier of the second product involved in the incompatibility. This ID indicates the product enabled version number.
		/// </summary>
		public string ProductId2
		{
			get
			{
				if (m_ProductInfo2 == null)
					return null;

				return m_ProductInfo2.Id;
			}
		}

		/// <summary>
		/// Gets the product name and version being displayed on error messages about the first product of this incompatibility.
		/// </summary>
		public string ProductDisplayName1
		{
			get
			{
				if (m_ProductInfo1 == null)
					return null;

				return m_ProductInfo1.FullDisplayName;
			}
		}

		/// <summary>
		/// Gets the product name and version being displayed on error messages about the second product of this incompatibility.
		/// </summary>
		public string ProductDisplayName2
		{
			get
			{
				if (m_ProductInfo2 == null)
					return null;

				return m_ProductInfo2.FullDisplayName;
			}
		}

		/// <summary>
		/// Checks if this instance of incompatibility matches all fields of another Incompatibility specified here by its criteria.
		/// </summary>
		/// <param name="criteria">This <see cref="Incompatibility">Incompatibility</see> will be used as a filter, i.e. all non-null members will be compared with this <see cref="Incompatibility">Incompatibility</see>.</param>
		/// <returns><see langword="true"/>If this instance matches all non-null members of the given criteria; Otherwise <see langword="false"/>.</returns>
		/// <remarks>
		/// Call this public <see cref="Matches">Matches</see> method e.g. by a <see cref="CompatibilityResult"/>&apos;s <see cref="CompatibilityResult.IssuesBeforeInstallation"/>
		/// <see cref="CompatibilityStatement.Incompatibilities">Incompatibilities</see> object to check if the result contains compatibilities of a special criteria or to detect
		/// a certain dependency.
		/// </remarks>
		/// <example> The sample shows how to use a filter to check if the installED portal is incompatible with a possible installation.
		/// <code lang="CS" title="Installation">
		/// using System;
		/// using ProductServices;
		/// 
		/// class ComponentInstallation
		///	{
		///		// Let's say we want to install a WINCC and StepX addition. We need to check compatibility.
		///		static void Main(string[] args)
		///		{
		///			Incompatibility winccSTeP7Filter = new Incompatibility(Reaction.NoWarning, null, new ProductInfo("OS_WinCC", String.Empty, String.Empty), new ProductInfo("ECAD_STEP7", String.Empty, String.Empty));
		///			
		///			// Analyze the current installation...
		///			InstalledProducts products = new InstalledProducts();
		///			CompatibilityCheck compatibility = new CompatibilityCheck();
		///			CompatibilityResult result = compatibility.AnalyzeInstallation(products);
		///			
		///			// ... check compatibility of WINCC and STEP7 before the installation...
		///			foreach (Incompatibility incompatibilityItem in result.IssuesBeforeInstallation)
		///				if (incompatibilityItem.Matches(winccSTeP7Filter))
		///					// if WIN CC and STep7 are compatible: install the products ...
		///		}
		///	}
		/// </code>
		/// </example>
		public bool Matches(Incompatibility criteria)
		{
			if (criteria == null)
				return false;

			// The reaction must be equal; a stricter or weaker one never matches.
			if (!Reaction.Equals(criteria.Reaction))
				return false;

			// The pair is unordered: products stored as (A, B) also match a criterion written as
			// (B, A), with the product infos swapped accordingly.
			if (ProductId1 == criteria.ProductId1 && ProductId2 == criteria.ProductId2)
				return criteria.Matches(m_ProductInfo1, m_ProductInfo2);

			if (ProductId1 == criteria.ProductId2 && ProductId2 == criteria.ProductId1)
				return criteria.Matches(m_ProductInfo2, m_ProductInfo1);

			return false;
		}

		/// <summary>
		/// Runs on the criterion: its product infos are the filter, and one with neither name nor
		/// version matches any product of the same id.
		/// </summary>
		private bool Matches(ProductInfo productInfo1, ProductInfo productInfo2)
		{
			// A null entry matches only another null entry.
			var matchesProductInfo1 = (productInfo1 == null && m_ProductInfo1 == null) || (productInfo1 != null && productInfo1.Matches(m_ProductInfo1));
			var matchesProductInfo2 = (productInfo2 == null && m_ProductInfo2 == null) || (productInfo2 != null && productInfo2.Matches(m_ProductInfo2));
			return matchesProductInfo1 && matchesProductInfo2;
		}
	}
}
