namespace Siemens.Automation.CompatibilityCheck
{
	/// <summary>
	/// Basic class to be derived by <see cref="CompatibilityStatement">CompatibilityStatement</see> and <see cref="Incompatibility">Incompatibility</see>.
	/// </summary>
	public abstract class ResultBase
	{
		private string m_DisplayMessage;

		/// <summary>
		/// Constructs an instance of <see cref="ResultBase">ResultBase</see> containing all of the given parameters.
		/// </summary>
		/// <param name="reaction"><see cref="CompatibilityCheck.Reaction">Reaction</see> as a result of some incompatibility evaluation.</param>
		/// <param name="displayMessage">"Marketing" compliant message as a result of some incompatibility evaluation.</param>
		internal ResultBase(Reaction reaction, string displayMessage)
		{
			Reaction = reaction;
			m_DisplayMessage = displayMessage;
		}

		internal ResultBase() : this(Reaction.NoWarning, string.Empty) { }

		/// <summary>
		/// Gets the reaction that should be given to the user in case of product compatiblity issues.
		/// </summary>
		public Reaction Reaction
		{
			// The setter is internal so CompatibilityStatement can set the reaction after
			// evaluating all pairs.
			get; internal set;
		}

		/// <summary>
		/// A display message, that can be basically used unchanged in some message box combined with calling
		/// <see cref="InfoBase.Incompatibilities">Incompatibilities</see>.<see cref="InfoBase.IncompatibilityResources.DisplayMessageCaption">DisplayMessageCaption</see> for the caption.
		/// </summary>
		public string DisplayMessage
		{
			get { return m_DisplayMessage; }
		}

		/// <summary>
		/// Sets a new display message.
		/// </summary>
		/// <param name="value">Marketing compliant message entry.</param>
		/// <remarks>
		/// Changing the display message may be useful for any maintenance job of the InfoBase but can possibly
		/// lead to inconsistency in internationalization and harmonisation with all international Simatic products and TIA Portal products.
		/// </remarks>
		protected void SetDisplayMessage(string value)
		{
			// Protected so only derived results, such as CompatibilityStatement after formatting,
			// can replace the message.
			m_DisplayMessage = value;
		}
	}
}
