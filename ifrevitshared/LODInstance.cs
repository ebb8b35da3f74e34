/*
 * Mutable record of one placed level-of-detail instance: its instance and symbol names, MIdent
 * text, the family parameter name, a placement transform and the Revit instance.
 */
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public class LODInstance
	{
		private string instanceName;
		private string symbolName;
		private string mIdent;
		private string familyParameterName;
		private Transform position;
		private FamilyInstance familyInstance;

		/// <summary>
		/// Every string starts empty and the position starts as the identity transform;
		/// FamilyInstance stays null until a caller stores one.
		/// </summary>
		public LODInstance()
		{
			instanceName = string.Empty;
			symbolName = string.Empty;
			mIdent = string.Empty;
			familyParameterName = string.Empty;
			position = Transform.Identity;
			familyInstance = null;
		}

		public string InstanceName
		{
			get { return instanceName; }
			set { instanceName = value; }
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

		public string FamilyParameterName
		{
			get { return familyParameterName; }
			set { familyParameterName = value; }
		}

		public Transform Position
		{
			get { return position; }
			set { position = value; }
		}

		public FamilyInstance FamilyInstance
		{
			get { return familyInstance; }
			set { familyInstance = value; }
		}
	}
}
