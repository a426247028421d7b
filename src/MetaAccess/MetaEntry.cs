using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Archive = Siemens.Automation.Archiving.IDirectory;
using ArchiveFormat = Siemens.Automation.Archiving.ArchiveFormat;
using ZipExtractor = Siemens.Automation.Archiving.Private.ZipExtractor;
using StreamBasedArchive = Siemens.Automation.Archiving.StreamBasedArchiveInfo;
using ArchivedFile = Siemens.Automation.Archiving.IFile;
using ZlibDeflateStream = Siemens.Automation.Compression.ZlibDeflateStream;
using ZlibDeflateDictionary = Siemens.Automation.Compression.ZlibDeflateDictionary;

namespace Siemens.Automation.CompatibilityCheck.MetaAccess
{
	/// <summary>
	/// Basic class reading the update.versions information.
	/// </summary>
	internal sealed class MetaEntry : IDisposable
	{
		private readonly FileInfo m_FileInfo;
		private readonly string m_EntryName;
		private FileStream m_Stream;
		private Archive m_Archive;
		private Stream m_ArchivedFileStream;
		private ZlibDeflateStream m_DeflateStream;
		private XmlReader m_XmlReader;

		internal MetaEntry(FileInfo metaFileInfo, string entryName)
		{
			m_FileInfo = metaFileInfo;
			m_EntryName = entryName;
		}

		/// <summary>
		/// Lazy: the MPK is opened when enumeration starts and closed when it finishes or is
		/// abandoned. Each entry keeps only its name, because that stream is gone once the entry is
		/// read.
		/// </summary>
		public static IEnumerable<MetaEntry> GetEntries(FileInfo mpkFileInfo)
		{
			// A missing file yields no entries rather than throwing.
			if (!mpkFileInfo.Exists)
				yield break;

			using (FileStream fileStream = mpkFileInfo.OpenRead())
			{
				ZipExtractor zipExtractor;
				try
				{
					zipExtractor = new ZipExtractor(new StreamBasedArchive(fileStream, ArchiveFormat.Zip));
				}
				catch (Exception exception)
				{
					// A failing archive read is rethrown as IOException naming the file and its
					// size, with the original as inner exception.
					throw new IOException(string.Format("Unable to open MPK file {0} ({1} bytes)", fileStream.Name, fileStream.Length), exception);
				}

				using (Archive archive = zipExtractor)
				{
					foreach (ArchivedFile archivedFile in archive.GetFiles())
					{
						yield return new MetaEntry(mpkFileInfo, archivedFile.Name);
					}
				}
			}
		}

		/// <summary>
		/// Gets the name of the MPK entry being read.
		/// </summary>
		internal string Name
		{
			get { return m_EntryName; }
		}

		/// <summary>
		/// Gets an initialized <see cref="XmlReader">XmlReader</see> for reading the current file.
		/// </summary>
		/// <returns><see cref="XmlReader">XmlReader</see> ready to read the product file.</returns>
		internal XmlReader GetXml()
		{
			// Opens its own stream and archive, since the ones from enumeration may be closed by
			// now. A file that has vanished gives null.
			if (m_FileInfo.Exists)
			{
				m_Stream = m_FileInfo.OpenRead();
				m_Archive = new ZipExtractor(new StreamBasedArchive(m_Stream, ArchiveFormat.Zip));
				ArchivedFile archivedFile = m_Archive.GetFile(m_EntryName);
				m_ArchivedFileStream = archivedFile.OpenRead();
				// The compressed entries use a preset deflate dictionary, so decompression must
				// use the same bytes, encoded with code page 1252.
				m_DeflateStream = new ZlibDeflateStream(m_ArchivedFileStream, new ZlibDeflateDictionary(Encoding.GetEncoding(1252).GetBytes("<./>\r\n")));
				m_XmlReader = XmlReader.Create(m_DeflateStream);
			}
			return m_XmlReader;
		}

		/// <summary>
		/// Disposes all internally used streams that depend on file access and thus are to be
		/// disposed to avoid trouble with the file.
		/// </summary>
		public void Dispose()
		{
			if (m_XmlReader != null)
				m_XmlReader.Dispose();

			if (m_DeflateStream != null)
				m_DeflateStream.Dispose();

			if (m_ArchivedFileStream != null)
				m_ArchivedFileStream.Dispose();

			if (m_Archive != null)
				m_Archive.Dispose();

			if (m_Stream != null)
				m_Stream.Dispose();
		}
	}
}
