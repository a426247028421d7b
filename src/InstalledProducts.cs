using System.Collections.Generic;
using System.Xml;
using IoPath = System.IO.Path;
using IoFileInfo = System.IO.FileInfo;
using IoDirectoryInfo = System.IO.DirectoryInfo;
using MetaEntry = Siemens.Automation.CompatibilityCheck.MetaAccess.MetaEntry;
using Registry = Microsoft.Win32.Registry;

namespace Siemens.Automation.CompatibilityCheck
{
	/// <summary>
	/// Contains information about all installed products having entries in the Meta directory of the TIA Portal installation.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public sealed class InstalledProducts : ProductInfoList
	{
		/// <summary>
		/// Registry key whose "Path" value gives the installation root; without the key,
		/// ReadInstalledPath yields an empty string and the list stays empty.
		/// </summary>
		private const string s_ProductRegistryKey = @"SOFTWARE\Siemens\Automation\_InstalledSW\TIAP14\EditionMain";

		/// <summary>
		/// Constructs an instance of <see cref="InstalledProducts">InstalledProducts</see> with the products installed according to the registry entry.
		/// </summary>
		internal InstalledProducts()
			: this(ReadInstalledPath())
		{
		}

		/// <summary>
		/// Constructs an instance of <see cref="InstalledProducts">InstalledProducts</see> with the products installed in the <paramref name="installationPath"/>.
		/// </summary>
		/// <param name="installationPath">Path where to get the products from.</param>
		internal InstalledProducts(string installationPath)
		{
			// A missing path (no registry key, no entry assembly) leaves the list empty instead of
			// failing.
			if (string.IsNullOrEmpty(installationPath))
				return;

			// Product files are looked up only in <installationPath>\Meta\ProductVersion.
			IoDirectoryInfo productVersionDirectory = new IoDirectoryInfo(IoPath.Combine(IoPath.Combine(installationPath, "Meta"), "ProductVersion"));
			if (!productVersionDirectory.Exists)
				return;

			// Names of files already read. Loose XML files are read first, so an MPK entry with
			// the same name is skipped and the loose file takes precedence.
			var alreadyAnalyzedFiles = new List<string>();
			// Ids, used as regular expression patterns, of products superseded by or contained in
			// another product; they are dropped after every file has been read.
			var dependentProducts = new ProductInfoList();
			foreach (IoFileInfo versionXml in productVersionDirectory.GetFiles("*.xml"))
			{
				using (XmlReader xmlReader = XmlReader.Create(versionXml.OpenRead(), new XmlReaderSettings { CloseInput = true }))
				{
					ReadInstalledInfoXml(xmlReader, dependentProducts);
					alreadyAnalyzedFiles.Add(versionXml.Name);
				}
			}

			// MPK files are zip archives whose entries are compressed product XML files.
			foreach (IoFileInfo versionMpk in productVersionDirectory.GetFiles("*.mpk"))
			{
				foreach (MetaEntry metaEntry in MetaEntry.GetEntries(versionMpk))
				{
					// Disposing each entry closes the streams that GetXml opened on the archive.
					using (metaEntry)
					{
						string xmlName = metaEntry.Name;
						// The comparison is case sensitive, so "A.xml" and "a.xml" count as
						// different files.
						if (alreadyAnalyzedFiles.Contains(xmlName))
							continue;

						using (XmlReader xmlReader = metaEntry.GetXml())
						{
							ReadInstalledInfoXml(xmlReader, dependentProducts);
							alreadyAnalyzedFiles.Add(xmlName);
						}
					}
				}
			}

			// Runs only after all files are read, because an update or container may be listed
			// before or after the product it hides.
			RemoveAllMatches(dependentProducts);
		}

		/// <summary>
		/// Gets the path of the TIA Portal installation from the registry.
		/// </summary>
		/// <returns>Path of the TIA Portal installation.</returns>
		internal static string ReadInstalledPath()
		{
			// The key is read from the LocalMachine hive only.
			Microsoft.Win32.RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(s_ProductRegistryKey);
			if (registryKey == null)
				return string.Empty;

			// A missing or non-string "Path" value gives null, which the constructor treats like
			// an empty path.
			using (registryKey)
				return registryKey.GetValue("Path") as string;
		}

		/// <summary>
		/// Reads the xml containing installation information. The older installED product must be replaced by the product to be installED.
		/// </summary>
		/// <param name="xmlReader"><see cref="XmlReader">XmlReader</see> open on the xml containing installation information.</param>
		/// <param name="dependentProducts">Contains the products to be remove from the installED products list. The products to be removed are
		/// not installed but have to be removed because they contain an installED product.</param>
		private void ReadInstalledInfoXml(XmlReader xmlReader, ProductInfoList dependentProducts)
		{
			var versionID = string.Empty;
			bool isWithinContainedProducts = false;

			while (xmlReader.Read())
			{
				switch (xmlReader.NodeType)
				{
					case XmlNodeType.Element:
						switch (xmlReader.LocalName.ToLowerInvariant())
						{
							case "productversion":
								// Only the first non-empty "productversion" sets the id; a
								// self-closing one has no children and falls through to the
								// contained-products check.
								if (string.IsNullOrEmpty(versionID) && !xmlReader.IsEmptyElement)
								{
									versionID = xmlReader.GetAttribute("id");
									// This continue resumes the read loop, so the element is not
									// also treated as a contained product.
									continue;
								}
								break;
							case "product":
								// Support packages are not listed as installed products.
								if (xmlReader.GetAttribute("type") != "SupportPackage")
									Add(new ProductInfo(versionID, xmlReader.GetAttribute("displayName"), xmlReader.GetAttribute("displayVersion")));
								continue;
							case "updatesproduct":
								dependentProducts.Add(xmlReader.GetAttribute("ref"));
								continue;
							case "containedproducts":
								isWithinContainedProducts = true;
								continue;
							default:
								continue;
						}
						// Reached only by a "productversion" element that did not set the id, and
						// only after a "containedproducts" element has been seen in this file.
						if (isWithinContainedProducts)
							dependentProducts.Add(xmlReader.GetAttribute("ref"));
						break;

					case XmlNodeType.EndElement:
						// Clearing the id keeps a later "product" element from inheriting the id
						// of a closed "productversion".
						if (xmlReader.LocalName.ToLowerInvariant() == "productversion")
							versionID = string.Empty;
						break;
				}
			}
		}
	}
}
