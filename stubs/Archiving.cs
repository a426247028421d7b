// Stand-in for the outside archive assembly that MetaEntry uses: only the members that it calls, reading a zip
// archive through System.IO.Compression.ZipArchive.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Siemens.Automation.Archiving
{
	/// <summary>
	/// Format of an archive.
	/// </summary>
	public enum ArchiveFormat
	{
		/// <summary>
		/// Zip archive.
		/// </summary>
		Zip
	}

	/// <summary>
	/// A directory of archived files.
	/// </summary>
	public interface IDirectory : IDisposable
	{
		/// <summary>
		/// Gets all files of the directory.
		/// </summary>
		IEnumerable<IFile> GetFiles();

		/// <summary>
		/// Gets the file of the given name; null if there is none.
		/// </summary>
		IFile GetFile(string name);
	}

	/// <summary>
	/// An archived file.
	/// </summary>
	public interface IFile
	{
		/// <summary>
		/// Gets the name of the file within the archive.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Opens the file's content for reading.
		/// </summary>
		Stream OpenRead();
	}

	/// <summary>
	/// An archive held by a stream that stays owned by the caller.
	/// </summary>
	public sealed class StreamBasedArchiveInfo
	{
		private readonly Stream m_Stream;

		/// <summary>
		/// Zip is the only format there is.
		/// </summary>
		public StreamBasedArchiveInfo(Stream stream, ArchiveFormat format)
		{
			m_Stream = stream;
		}

		internal Stream Stream
		{
			get { return m_Stream; }
		}
	}
}

namespace Siemens.Automation.Archiving.Private
{
	/// <summary>
	/// Delegate of a function with one argument.
	/// </summary>
	public delegate TResult Func<in T, out TResult>(T arg);

	/// <summary>
	/// Reads the files of a zip archive.
	/// </summary>
	public sealed class ZipExtractor : IDirectory
	{
		private readonly ZipArchive m_Archive;

		/// <summary>
		/// Opens the archive; a stream that holds no zip archive throws <see cref="InvalidDataException"/>.
		/// </summary>
		public ZipExtractor(StreamBasedArchiveInfo archiveInfo)
		{
			m_Archive = new ZipArchive(archiveInfo.Stream, ZipArchiveMode.Read, true);
		}

		public IEnumerable<IFile> GetFiles()
		{
			var files = new List<IFile>();
			foreach (ZipArchiveEntry entry in m_Archive.Entries)
			{
				// Directory entries have no name of their own.
				if (entry.Name.Length > 0)
					files.Add(new ZipFile(entry));
			}
			return files;
		}

		public IFile GetFile(string name)
		{
			ZipArchiveEntry entry = m_Archive.GetEntry(name);
			return entry == null ? null : new ZipFile(entry);
		}

		public void Dispose()
		{
			m_Archive.Dispose();
		}

		private sealed class ZipFile : IFile
		{
			private readonly ZipArchiveEntry m_Entry;

			internal ZipFile(ZipArchiveEntry entry)
			{
				m_Entry = entry;
			}

			public string Name
			{
				get { return m_Entry.FullName; }
			}

			public Stream OpenRead()
			{
				return m_Entry.Open();
			}
		}
	}
}
