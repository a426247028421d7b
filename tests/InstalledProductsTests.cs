/*
 * Checks how InstalledProducts collects products from an installation's Meta/ProductVersion
 * folder: loose xml files, zlib-compressed entries of an .mpk zip archive, the dropping of support
 * packages and of updated and contained products, and the root found through the registry.
 * Compress writes a product file in the form an MPK entry is read in. Ids sorts ordinally, so the
 * assertions do not depend on the order in which files are found.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip.Compression;
using Microsoft.Win32;
using Xunit;

namespace Siemens.Automation.CompatibilityCheck.Tests
{
	public class InstalledProductsTests
	{
		private static string[] Ids(ProductInfoList products)
		{
			return products.Select(product => product.Id).OrderBy(id => id, StringComparer.Ordinal).ToArray();
		}

		/// <summary>
		/// A product file as an MPK entry stores it: a zlib stream with the preset dictionary.
		/// </summary>
		private static byte[] Compress(string xml)
		{
			var deflater = new Deflater();
			// The zlib header then asks for a preset dictionary, so reading the entry back needs
			// these same bytes given to the inflater.
			deflater.SetDictionary(Encoding.GetEncoding(1252).GetBytes("<./>\r\n"));
			deflater.SetInput(Encoding.UTF8.GetBytes(xml));
			// Finish ends the input, so the loop below runs until the last block and the checksum
			// are written.
			deflater.Finish();

			var compressed = new MemoryStream();
			var buffer = new byte[256];
			while (!deflater.IsFinished)
				compressed.Write(buffer, 0, deflater.Deflate(buffer));
			return compressed.ToArray();
		}

		private static void AddEntry(ZipArchive archive, string name, string xml)
		{
			byte[] compressed = Compress(xml);
			// The entry stream is closed before the next entry is created, because a zip archive
			// in create mode allows only one open entry at a time.
			using (Stream entry = archive.CreateEntry(name).Open())
				entry.Write(compressed, 0, compressed.Length);
		}

		[Fact]
		public void MpkEntriesAreReadAndLooseFilesWin()
		{
			using (var installation = new Installation())
			{
				installation.AddProduct("Editor_V13", "Editor", "V13");
				// Disposing the archive writes its central directory before InstalledProducts
				// reads the folder.
				using (var archive = new ZipArchive(File.Create(Path.Combine(installation.ProductVersionPath, "Products.mpk")), ZipArchiveMode.Create))
				{
					AddEntry(archive, "Editor_V13.xml", Installation.ProductXml("Editor_V13", "Packed", "V0"));
					AddEntry(archive, "Runtime_V14.xml", Installation.ProductXml("Runtime_V14", "Runtime", "V14"));
				}

				var products = new InstalledProducts(installation.Root);

				// Editor_V13 is both a loose file and an archive entry, yet it is listed once.
				Assert.Equal(new[] { "Editor_V13", "Runtime_V14" }, Ids(products));
				// The loose file is closed again: Mono refuses an exclusive open while a stream is held.
				new FileStream(Path.Combine(installation.ProductVersionPath, "Editor_V13.xml"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
				// The loose file's display name, Editor, wins over Packed from the archive entry.
				Assert.Equal("Editor", products["Editor_V13"].DisplayName);
				Assert.Equal("Runtime V14", products["Runtime_V14"].FullDisplayName);
			}
		}

		[Fact]
		public void SupportPackagesUpdatedAndContainedProductsAreNotListed()
		{
			using (var installation = new Installation())
			{
				installation.AddProduct("Editor_V13", "Editor", "V13");
				installation.AddProduct("Runtime_V13", "Runtime", "V13");
				installation.AddProduct("Editor_V13_SP1", "Editor", "V13 SP1", "<updatesproduct ref=\"^Editor_V13$\" />");
				installation.AddProduct("Suite_V1", "Suite", "V1", "<containedproducts><productversion ref=\"^Runtime_V13$\" /></containedproducts>");
				installation.AddFile("Support_V1.xml", "<productversion id=\"Support_V1\"><product type=\"SupportPackage\" displayName=\"Support\" /></productversion>");

				// The SP1 file's regex ref drops Editor_V13, Suite_V1 drops the Runtime_V13 it
				// contains, and Support_V1 drops out as a SupportPackage.
				Assert.Equal(new[] { "Editor_V13_SP1", "Suite_V1" }, Ids(new InstalledProducts(installation.Root)));
			}
		}

		[Fact]
		public void RegistryPathGivesTheInstallation()
		{
			// Mono keeps the registry in a folder; it is moved before the registry is first touched.
			string registry = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
			// The key name is read from the private constant, so the test writes to the same key
			// that InstalledProducts reads.
			string key = (string)typeof(InstalledProducts).GetField("s_ProductRegistryKey", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
			try
			{
				// As long as the key is absent, no products are found.
				Assert.Empty(new InstalledProducts());

				using (var installation = new Installation())
				{
					installation.AddProduct("Editor_V13", "Editor", "V13");
					// The Path value under this key gives the installation root.
					using (RegistryKey registryKey = Registry.LocalMachine.CreateSubKey(key))
						registryKey.SetValue("Path", installation.Root);

					Assert.Equal(new[] { "Editor_V13" }, Ids(new InstalledProducts()));
				}
			}
			finally
			{
				// The registry folder is removed even when an assertion fails.
				Directory.Delete(registry, true);
			}
		}
	}
}
