using CultureInfo = System.Globalization.CultureInfo;
using Assembly = System.Reflection.Assembly;
using IoPath = System.IO.Path;
using InfoBaseIncompatibilities = Siemens.Automation.CompatibilityCheck.InfoBase.Incompatibilities;
using InfoBasePortalIncompatibilities = Siemens.Automation.CompatibilityCheck.InfoBase.PortalIncompatibilities;

namespace Siemens.Automation.CompatibilityCheck
{
	/// <summary>
	/// Provides incompatibilities and messages about compatibility results.
	/// </summary>
	public sealed class CompatibilityStatement : ResultBase
	{
		private readonly string m_DisplayMessageCaption;
		private readonly InfoBase.IncompatibilityCollection m_Incompatibilities = new InfoBase.IncompatibilityCollection();

		/// <summary>
		/// Constructs an instance of <see cref="CompatibilityStatement">CompatibilityStatement</see> with the local Portal information base and errors that arised in the currently installED Portal.
		/// This method is not intended for general use.
		/// </summary>
		/// <remarks>
		/// This constructor utilizes the local Portal information base. It retrieves reaction and display message according to installED products.
		/// If another than the local information base is desired, the other constructor using an additional information base must be used.
		/// Products to be installED are not considered by this constructor.
		/// </remarks>
		public CompatibilityStatement()
			: this(new InfoBasePortalIncompatibilities(CultureInfo.InstalledUICulture), new InstalledProducts(GetInstallationPath()))
		{
		}

		/// <summary>
		/// Constructs an instance of <see cref="CompatibilityStatement">CompatibilityStatement</see> with a fixed reaction and display message.
		/// </summary>
		/// <param name="reaction">Reaction of the statement.</param>
		/// <param name="displayMessage">Display message of the statement.</param>
		internal CompatibilityStatement(Reaction reaction, string displayMessage)
			: base(reaction, displayMessage)
		{
		}

		/// <summary>
		/// Constructs an instance of <see cref="CompatibilityStatement">CompatibilityStatement</see> with the <see cref="PortalIncompatibilities">local Portal information base</see>
		/// and errors that arised in an installED Portal specified by a given <see cref="InstalledProducts">product list</see>.
		/// This method is not intended for general use.
		/// </summary>
		/// <param name="incompatibilities">Information base containing product-compatibility mappings.</param>
		/// <param name="products">Products for which compatibility results are to be issued.</param>
		/// <remarks>
		/// This constructor utilizes a given information base.
		/// All <see cref="Incompatibility">incompatibilities</see> not existing between any combination of product lists are completely ignored.
		/// <para>
		/// The <see cref="InfoBase.Incompatibilities">Incompatibilities</see> class provides for each reaction different fine granulated display messages.
		/// The final <see cref="CompatibilityStatement">CompatibilityStatement</see> appends the display messages together, i.e. on <see cref="Reaction">reaction</see>
		/// <see cref="Reaction.NoStartup">NoStartup</see> displays all display messages for that every incompatibility leads to no portal startup.
		/// </para>
		/// </remarks>
		/// <example>This sample shows a simple portal start.
		/// <code lang="CS" title="Portal start">
		/// using System;
		/// using System.Threading;
		/// 
		/// public class PortalStartWithProductInfo
		/// {
		///		[MTAThread]
		///		static void Main(string[] args)
		///		{
		///			var products = new InstalledProducts();
		///			var result = new CompatibilityStatement(new InfoBasePortalIncompatibilities(Thread.CurrentThread.CurrentUICulture), new InstalledProducts());
		///			
		///			if (result.Reaction == Reaction.NoStartup)
		///				throw new Exception(result.DisplayMessage);
		/// 
		///			// Start the portal...
		///		}
		/// }
		/// </code>
		/// </example>
		internal CompatibilityStatement(IIncompatibilities incompatibilities, ProductInfoList products)
			: this(incompatibilities, products, productId => true)
		{
		}

		/// <summary>
		/// Constructs an instance of <see cref="CompatibilityStatement">CompatibilityStatement</see> with the <see cref="PortalIncompatibilities">local Portal information base</see>
		/// and errors that arised in an installED Portal specified by a given <see cref="InstalledProducts">product list</see> and refering to obligatory product
		/// product ids given as <see cref="InstalledProducts">product list</see>. This method is not intended for general use.
		/// </summary>
		/// <param name="incompatibilities">Information base containing product-compatibility mappings.</param>
		/// <param name="products">Products for which compatibility results are to be issued.</param>
		/// <param name="obligatoryProducts">Only ProductInfos whose id matches one of the ids given in this list.</param>
		/// <remarks>
		/// This constructor utilizes a given information base.
		/// All <see cref="Incompatibility">incompatibilities</see> not existing between any combination of product id lists are completely ignored.
		/// <para>
		/// The <see cref="InfoBase.Incompatibilities">Incompatibilities</see> class provides for each reaction different fine granulated display messages.
		/// The final <see cref="CompatibilityStatement">CompatibilityStatement</see> appends the display messages together, i.e. on <see cref="Reaction">reaction</see>
		/// <see cref="Reaction.NoStartup">NoStartup</see> displays all display messages for that every incompatibility leads to no portal startup.
		/// </para>
		/// </remarks>
		internal CompatibilityStatement(IIncompatibilities incompatibilities, ProductInfoList products, ProductInfoList obligatoryProducts)
			: this(incompatibilities, products, obligatoryProducts.ContainsId)
		{
		}

		/// <summary>
		/// Compares every unordered pair once; for n products that is n*(n-1)/2 lookups, e.g. 10
		/// for 5 products. shouldBeCompared limits this to pairs in which at least one id passes
		/// the filter.
		/// </summary>
		private CompatibilityStatement(IIncompatibilities incompatibilities, ProductInfoList products, Archiving.Private.Func<string, bool> shouldBeCompared)
		{
			Reaction reaction = Reaction.NoWarning;

			// Get the display message related to the strictest reaction.
			string displayMessage = string.Empty;

			// Fewer than two products leave the reaction at NoWarning with an empty message.
			for (int firstIndex = 0; firstIndex < products.Count - 1; ++firstIndex)
			{
				bool shouldBeComparedFirst = shouldBeCompared(products[firstIndex].Id);
				for (int secondIndex = firstIndex + 1; secondIndex < products.Count; ++secondIndex)
				{
					// The first product's result is computed once per outer step; the second is
					// checked only when the first one fails.
					if (!shouldBeComparedFirst && !shouldBeCompared(products[secondIndex].Id))
						continue;

					Incompatibility incompatibility = incompatibilities.Incompatibility(products[firstIndex], products[secondIndex]);
					if (incompatibility == null)
						continue;

					Reaction incompatibilityReaction = incompatibility.Reaction;
					if (incompatibilityReaction == Reaction.NoWarning)
						continue;

					AddIncompatibility(incompatibility);

					// Only a strictly stricter reaction replaces the message, so among equally
					// strict findings the first one's message is kept.
					if (reaction > incompatibilityReaction)
					{
						displayMessage = incompatibility.DisplayMessage;
						reaction = incompatibilityReaction;
					}
				}
			}

			Reaction = reaction;

			// Caption and text parameter come only from the Incompatibilities class; with any
			// other information base, or with NoWarning, the caption stays null and the parameter
			// empty.
			var infoBaseIncompatibilities = incompatibilities as InfoBaseIncompatibilities;
			string messageTextParameter = string.Empty;
			if (infoBaseIncompatibilities != null && reaction != Reaction.NoWarning)
			{
				messageTextParameter = infoBaseIncompatibilities.MessageTextParameter(m_Incompatibilities, reaction);
				m_DisplayMessageCaption = infoBaseIncompatibilities.DisplayMessageCaption(reaction);
			}

			// The chosen message may hold a {0} placeholder for the list of affected products; any
			// other placeholder makes string.Format throw FormatException.
			SetDisplayMessage(string.Format(displayMessage, messageTextParameter));
		}

		/// <summary>
		/// Gets all incompatibilities involved in this statement resulting from any combination of all products chosen for installation.
		/// </summary>
		internal InfoBase.IncompatibilityCollection Incompatibilities
		{
			get { return m_Incompatibilities; }
		}

		/// <summary>
		/// Adds an Incompatibility to the result itemization.
		/// </summary>
		/// <param name="incompatibility">Incompatibility to be added.</param>
		internal void AddIncompatibility(Incompatibility incompatibility)
		{
			// Contains compares by Matches, so a same-reaction incompatibility of the same product
			// pair, in either order, is stored only once.
			if (m_Incompatibilities.Contains(incompatibility))
				return;

			m_Incompatibilities.Add(incompatibility);
		}

		/// <summary>
		/// Gets the display message caption corresponding to the Reaction.
		/// </summary>
		public string DisplayMessageCaption
		{
			get { return m_DisplayMessageCaption; }
		}

		private static string GetInstallationPath()
		{
			// GetEntryAssembly returns null when the process was not started from a managed
			// executable; the null path then gives an empty product list.
			Assembly executing = Assembly.GetEntryAssembly();
			if (executing == null)
				return null;

			// Two levels above the executable: "C:\P\Portal\Bin\x.exe" gives "C:\P\Portal".
			return IoPath.GetDirectoryName(IoPath.GetDirectoryName(executing.Location));
		}
	}
}
