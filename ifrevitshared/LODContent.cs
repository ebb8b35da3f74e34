/*
 * Mutable record of one level-of-detail content: its source file and document paths, symbol name
 * and MIdent text, a main-content flag, coarse, medium and fine visibility flags, and the Revit
 * family symbol.
 */
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public class LODContent
	{
		private bool mainContent;
		private string sourceFilePath;
		private string documentPath;
		private string symbolName;
		private string mIdent;
		private bool visibleInCoarse;
		private bool visibleInMedium;
		private bool visibleInFine;
		private FamilySymbol familySymbol;

		/// <summary>
		/// All three visibility flags and MainContent start false, and FamilySymbol starts null.
		/// mIdent is left unassigned, so MIdent returns null until it is set, while the other
		/// strings start empty.
		/// </summary>
		public LODContent()
		{
			mainContent = false;
			sourceFilePath = string.Empty;
			documentPath = string.Empty;
			symbolName = string.Empty;
			visibleInCoarse = false;
			visibleInMedium = false;
			visibleInFine = false;
			familySymbol = null;
		}

		public bool MainContent
		{
			get { return mainContent; }
			set { mainContent = value; }
		}

		public string SourceFilePath
		{
			get { return sourceFilePath; }
			set { sourceFilePath = value; }
		}

		public string DocumentPath
		{
			get { return documentPath; }
			set { documentPath = value; }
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

		public bool VisibleInCoarse
		{
			get { return visibleInCoarse; }
			set { visibleInCoarse = value; }
		}

		public bool VisibleInMedium
		{
			get { return visibleInMedium; }
			set { visibleInMedium = value; }
		}

		public bool VisibleInFine
		{
			get { return visibleInFine; }
			set { visibleInFine = value; }
		}

		public FamilySymbol FamilySymbol
		{
			get { return familySymbol; }
			set { familySymbol = value; }
		}
	}
}
