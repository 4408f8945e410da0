/*
 * Plain records for command-line switches: SwitchForm keeps a switch's ID string, SwitchType,
 * Multi flag, length limits and PostCharSet, and SwitchResult starts with ThereIs false and an
 * empty PostStrings list.
 */
using System;
using System.Collections;

namespace SevenZip.CommandLineParser
{
	public class SwitchForm
	{
		public string IDString;
		public SwitchType Type;
		public bool Multi;
		public int MinLen;
		public int MaxLen;
		public string PostCharSet;
		public SwitchForm(string idString, SwitchType type, bool multi, 
				int minLen, int maxLen, string postCharSet)
		{
			IDString = idString;
			Type = type;
			Multi = multi;
			MinLen = minLen;
			MaxLen = maxLen;
			PostCharSet = postCharSet;
		}
		/// <summary>
		/// Fills MaxLen with 0 and PostCharSet with an empty string; the three-argument form below
		/// chains through here, so it also sets MinLen to 0.
		/// </summary>
		public SwitchForm(string idString, SwitchType type, bool multi, int minLen):
                this(idString, type, multi, minLen, 0, "") {}
        public SwitchForm(string idString, SwitchType type, bool multi):
                this(idString, type, multi, 0) {}
	}
	
	public class SwitchResult
	{
		public bool ThereIs;
		public bool WithMinus;
		public ArrayList PostStrings = new ArrayList();
		public int PostCharIndex;
		public SwitchResult()
		{
			ThereIs = false;
		}
	}
}
