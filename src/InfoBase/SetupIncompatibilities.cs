/*
 * Supplies the setup-specific resource ids for reaction captions and the unknown-product message
 * to the shared Incompatibilities base, which receives "setupMessageId" through its constructor.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Automation.CompatibilityCheck.InfoBase
{
	internal class SetupIncompatibilities : Incompatibilities
	{
		internal SetupIncompatibilities(CultureInfo cultureInfo)
			: base(cultureInfo, "setupMessageId")
		{
		}

		protected override Dictionary<Reaction, string> MessageCaptionResourceIds
		{
			get
			{
				// A new map is built on every read; looking up a reaction missing here makes
				// DisplayMessageCaption throw KeyNotFoundException, and CompatibilityStatement
				// asks only for reactions other than NoWarning.
				return new Dictionary<Reaction, string>
					{
						{Reaction.NoStartup, "SetupIncompatibilityMessageCaption"},
						{Reaction.PreventInstallation, "SetupIncompatibilityMessageCaption"},
						{Reaction.UnknownProduct, "SetupUnknownnessMessageCaption"}
					};
			}
		}

		protected override string UnknownProductMessageResourceId
		{
			get { return "SetupUnknownProduct"; }
		}
	}
}
