// Stand-in for the outside compression assembly that MetaEntry uses: only the members that it calls, inflating a
// zlib stream with a preset dictionary through SharpZipLib's Inflater.
using System;
using System.IO;
using Inflater = ICSharpCode.SharpZipLib.Zip.Compression.Inflater;

namespace Siemens.Automation.Compression
{
	/// <summary>
	/// Preset dictionary of a zlib stream.
	/// </summary>
	public sealed class ZlibDeflateDictionary
	{
		private readonly byte[] m_Bytes;

		public ZlibDeflateDictionary(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		internal byte[] Bytes
		{
			get { return m_Bytes; }
		}
	}

	/// <summary>
	/// Read-only stream that inflates a zlib stream whose header may ask for the preset dictionary.
	/// </summary>
	public sealed class ZlibDeflateStream : Stream
	{
		private readonly Stream m_BaseStream;
		private readonly ZlibDeflateDictionary m_Dictionary;
		private readonly Inflater m_Inflater = new Inflater();
		private readonly byte[] m_Input = new byte[4096];

		public ZlibDeflateStream(Stream stream, ZlibDeflateDictionary dictionary)
		{
			m_BaseStream = stream;
			m_Dictionary = dictionary;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			while (count > 0 && !m_Inflater.IsFinished)
			{
				int inflated = m_Inflater.Inflate(buffer, offset, count);
				if (inflated > 0)
					return inflated;

				if (m_Inflater.IsNeedingDictionary)
					m_Inflater.SetDictionary(m_Dictionary.Bytes);
				else if (m_Inflater.IsNeedingInput)
				{
					int read = m_BaseStream.Read(m_Input, 0, m_Input.Length);
					if (read <= 0)
						throw new EndOfStreamException("The zlib stream ends before its last block.");
					m_Inflater.SetInput(m_Input, 0, read);
				}
			}
			return 0;
		}

		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void Flush()
		{
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_BaseStream.Dispose();
			base.Dispose(disposing);
		}
	}
}
