using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Siemens.Automation.CompatibilityCheck.InfoBase
{
	/// <summary>
	/// Abstract representation of constant information base entries. The InfoBase mainly contains resource information but such information
	/// that apply to the definition of incompatibility messages. Therefore defaults are applied here whenever a derived class does not overwrite a reference.
	/// </summary>
	public abstract class IncompatibilityResources
	{
		private readonly CultureInfo m_CultureInfo;
		/// <summary>
		/// Resources are looked up by the fixed base name in this class's assembly.
		/// </summary>
		private readonly ResourceManager m_ResourceManager = new ResourceManager("Siemens.Automation.CompatibilityCheck", Assembly.GetAssembly(typeof(IncompatibilityResources)));

		/// <summary>
		/// Constructs a new instance of <see cref="IncompatibilityResources">IncompatibilityResources</see>.
		/// </summary>
		/// <param name="cultureInfo">Culture used to select the text resources.</param>
		internal IncompatibilityResources(CultureInfo cultureInfo)
		{
			m_CultureInfo = cultureInfo;
		}

		/// <summary>
		/// Gets the <see cref="Reaction">reaction</see> to caption resource id mappings.
		/// </summary>
		protected abstract Dictionary<Reaction, string> MessageCaptionResourceIds
		{
			get;
		}

		/// <summary>
		/// Gets the resource id of the display message for unknown products.
		/// </summary>
		protected abstract string UnknownProductMessageResourceId
		{
			get;
		}

		/// <summary>
		/// Gets a display message for unknown products.
		/// </summary>
		/// <returns>Display message resource value.</returns>
		internal string UnknownProductDisplayMessage()
		{
			return GetValueFromResource(UnknownProductMessageResourceId);
		}

		/// <summary>
		/// Gets a display message caption.
		/// </summary>
		/// <param name="reaction">The caption to the reaction.</param>
		/// <returns>Display message caption resource value.</returns>
		internal string DisplayMessageCaption(Reaction reaction)
		{
			// Only reactions present in the derived map have a caption; any other, such as
			// NoWarning, throws KeyNotFoundException.
			return GetValueFromResource(MessageCaptionResourceIds[reaction]);
		}

		/// <summary>
		/// Gets a text parameter to be replaced in <see cref="string">string</see>.Format.
		/// Note that the implementation depends on the message category, i.e. whether it is an <see cref="Incompatibility">Incompatibility</see> or simply an unknownness.
		/// </summary>
		/// <param name="incompatibilities"><see cref="IncompatibilityCollection">Incompatibility collection</see> containing all instances of that reaction.</param>
		/// <param name="reaction">The reaction for which message parameters are to be formatted.</param>
		/// <returns>A <see cref="String">string</see> containing all single message text parameters,
		/// corresponding to <paramref name="incompatibilities"/> of the same Reaction category.</returns>
		internal string MessageTextParameter(IncompatibilityCollection incompatibilities, Reaction reaction)
		{
			// UnknownProduct lists product names; every other reaction lists product pairs.
			if (reaction == Reaction.UnknownProduct)
				return UnknownnessMessageTextParameter(incompatibilities);
			return IncompatibilityMessageTextParameter(incompatibilities, reaction);
		}

		/// <summary>
		/// Gets the value from the resources.
		/// </summary>
		/// <param name="resourceId">The value's identifier.</param>
		/// <returns>String value corresponding to the resource id</returns>
		protected internal string GetValueFromResource(string resourceId)
		{
			// A null id gives an empty string. An id not found in the resources gives null from
			// ResourceManager.GetString.
			if (resourceId == null)
				return string.Empty;

			// Resource lookup failures give an empty string so that a missing translation never
			// stops the check.
			try
			{
				return m_ResourceManager.GetString(resourceId, m_CultureInfo);
			}
			catch (InvalidOperationException)
			{
				return string.Empty;
			}
			catch (MissingManifestResourceException)
			{
				return string.Empty;
			}
			catch (MissingSatelliteAssemblyException)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Appends one formatted pair per incompatibility of the given reaction, skipping the
		/// others: a mask "{0} - {1}; " yields "A - B; C - D; ".
		/// </summary>
		private string IncompatibilityMessageTextParameter(IEnumerable<Incompatibility> incompatibilities, Reaction reaction)
		{
			string messageTextParameter = string.Empty;
			string incompatibilityParameterMask = GetValueFromResource("IncompatibilityMask");

			foreach (Incompatibility item in incompatibilities)
			{
				if (item.Reaction != reaction)
					continue;

				messageTextParameter += string.Format(incompatibilityParameterMask, item.ProductDisplayName1, item.ProductDisplayName2);
			}

			return messageTextParameter;
		}

		/// <summary>
		/// Each product name appears once, in the order of first appearance, whatever the reaction
		/// of the entry; an empty second name is skipped.
		/// </summary>
		private string UnknownnessMessageTextParameter(IEnumerable<Incompatibility> incompatibilities)
		{
			string messageTextParameter = string.Empty;
			string unknownProductParameterMask = GetValueFromResource("UnknownProductMask");

			var allProductNamesToBeDisplayed = new List<string>();
			foreach (Incompatibility incompatibility in incompatibilities)
			{
				string productName = incompatibility.ProductDisplayName1;
				if (!allProductNamesToBeDisplayed.Contains(productName))
					allProductNamesToBeDisplayed.Add(productName);
				productName = incompatibility.ProductDisplayName2;
				if (!string.IsNullOrEmpty(productName) && !allProductNamesToBeDisplayed.Contains(productName))
					allProductNamesToBeDisplayed.Add(productName);
			}

			foreach (string productName in allProductNamesToBeDisplayed)
			{
				messageTextParameter += string.Format(unknownProductParameterMask, productName);
			}

			return messageTextParameter;
		}
	}
}
