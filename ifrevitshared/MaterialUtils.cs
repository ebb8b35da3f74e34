/*
 * Runs single Revit material edits, each in its own transaction that is rolled back on failure.
 * One creates a named thermal asset element from a thermal material type name; the other paints a
 * face of an element with a material.
 */
using System;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public static class MaterialUtils
	{
		private static Autodesk.Revit.DB.Visual.Asset templateAsset;

		public static PropertySetElement CreateThermalAssetElement(Document document, string name, string templateName)
		{
			Transaction transaction = TransactionUtils.CreateDefaultTransaction("CreateThermalAssetElement", document, null);
			try
			{
				transaction.Start();
				// templateName must match a ThermalMaterialType member name exactly, since this
				// Enum.Parse is case-sensitive; any other text throws, and the catch below reports
				// it with the asset and template names.
				Autodesk.Revit.DB.ThermalMaterialType thermalMaterialType = (Autodesk.Revit.DB.ThermalMaterialType)Enum.Parse(typeof(Autodesk.Revit.DB.ThermalMaterialType), templateName);
				var thermalAsset = new ThermalAsset(name, thermalMaterialType);
				var propertySetElement = PropertySetElement.Create(document, thermalAsset);
				propertySetElement.Name = name;
				transaction.Commit();
				return propertySetElement;
			}
			catch (Exception ex)
			{
				transaction.RollBack();
				throw new Exception(string.Format("Thermal Asset {0} Creation From Template {1} Failed\n{2}", name, templateName, ex.Message));
			}
			finally
			{
				// Runs after both the commit path and the rollback path, so the transaction is
				// released either way.
				transaction.Dispose();
			}
		}

		/// <summary>
		/// Paints the element's face with the material in its own transaction, so it must not be
		/// called while another transaction is open on the document.
		/// </summary>
		public static void SetMaterial(Document document, Element element, Face face, Material material)
		{
			Transaction transaction = TransactionUtils.CreateDefaultTransaction("SetMaterial", document, null);
			try
			{
				transaction.Start();
				document.Paint(element.Id, face, material.Id);
				transaction.Commit();
			}
			catch (Exception)
			{
				transaction.RollBack();
				throw;
			}
		}
	}
}
