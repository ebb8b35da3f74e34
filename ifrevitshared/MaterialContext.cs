/*
 * Bundles a material with optional structural and thermal property-set elements; none of them can
 * be changed after construction.
 */
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public class MaterialContext
	{
		private Material material;
		private PropertySetElement structural;
		private PropertySetElement thermal;

		public MaterialContext(Material _material, PropertySetElement _structural, PropertySetElement _thermal)
		{
			material = _material;
			structural = _structural;
			thermal = _thermal;
		}

		public MaterialContext(Material _material)
		{
			material = _material;
			structural = null;
			thermal = null;
		}

		/// <summary>
		/// The one-argument constructor leaves both assets null, so these flags are false; test
		/// them before using StructuralAsset or ThermalAsset.
		/// </summary>
		public bool HasStructuralAsset => structural != null;

		public bool HasThermalAsset => thermal != null;

		public Document Document => material.Document;

		public Material Common => material;

		public PropertySetElement StructuralAsset => structural;

		public PropertySetElement ThermalAsset => thermal;
	}
}
