using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Automation.CompatibilityCheck.InfoBase
{
	/// <summary>
	/// Information base created for internal use. Not intended for general use.
	/// </summary>
	internal sealed class PortalIncompatibilities : Incompatibilities
	{
		/// <summary>
		/// Constructs a new instance of <see cref="PortalIncompatibilities">PortalIncompatibilities</see>.
		/// </summary>
		/// <param name="cultureInfo">Selects the text resource for this <see cref="System.Globalization.CultureInfo">CultureInfo</see>.
		/// Pass null for user preferred settings (thread based). Pass <see cref="System.Globalization.CultureInfo.InstalledUICulture">CultureInfo.InstalledUICulture</see>
		/// for operating system preferred settings.</param>
		internal PortalIncompatibilities(CultureInfo cultureInfo)
			: base(cultureInfo, "portalMessageId")
		{
		}

		#region Abstract method implementations

		/// <summary>
		/// Returns all <see cref="Reaction">reaction</see> - <see cref="CultureInfo">CultureInfo</see>-independent resource id mappings.
		/// </summary>
		protected override Dictionary<Reaction, string> MessageCaptionResourceIds
		{
			get
			{
				// Caption ids shared by all cultures; the text is chosen by culture at lookup.
				return new Dictionary<Reaction, string>
					{
						{Reaction.NoStartup, "PortalIncompatibilityMessageCaption"},
						{Reaction.PreventInstallation, "PortalIncompatibilityMessageCaption"},
						{Reaction.UnknownProduct, "PortalUnknownnessMessageCaption"}
					};
			}
		}

		protected override string UnknownProductMessageResourceId
		{
			get { return "PortalUnknownProduct"; }
		}

		#endregion
	}
}
