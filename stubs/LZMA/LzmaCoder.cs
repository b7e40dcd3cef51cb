// Stand-in for the 7-Zip LZMA SDK's SevenZip.Compression.LZMA.Encoder/Decoder, handing on to SharpCompress (see README).
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
	/// <summary>
	/// Ids of coder properties; the scripts set none, so no id is listed.
	/// </summary>
	public enum CoderPropID
	{
	}
}

namespace SevenZip.Compression.LZMA
{
	/// <summary>
	/// LZMA encoder, done by SharpCompress' LzmaStream with its default settings (lc 3, lp 0, pb 2,
	/// 1 MB dictionary). The 5 property bytes go out through WriteCoderProperties, the raw LZMA
	/// stream (no end marker) through Code.
	/// </summary>
	public class Encoder : IWriteCoderProperties
	{
		static readonly LzmaEncoderProperties _Properties = new LzmaEncoderProperties(false);
		static byte[] _PropertyBytes;

		public void WriteCoderProperties(Stream outStream)
		{
			if (_PropertyBytes == null)
			{
				using (var probe = LzmaStream.Create(_Properties, false, Stream.Null))
				{
					_PropertyBytes = probe.Properties;
				}
			}
			outStream.Write(_PropertyBytes, 0, _PropertyBytes.Length);
		}

		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			long startIn = inStream.CanSeek ? inStream.Position : 0;
			long startOut = outStream.CanSeek ? outStream.Position : 0;
			var lzma = LzmaStream.Create(_Properties, false, new KeepOpenStream(outStream));
			var buffer = new byte[1 << 16];
			long left = inSize < 0 ? long.MaxValue : inSize;
			while (left > 0)
			{
				int read = inStream.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
				if (read <= 0)
				{
					break;
				}
				lzma.Write(buffer, 0, read);
				left -= read;
			}
			// Disposing flushes the range coder into outStream.
			lzma.Dispose();
			if (progress != null)
			{
				progress.SetProgress(inStream.CanSeek ? inStream.Position - startIn : -1,
					outStream.CanSeek ? outStream.Position - startOut : -1);
			}
		}
	}

	/// <summary>
	/// LZMA decoder: takes the 5 property bytes, then decodes outSize bytes (all, when -1) from the raw
	/// stream into outStream, by SharpCompress' LzmaStream.
	/// </summary>
	public class Decoder : ISetDecoderProperties
	{
		byte[] _Properties;

		public void SetDecoderProperties(byte[] properties)
		{
			if (properties == null || properties.Length < 5)
			{
				throw new ArgumentException("LZMA needs 5 property bytes");
			}
			_Properties = (byte[])properties.Clone();
		}

		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			if (_Properties == null)
			{
				throw new InvalidOperationException("SetDecoderProperties was not called");
			}
			// inSize is a hint only, as in the SDK: the stream ends after outSize bytes.
			long startIn = inStream.CanSeek ? inStream.Position : 0;
			long written = 0;
			using (var lzma = LzmaStream.Create(_Properties, inStream, -1, outSize, true))
			{
				var buffer = new byte[1 << 16];
				int read;
				while ((read = lzma.Read(buffer, 0, buffer.Length)) > 0)
				{
					outStream.Write(buffer, 0, read);
					written += read;
				}
			}
			if (outSize >= 0 && written != outSize)
			{
				throw new InvalidDataException("LZMA data ended after " + written + " of " + outSize + " bytes");
			}
			if (progress != null)
			{
				progress.SetProgress(inStream.CanSeek ? inStream.Position - startIn : -1, written);
			}
		}
	}

	/// <summary>
	/// Lets LzmaStream be disposed without closing the caller's stream.
	/// </summary>
	sealed class KeepOpenStream : Stream
	{
		readonly Stream _Inner;

		public KeepOpenStream(Stream inner)
		{
			_Inner = inner;
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public override void Flush() { _Inner.Flush(); }
		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { _Inner.Write(buffer, offset, count); }
	}
}
