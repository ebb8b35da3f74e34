// Stands in for Revit's API (RevitAPI.dll): Material, property set (thermal/structural asset) elements,
// appearance assets and Autodesk.Revit.DB.Visual, written from the add-in's calls. Plain and in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Visual;

namespace Autodesk.Revit.DB
{
    public partial class Material : Element
    {
        internal Material(Document d, string name) : base(d)
        {
            Name = name;
            Category = Category.Get(BuiltInCategory.OST_Materials);
            // Only these six identity parameters are created, each holding an empty string,
            // whereas a Revit material also carries others such as Keynote and Cost.
            AddParameter(BuiltInParameter.ALL_MODEL_DESCRIPTION, "Description", StorageType.String, string.Empty);
            AddParameter(BuiltInParameter.ALL_MODEL_MANUFACTURER, "Manufacturer", StorageType.String, string.Empty);
            AddParameter(BuiltInParameter.ALL_MODEL_MODEL, "Model", StorageType.String, string.Empty);
            AddParameter(BuiltInParameter.ALL_MODEL_URL, "URL", StorageType.String, string.Empty);
            AddParameter(BuiltInParameter.ALL_MODEL_MARK, "Mark", StorageType.String, string.Empty);
            AddParameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, "Comments", StorageType.String, string.Empty);
        }
        public static ElementId Create(Document document, string name)
        {
            if (document.AllElements.OfType<Material>().Any(m => m.Name == name)) throw new Autodesk.Revit.Exceptions.ArgumentException("A material named '" + name + "' already exists.");
            return new Material(document, name).Id;
        }
        public int Transparency { get; set; }
        public int Shininess { get; set; } = 64;
        public ElementId StructuralAssetId { get; set; } = ElementId.InvalidElementId;
        public ElementId ThermalAssetId { get; set; } = ElementId.InvalidElementId;
    }

    public enum ThermalMaterialType { Undefined, Solid, Liquid, Gas }
    /// <summary>
    /// Only Generic and Metal exist in this stub, whereas Revit's StructuralAssetClass also has
    /// values such as Concrete, Wood and Plastic.
    /// </summary>
    public enum StructuralAssetClass { Generic, Metal }

    /// <summary>Thermal asset; its values become the parameters of the property set element made from it.</summary>
    public partial class ThermalAsset
    {
        public ThermalAsset(string name, ThermalMaterialType type) { Name = name; ThermalMaterialType = type; }
        public string Name { get; set; }
        public ThermalMaterialType ThermalMaterialType { get; }
        public double ThermalConductivity { get; set; }
        public double SpecificHeat { get; set; }
        public double Density { get; set; }
        public double Emissivity { get; set; }
        public double Permeability { get; set; }
        public double Porosity { get; set; }
        public double Reflectivity { get; set; }
        public double ElectricalResistivity { get; set; }
        public ThermalAsset Copy() => (ThermalAsset)MemberwiseClone();
    }

    public partial class StructuralAsset
    {
        public StructuralAsset(string name, StructuralAssetClass assetClass) { Name = name; StructuralAssetClass = assetClass; }
        public string Name { get; set; }
        public StructuralAssetClass StructuralAssetClass { get; }
        public double Density { get; set; }
        public double ThermalExpansionCoefficient1 { get; set; }
        public double YoungModulus1 { get; set; }
        public double PoissonRatio1 { get; set; }
        public double ShearModulus1 { get; set; }
        public double MinimumYieldStress { get; set; }
        public double MinimumTensileStrength { get; set; }
        public StructuralAsset Copy() => (StructuralAsset)MemberwiseClone();
    }

    public partial class PropertySetElement : Element
    {
        /// <summary>
        /// Entries without a third colon-separated field are mirrored with BuiltInParameter.INVALID
        /// in this stub, whereas Revit exposes each of these asset values as its own
        /// PHY_MATERIAL_PARAM built-in parameter.
        /// </summary>
        private static readonly string[] thermalNames = { "Thermal Conductivity:ThermalConductivity:PHY_MATERIAL_PARAM_THERMAL_CONDUCTIVITY", "Specific Heat:SpecificHeat:PHY_MATERIAL_PARAM_SPECIFIC_HEAT", "Density:Density", "Emissivity:Emissivity",
            "Permeability:Permeability", "Porosity:Porosity", "Reflectivity:Reflectivity", "Electrical Resistivity:ElectricalResistivity" };
        private static readonly string[] structuralNames = { "Density:Density:PHY_MATERIAL_PARAM_STRUCTURAL_DENSITY", "Thermal Expansion Coefficient:ThermalExpansionCoefficient1", "Young Modulus:YoungModulus1:PHY_MATERIAL_PARAM_YOUNG_MOD1",
            "Poisson Ratio:PoissonRatio1", "Shear Modulus:ShearModulus1", "Minimum Yield Stress:MinimumYieldStress", "Minimum Tensile Strength:MinimumTensileStrength" };
        private ThermalAsset thermal;
        private StructuralAsset structural;
        private PropertySetElement(Document d, string name) : base(d) { Name = name; }
        public static PropertySetElement Create(Document document, ThermalAsset asset)
        {
            var e = new PropertySetElement(document, asset.Name) { thermal = asset.Copy() };
            e.Mirror(thermalNames, e.thermal);
            return e;
        }
        public static PropertySetElement Create(Document document, StructuralAsset asset)
        {
            var e = new PropertySetElement(document, asset.Name) { structural = asset.Copy() };
            e.Mirror(structuralNames, e.structural);
            return e;
        }
        private void Mirror(string[] names, object asset)
        {
            foreach (var n in names)
            {
                var parts = n.Split(':');
                AddParameter(new InternalDefinition(parts[0], parts.Length > 2 ? (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), parts[2]) : BuiltInParameter.INVALID, StorageType.Double), (double)asset.GetType().GetProperty(parts[1]).GetValue(asset));
            }
        }
        private T Read<T>(string[] names, T asset) where T : class
        {
            if (asset == null) return null;
            foreach (var n in names)
            {
                var parts = n.Split(':');
                asset.GetType().GetProperty(parts[1]).SetValue(asset, LookupParameter(parts[0]).AsDouble());
            }
            return asset;
        }
        public ThermalAsset GetThermalAsset() => Read(thermalNames, thermal?.Copy());
        public StructuralAsset GetStructuralAsset() => Read(structuralNames, structural?.Copy());
    }
}

namespace Autodesk.Revit.DB.Visual
{
    public partial class AssetProperty
    {
    }

    public partial class Asset : AssetProperty
    {
    }
}
