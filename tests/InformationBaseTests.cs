/*
 * Checks the statements and setup results built from the embedded information base, against
 * installations written to temporary folders or against product lists built in memory.
 * PortalStatement pairs the portal information base with the products found under an Installation
 * root, and Products builds a list from bare ids. Each test then asserts the strictest reaction,
 * the caption, and which display names the message includes or leaves out.
 */
using System.Globalization;
using Siemens.Automation.CompatibilityCheck.InfoBase;
using Xunit;

namespace Siemens.Automation.CompatibilityCheck.Tests
{
	public class InformationBaseTests
	{
		/// <summary>
		/// The culture picks the text resource that the asserted captions and messages are taken
		/// from.
		/// </summary>
		private static CompatibilityStatement PortalStatement(Installation installation)
		{
			return new CompatibilityStatement(new PortalIncompatibilities(CultureInfo.InstalledUICulture), new InstalledProducts(installation.Root));
		}

		/// <summary>
		/// Entries carry only ids, so any display name asserted from such a list has to come from
		/// the information base.
		/// </summary>
		private static ProductInfoList Products(params string[] ids)
		{
			var products = new ProductInfoList();
			foreach (string id in ids)
				products.Add(id);
			return products;
		}

		[Fact]
		public void PortalStatementNamesTheIncompatiblePair()
		{
			using (var installation = new Installation())
			{
				installation.AddProduct("Editor_V13", "Editor", "V13");
				installation.AddProduct("Runtime_V14", "Runtime", "V14");

				CompatibilityStatement statement = PortalStatement(installation);

				// The pair is named in the message by the display name and version that AddProduct
				// wrote, such as Editor V13.
				Assert.Equal(Reaction.NoStartup, statement.Reaction);
				Assert.Equal("Incompatible products", statement.DisplayMessageCaption);
				Assert.Contains("Editor V13", statement.DisplayMessage);
				Assert.Contains("Runtime V14", statement.DisplayMessage);
			}
		}

		[Fact]
		public void StrictestReactionListsOnlyItsPairs()
		{
			using (var installation = new Installation())
			{
				installation.AddProduct("Editor_V13", "Editor", "V13");
				installation.AddProduct("Runtime_V14", "Runtime", "V14");
				installation.AddProduct("Runtime_V13", "Runtime", "V13");
				installation.AddProduct("Simulator_V14", "Simulator", "V14");

				CompatibilityStatement statement = PortalStatement(installation);

				// Two findings are expected at NoStartup, and Simulator must stay out of the
				// message even though it is installed.
				Assert.Equal(Reaction.NoStartup, statement.Reaction);
				Assert.Equal(2, statement.Incompatibilities.Count);
				Assert.Contains("Editor V13", statement.DisplayMessage);
				Assert.DoesNotContain("Simulator", statement.DisplayMessage);
			}
		}

		[Fact]
		public void UnknownProductIsNamed()
		{
			using (var installation = new Installation())
			{
				installation.AddProduct("Editor_V13", "Editor", "V13");
				installation.AddProduct("Viewer_V2", "Viewer", "V2");

				CompatibilityStatement statement = PortalStatement(installation);

				// UnknownProduct is the lowest and so the strictest Reaction value. The message
				// names only the product that no product line knows, and leaves out the known
				// Editor.
				Assert.Equal(Reaction.UnknownProduct, statement.Reaction);
				Assert.Equal("Unknown products", statement.DisplayMessageCaption);
				Assert.Contains("Viewer V2", statement.DisplayMessage);
				Assert.DoesNotContain("Editor", statement.DisplayMessage);
			}
		}

		[Fact]
		public void SetupAnalysisFollowsAdditionsAndRemovals()
		{
			var incompatibilities = new SetupIncompatibilities(CultureInfo.InstalledUICulture);

			// Trace: Editor V13 and Runtime V13 raise nothing before installation. Adding Runtime
			// V14 brings in the Editor V13 - Runtime V14 pair, so both the caused and the after
			// findings are NoStartup.
			var result = new CompatibilityResult(incompatibilities, Products("Editor_V13", "Runtime_V13"), Products("Runtime_V14"), Products());

			Assert.Equal(Reaction.NoWarning, result.IssuesBeforeInstallation.Reaction);
			Assert.Equal(Reaction.NoStartup, result.IssuesCausedByInstallation.Reaction);
			Assert.Equal(Reaction.NoStartup, result.IssuesAfterInstallation.Reaction);
			Assert.Equal("Setup: incompatible products", result.IssuesAfterInstallation.DisplayMessageCaption);
			Assert.Contains("Editor V13 - Runtime V14", result.IssuesAfterInstallation.DisplayMessage);

			// Listing Editor_V13 in the third argument takes away one side of the pair, so nothing
			// is left after installation.
			result = new CompatibilityResult(incompatibilities, Products("Editor_V13", "Runtime_V13"), Products("Runtime_V14"), Products("Editor_V13"));

			Assert.Equal(Reaction.NoWarning, result.IssuesAfterInstallation.Reaction);
		}

		[Fact]
		public void MatchesTakesThePairInEitherOrderAndTheSameReactionOnly()
		{
			var incompatibilities = new PortalIncompatibilities(CultureInfo.InstalledUICulture);
			var statement = new CompatibilityStatement(incompatibilities, Products("Editor_V13", "Runtime_V14"));
			Incompatibility found = Assert.Single(statement.Incompatibilities);

			// A later statement on the same information base leaves this finding as it is.
			new CompatibilityStatement(incompatibilities, Products("Runtime_V14", "Editor_V13"));
			// The ids keep the order of the first statement, although the second statement saw
			// them reversed.
			Assert.Equal("Editor_V13", found.ProductId1);

			// The order of the two ids does not matter.
			Assert.True(found.Matches(new Incompatibility(Reaction.NoStartup, null, "Runtime_V14", "Editor_V13")));
			// Sides may also be given as product infos, and one with a null display name and
			// version still matches on its id.
			Assert.True(found.Matches(new Incompatibility(Reaction.NoStartup, null, new ProductInfo("Editor_V13", "Editor", "V13"), new ProductInfo("Runtime_V14", null, null))));
			// The same pair under another reaction is not a match.
			Assert.False(found.Matches(new Incompatibility(Reaction.PreventInstallation, null, "Editor_V13", "Runtime_V14")));
			// A differing display version fails the match even though both ids agree.
			Assert.False(found.Matches(new Incompatibility(Reaction.NoStartup, null, new ProductInfo("Editor_V13", "Editor", "V12"), new ProductInfo("Runtime_V14", null, null))));
		}
	}
}
