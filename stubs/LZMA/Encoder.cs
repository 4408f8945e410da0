// Stands in for the LZMA SDK's SevenZip.Compression.LZMA.Encoder, handing on to SharpCompress's LzmaStream.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	public class Encoder : IWriteCoderProperties
	{
		readonly LzmaEncoderProperties properties = LzmaEncoderProperties.Default;

		public void WriteCoderProperties(Stream outStream)
		{
			byte[] props = new LzmaStream(properties, false, Stream.Null).Properties;
			outStream.Write(props, 0, props.Length);
		}

		// Writes the raw LZMA stream (no header) of inSize bytes of inStream, or of all of it when inSize is -1. progress is not reported.
		public void Code(Stream inStream, Stream outStream, Int64 inSize, Int64 outSize, ICodeProgress progress)
		{
			LzmaStream lzma = new LzmaStream(properties, false, outStream);
			byte[] buffer = new byte[1 << 16];
			long done = 0;
			while (inSize < 0 || done < inSize)
			{
				int n = inStream.Read(buffer, 0, inSize < 0 ? buffer.Length : (int)Math.Min(buffer.Length, inSize - done));
				if (n == 0)
					break;
				lzma.Write(buffer, 0, n);
				done += n;
			}
			lzma.Dispose();
		}
	}
}
