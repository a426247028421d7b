using InfoBaseIncompatibilitiesBase = Siemens.Automation.CompatibilityCheck.InfoBase.IncompatibilitiesBase;

namespace Siemens.Automation.CompatibilityCheck
{
	/// <summary>
	/// Aggregates all result sets about compatibilities and issues before, after and caused by the installation of a product.
	/// </summary>
	public sealed class CompatibilityResult
	{
		/// <summary>
		/// Returned while no statement caused by the installation has been set: NoWarning with an
		/// empty message.
		/// </summary>
		private static readonly CompatibilityStatement s_DefaultStatement = new CompatibilityStatement(Reaction.NoWarning, string.Empty);

		private CompatibilityStatement m_IssuesCausedByInstallation;

		/// <summary>
		/// Constructs a new instance of <see cref="CompatibilityResult">CompatibilityResult</see> intented to be filled internally by the information base.
		/// </summary>
		internal CompatibilityResult()
		{
		}

		/// <summary>
		/// Constructs a new instance of <see cref="CompatibilityResult">CompatibilityResult</see> for some installation situation. All available information is being computed here and then assigned.
		/// </summary>
		/// <param name="incompatibilities">The <see cref="Incompatibilities">Incompatibilities</see> containing all compatibility information.</param>
		/// <param name="installedProducts">All currently installed products.</param>
		/// <param name="productsToBeAdded">All products that are about to be installed.</param>
		/// <param name="productsToBeRemoved">All products that are about to be uninstalled.</param>
		internal CompatibilityResult(InfoBaseIncompatibilitiesBase incompatibilities, ProductInfoList installedProducts, ProductInfoList productsToBeAdded, ProductInfoList productsToBeRemoved)
		{
			// Must be computed before the next two calls, which change installedProducts in place.
			IssuesBeforeInstallation = new CompatibilityStatement(incompatibilities, installedProducts);

			// The caller's list is modified: removals first, then upgrades, so a product removed
			// and re-added ends up in its new version.
			installedProducts.RemoveAll(productsToBeRemoved, incompatibilities.ProductLines);
			installedProducts.UpgradeAll(productsToBeAdded, incompatibilities.ProductLines);

			// Considers only pairs in which at least one product is among the products to be
			// added.
			IssuesCausedByInstallation = new CompatibilityStatement(incompatibilities, installedProducts, productsToBeAdded);
			IssuesAfterInstallation = new CompatibilityStatement(incompatibilities, installedProducts);
		}

		/// <summary>
		/// Gets or sets the compatibility result that concerns the installED products.
		/// </summary>
		internal CompatibilityStatement IssuesBeforeInstallation
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the compatibility result of the final installED product list. In custom applications this result might not be needed.
		/// </summary>
		internal CompatibilityStatement IssuesAfterInstallation
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the compatibility result that arised in adding the products to be installED.
		/// </summary>
		internal CompatibilityStatement IssuesCausedByInstallation
		{
			get { return m_IssuesCausedByInstallation ?? s_DefaultStatement; }
			set { m_IssuesCausedByInstallation = value; }
		}
	}
}
