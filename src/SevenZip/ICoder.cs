/*
 * Declares the interfaces a SevenZip coder can implement to report progress and to accept or write
 * its property settings.
 */
using System;
using System.IO;

namespace SevenZip
{		
	public interface ICodeProgress
	{
		void SetProgress(Int64 inSize, Int64 outSize);
	};
	
	public interface ISetDecoderProperties
	{
		void SetDecoderProperties(byte[] properties);
	}
	
	public interface ISetCoderProperties
	{
		void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
	}
	
	public interface IWriteCoderProperties
	{
		void WriteCoderProperties(System.IO.Stream outStream);
	}
}
