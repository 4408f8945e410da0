// Stands in for the LZMA SDK's SevenZip.Compression.LZMA.Decoder, handing on to SharpCompress's LzmaStream.
using System;
using System.ComponentModel;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	public class Decoder : ISetDecoderProperties
	{
		byte[] properties;

		public void SetDecoderProperties(byte[] properties)
		{
			if (properties == null || properties.Length < 5)
				throw new ArgumentException("LZMA properties need 5 bytes");
			this.properties = properties;
		}

		// Reads the raw LZMA stream at inStream's position and writes outSize bytes to outStream;
		// stops, setting e.Cancel, once the worker is asked to cancel. progress is not reported.
		public void Code(Stream inStream, Stream outStream, Int64 inSize, Int64 outSize, ICodeProgress progress, BackgroundWorker worker, DoWorkEventArgs e)
		{
			LzmaStream lzma = new LzmaStream(properties, inStream, -1, outSize);
			byte[] buffer = new byte[1 << 16];
			long done = 0;
			while (done < outSize)
			{
				if (worker != null && worker.CancellationPending)
				{
					if (e != null)
						e.Cancel = true;
					return;
				}
				int n = lzma.Read(buffer, 0, (int)Math.Min(buffer.Length, outSize - done));
				if (n == 0)
					throw new EndOfStreamException("LZMA data ends after " + done + " of " + outSize + " bytes");
				outStream.Write(buffer, 0, n);
				done += n;
			}
		}
	}
}
