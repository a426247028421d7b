using System;
using System.IO;

namespace Siemens.Automation.CompatibilityCheck.Tests
{
	/// <summary>
	/// A temporary installation root whose products lie in Meta/ProductVersion.
	/// </summary>
	internal sealed class Installation : IDisposable
	{
		private readonly string m_Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		internal Installation()
		{
			Directory.CreateDirectory(ProductVersionPath);
		}

		internal string Root
		{
			get { return m_Root; }
		}

		internal string ProductVersionPath
		{
			get { return Path.Combine(Path.Combine(m_Root, "Meta"), "ProductVersion"); }
		}

		/// <summary>
		/// Product file text of one product version; <paramref name="inner"/> is added within the productversion element.
		/// </summary>
		internal static string ProductXml(string id, string displayName, string displayVersion, string inner = "")
		{
			return string.Format("<productversion id=\"{0}\"><product displayName=\"{1}\" displayVersion=\"{2}\" />{3}</productversion>", id, displayName, displayVersion, inner);
		}

		/// <summary>
		/// Writes the loose product file id.xml.
		/// </summary>
		internal void AddProduct(string id, string displayName, string displayVersion, string inner = "")
		{
			AddFile(id + ".xml", ProductXml(id, displayName, displayVersion, inner));
		}

		/// <summary>
		/// Writes a file into Meta/ProductVersion.
		/// </summary>
		internal void AddFile(string name, string text)
		{
			File.WriteAllText(Path.Combine(ProductVersionPath, name), text);
		}

		public void Dispose()
		{
			Directory.Delete(m_Root, true);
		}
	}
}
