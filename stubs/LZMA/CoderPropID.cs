// Stands in for SevenZip.CoderPropID of the LZMA SDK: only named by ISetCoderProperties (src/SevenZip/ICoder.cs), no value is used.
namespace SevenZip
{
	public enum CoderPropID
	{
	}
}
