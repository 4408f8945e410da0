/*
 * Holds plain data for the SevenZip command-line parser: a command's ID string with a second-word
 * flag, and a character set with an end-symbol flag.
 */
namespace SevenZip.CommandLineParser
{
	public class CommandForm
	{
		public bool SecondWord;
		public string IDString = "";
		public CommandForm(string idString, bool secondWord)
		{
			IDString = idString;
			SecondWord = secondWord;
		}
	};
	
	class CommandSubCharsSet
	{
		public string Chars = "";
		public bool EndSymbol = false;
	};
}
