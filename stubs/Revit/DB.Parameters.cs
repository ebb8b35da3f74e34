// Stands in for Revit's API (RevitAPI.dll): Parameter, definitions and the shared parameter file, written
// from the add-in's calls. Values are kept in Revit's internal units (feet, radians); display strings use
// millimetres for lengths and degrees for angles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract partial class Definition
    {
        internal ForgeTypeId spec;
        internal ForgeTypeId group;
        internal BuiltInParameterGroup parameterGroup = BuiltInParameterGroup.INVALID;
        protected Definition(string name, ForgeTypeId spec) { Name = name; this.spec = spec; }
        public string Name { get; internal set; }
        public ForgeTypeId GetGroupTypeId() => group ?? new ForgeTypeId(string.Empty);
        public ForgeTypeId GetDataType() => spec ?? new ForgeTypeId(string.Empty);
        internal virtual StorageType StorageType => StorageFor(spec);
        internal static StorageType StorageFor(ForgeTypeId spec)
        {
            if (spec == null) return StorageType.String;
            if (spec == SpecTypeId.String.Text || spec == SpecTypeId.String.Url) return StorageType.String;
            if (spec == SpecTypeId.Boolean.YesNo) return StorageType.Integer;
            var t = (spec.TypeId ?? string.Empty).ToLowerInvariant();
            if (t.Length == 0 || t.Contains("string") || t.Contains("text") || t.Contains("url")) return StorageType.String;
            if (t.Contains("int") || t.Contains("bool")) return StorageType.Integer;
            if (t.Contains("reference") || t.Contains("material")) return StorageType.ElementId;
            return StorageType.Double;
        }
    }

    public partial class InternalDefinition : Definition
    {
        internal StorageType? storage;
        internal bool readOnly;
        internal InternalDefinition(string name, ForgeTypeId spec) : base(name, spec) { }
        internal InternalDefinition(string name, BuiltInParameter bip, StorageType st, ForgeTypeId spec = null) : base(name, spec ?? SpecFor(st)) { BuiltInParameter = bip; storage = st; }
        private static ForgeTypeId SpecFor(StorageType st) =>
            st == StorageType.Double ? SpecTypeId.Length : st == StorageType.String ? SpecTypeId.String.Text :
            new ForgeTypeId(st == StorageType.Integer ? "autodesk.spec:spec.int64-2.0.0" : "autodesk.spec.reference:material-1.0.0");
        public BuiltInParameter BuiltInParameter { get; } = BuiltInParameter.INVALID;
        internal override StorageType StorageType => storage ?? base.StorageType;
    }

    public partial class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, ForgeTypeId spec, Guid guid, DefinitionGroup owner) : base(name, spec) { GUID = guid; OwnerGroup = owner; }
        public Guid GUID { get; }
        public DefinitionGroup OwnerGroup { get; }
        public bool Visible { get; internal set; } = true;
        public string Description { get; internal set; } = string.Empty;
        public bool UserModifiable { get; internal set; } = true;
    }

    public partial class Definitions : IEnumerable<Definition>
    {
        internal readonly DefinitionGroup group;
        internal readonly List<ExternalDefinition> list = new List<ExternalDefinition>();
        internal Definitions(DefinitionGroup g) { group = g; }
        public IEnumerator<Definition> GetEnumerator() => list.Cast<Definition>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class DefinitionGroup
    {
        internal readonly DefinitionFile file;
        internal DefinitionGroup(DefinitionFile f, int id, string name) { file = f; Id = id; Name = name; Definitions = new Definitions(this); }
        internal int Id { get; }
        public string Name { get; }
        public Definitions Definitions { get; }
    }

    public partial class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        internal readonly DefinitionFile file;
        internal readonly List<DefinitionGroup> list = new List<DefinitionGroup>();
        internal DefinitionGroups(DefinitionFile f) { file = f; }
        public IEnumerator<DefinitionGroup> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Revit's tab-separated shared parameter file (*META, *GROUP, *PARAM sections), read when opened.</summary>
    public partial class DefinitionFile
    {
        internal DefinitionFile(string path) { Filename = path; Groups = new DefinitionGroups(this); }
        public string Filename { get; }
        public DefinitionGroups Groups { get; }

        internal static DefinitionFile Read(string path)
        {
            var f = new DefinitionFile(path);
            if (!File.Exists(path)) return null;
            foreach (var line in File.ReadAllLines(path))
            {
                var c = line.Split('\t');
                if (c[0] == "GROUP" && c.Length >= 3) f.Groups.list.Add(new DefinitionGroup(f, int.Parse(c[1], CultureInfo.InvariantCulture), c[2]));
                else if (c[0] == "PARAM" && c.Length >= 6)
                {
                    var g = f.Groups.list.FirstOrDefault(x => x.Id.ToString(CultureInfo.InvariantCulture) == c[5]);
                    if (g == null || !Guid.TryParse(c[1], out var guid)) continue;
                    g.Definitions.list.Add(new ExternalDefinition(c[2], SpecFor(c[3]), guid, g)
                    {
                        Visible = c.Length <= 6 || c[6] != "0",
                        Description = c.Length > 7 ? c[7] : string.Empty, UserModifiable = c.Length <= 8 || c[8] != "0"
                    });
                }
            }
            return f;
        }
        private static readonly string[,] dataTypes = { { "TEXT", "Text" }, { "URL", "Url" }, { "YESNO", "YesNo" }, { "INTEGER", "Integer" }, { "NUMBER", "Number" },
            { "LENGTH", "Length" }, { "AREA", "Area" }, { "VOLUME", "Volume" }, { "ANGLE", "Angle" }, { "MATERIAL", "Material" } };
        internal static ForgeTypeId SpecFor(string dataType)
        {
            switch (dataType)
            {
                case "TEXT": return SpecTypeId.String.Text;
                case "URL": return SpecTypeId.String.Url;
                case "YESNO": return SpecTypeId.Boolean.YesNo;
            }
            for (int i = 0; i < dataTypes.GetLength(0); i++)
                if (dataTypes[i, 0] == dataType)
                {
                    var p = typeof(SpecTypeId).GetProperty(dataTypes[i, 1]);
                    if (p != null) return (ForgeTypeId)p.GetValue(null);
                }
            return new ForgeTypeId(dataType);
        }
    }

    public partial class Parameter
    {
        internal readonly Element owner;
        internal object value;
        internal bool readOnly;
        internal Parameter(Element e, Definition d) { owner = e; Definition = d; readOnly = (d as InternalDefinition)?.readOnly ?? false; }
        public Definition Definition { get; }
        public StorageType StorageType => Definition.StorageType;
        public bool IsReadOnly => readOnly;
        public bool HasValue => value != null;

        public double AsDouble() => value is double d ? d : value is int i ? i : 0.0;
        public int AsInteger() => value is int i ? i : 0;
        public string AsString() => StorageType == StorageType.String ? value as string : null;
        public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;
        public string AsValueString() => Format(value, Definition);

        private bool Store(object v, StorageType st)
        {
            if (readOnly) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is read-only.");
            if (StorageType != st) return false;
            owner?.doc?.CheckModifiable();
            var old = value;
            owner?.doc?.Journal(() => { value = old; owner.Invalidate(); });
            value = v;
            owner?.Invalidate();
            return true;
        }
        public bool Set(double v) => Store(v, StorageType.Double);
        public bool Set(int v) => Store(v, StorageType.Integer);
        public bool Set(string v) => Store(v ?? string.Empty, StorageType.String);
        public bool Set(ElementId v) => Store(v, StorageType.ElementId);
        public bool SetValueString(string text) => TryParse(text, Definition, out var v) && Store(v, StorageType);

        internal static object Default(StorageType st) =>
            st == StorageType.Double ? 0.0 : st == StorageType.Integer ? 0 : st == StorageType.ElementId ? (object)ElementId.InvalidElementId : string.Empty;

        private static readonly (string unit, double toFeet)[] lengthUnits =
            { ("mm", 1 / 304.8), ("cm", 1 / 30.48), ("m", 1 / 0.3048), ("km", 1000 / 0.3048), ("in", 1 / 12.0), ("\"", 1 / 12.0), ("ft", 1.0), ("'", 1.0) };
        private static string Kind(Definition d) { var t = (d?.GetDataType().TypeId ?? string.Empty).ToLowerInvariant(); return t.Contains("length") ? "length" : t.Contains("angle") ? "angle" : string.Empty; }

        internal static string Format(object v, Definition d)
        {
            if (v == null) return null;
            if (v is double x)
            {
                switch (Kind(d))
                {
                    case "length": return (x * 304.8).ToString("0.###", CultureInfo.InvariantCulture) + " mm";
                    case "angle": return (x * 180.0 / Math.PI).ToString("0.###", CultureInfo.InvariantCulture) + "°";
                    default: return x.ToString("0.######", CultureInfo.InvariantCulture);
                }
            }
            if (v is int i) return d?.GetDataType() == SpecTypeId.Boolean.YesNo ? (i != 0 ? "Yes" : "No") : i.ToString(CultureInfo.InvariantCulture);
            return v.ToString();
        }

        internal static bool TryParse(string text, Definition d, out object v)
        {
            v = null;
            text = (text ?? string.Empty).Trim();
            switch (d.StorageType)
            {
                case StorageType.String: v = text; return true;
                case StorageType.ElementId:
                    if (!long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id)) return false;
                    v = new ElementId(id); return true;
                case StorageType.Integer:
                    if (string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase)) { v = 1; return true; }
                    if (string.Equals(text, "no", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "false", StringComparison.OrdinalIgnoreCase)) { v = 0; return true; }
                    if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n)) return false;
                    v = n; return true;
            }
            string kind = Kind(d);
            double factor = kind == "length" ? 1 / 304.8 : kind == "angle" ? Math.PI / 180.0 : 1.0;
            if (kind == "length")
                foreach (var (unit, toFeet) in lengthUnits)
                    if (text.EndsWith(unit, StringComparison.OrdinalIgnoreCase)) { text = text.Substring(0, text.Length - unit.Length).Trim(); factor = toFeet; break; }
            if (kind == "angle" && text.EndsWith("°")) text = text.Substring(0, text.Length - 1).Trim();
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var x)) return false;
            v = x * factor;
            return true;
        }
    }
}
