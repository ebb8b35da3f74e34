using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// A family type shown as a representation of its family.
	/// </summary>
	public class FamilyTypeProxy : ModelRepresentationProxy
	{
        private Autodesk.Revit.DB.FamilyType familyType;

		public Autodesk.Revit.DB.FamilyType RevitFamilyType
		{
			get
			{
				return familyType;
			}
		}
    }
}
