/*
 * Mutable record of one family symbol: its name, MIdent text and a list of LOD strings, all
 * starting empty.
 */
using System.Collections.Generic;

namespace Rentadex.BelriTia.Revit
{
	public class SymbolContent
	{
		private string symbolName;
		private string mIdent;
		private IList<string> lods;

		public SymbolContent()
		{
			symbolName = string.Empty;
			mIdent = string.Empty;
			lods = new List<string>();
		}

		public string SymbolName
		{
			get { return symbolName; }
			set { symbolName = value; }
		}

		public string MIdent
		{
			get { return mIdent; }
			set { mIdent = value; }
		}

		/// <summary>
		/// The setter replaces the whole list, so references taken earlier still point at the old
		/// list.
		/// </summary>
		public IList<string> LODs
		{
			get { return lods; }
			set { lods = value; }
		}
	}
}
