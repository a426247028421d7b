namespace Siemens.Automation.CompatibilityCheck
{
	/// <summary>
	/// Reaction to a compatibility finding, declared strictest first: a lower value is the stricter reaction.
	/// </summary>
	public enum Reaction
	{
		/// <summary>
		/// A product is not known to the information base.
		/// </summary>
		UnknownProduct,

		/// <summary>
		/// The products must not be started together.
		/// </summary>
		NoStartup,

		/// <summary>
		/// The installation must not be carried out.
		/// </summary>
		PreventInstallation,

		/// <summary>
		/// Nothing to warn about.
		/// </summary>
		NoWarning
	}
}
