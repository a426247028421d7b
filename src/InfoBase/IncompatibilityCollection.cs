using System.Collections.Generic;

namespace Siemens.Automation.CompatibilityCheck.InfoBase
{
	/// <summary>
	/// Collection of <see cref="Incompatibility">Incompatibility</see>.
	/// </summary>
	/// <remarks>
	/// Access only using ForEach!
	/// </remarks>
	internal class IncompatibilityCollection : List<Incompatibility>
	{
		/// <summary>
		/// Checks if there is already an incompatibility similar to the one to be added and whether there are subversions of the current version
		/// mentioned in the existing list of incompatibilities. Note that this consideration is implemented on the reaction<see cref="Incompatibility">Incompatibilities</see> list instead of any product list.
		/// This might alert only on AskBeforeInstallation issues whereas NoStarupConfirmed issues might be present also.
		/// </summary>
		/// <param name="item">Incompatibility to be considered of addition.</param>
		/// <returns>True: there's such a similar incompatibility in the collection. False: there's no such Incompatibility in the collection.</returns>
		public new bool Contains(Incompatibility item)
		{
			foreach (Incompatibility incompatibility in this)
			{
				if (incompatibility.Matches(item))
					return true;
			}
			return false;
		}
	}
}
