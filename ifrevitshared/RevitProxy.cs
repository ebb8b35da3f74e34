/*
 * Wraps Revit objects in proxy classes that a scripting layer calls: attributes, family types,
 * bounding boxes, material values, selection callbacks and windows. Each proxy member goes through
 * ProxyUtils.Run. When the shared Helper reports that a call must be forwarded, Run forwards it.
 * Otherwise Run executes the Revit-side body and stores any error in Helper.Error. Document
 * changes go through ProxyUtils.Modify, which reuses an open transaction or opens its own.
 * Parameter values cross the boundary as integer attribute codes and storage-ready objects
 * converted with invariant culture, while the material classes turn text values into changes on a
 * MaterialContext.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Base for a named, typed value on one document. Subclasses supply validity, name, nested
    /// attributes, integer type and class codes, the value and its read-only state. Being
    /// comparable lets lists of attributes be sorted by name.
    /// </summary>
    public abstract class AttributeProxy : ContextObject, IComparable<AttributeProxy>
    {
        protected ScriptingRootProxy scriptingRoot;
        protected Document document;

        /// <summary>
        /// The base receives the root's Helper, so every attribute shares the root's thread check
        /// and error slot used by ProxyUtils.Run.
        /// </summary>
        public AttributeProxy(ScriptingRootProxy _scriptingRoot, Document _document) : base(_scriptingRoot.Helper)
        {
            scriptingRoot = _scriptingRoot;
            document = _document;
        }

        /// <summary>
        /// Orders attributes by name.
        /// </summary>
        public int CompareTo(AttributeProxy other)
        {
            // A null other sorts before this attribute. The ordinal compare is case-sensitive, so
            // "Width" sorts before "depth" because 'W' (87) is less than 'd' (100).
            return other == null ? 1 : string.Compare(GetName(), other.GetName(), StringComparison.Ordinal);
        }

        public abstract bool IsValid();

        public abstract string GetName();

        public abstract IList<AttributeProxy> GetAttributes();

        public abstract int GetAttributeType();

        public abstract int GetAttributeClass();

        public abstract object GetValue();

        public abstract int SetValue(object value);

        public abstract bool IsReadOnly();
    }

    /// <summary>
    /// Exposes a placed element's bounding box as an attribute; the base's GetBoxValue turns the
    /// box into the returned value.
    /// </summary>
    public class ElementBoundingBoxParameterProxy
        : BoundingBoxParameterProxy
    {
        private Element element;
        private string name;

        public ElementBoundingBoxParameterProxy(ScriptingRootProxy _scriptingRoot, Document _document, Element _element, string _name) : base(_scriptingRoot, _document, _name)
        {
            element = _element;
            name = _name;
        }

        public override bool IsValid()
        {
            // IsValidObject becomes false once the element is deleted or its document is closed,
            // so a stale proxy reports invalid instead of failing on first use.
            return element != null && element.IsValidObject;
        }

        public override object GetValue()
        {
            // Passing null as the view asks Revit for the model-space box rather than the box in a
            // particular view.
            return ProxyUtils.Run(this, () => Helper.Invoke<object>(this, "GetValue"), () => GetBoxValue(element.get_BoundingBox(null)));
        }
    }

    /// <summary>
    /// A family type loaded in a project. It exposes the type's parameters, its family, the
    /// instances placed from it, their shared nested instances, and export through the family
    /// editor.
    /// </summary>
    public class FamilySymbolProxy
        : ModelRepresentationProxy
    {
        private FamilySymbol familySymbol;

        public FamilySymbolProxy(ScriptingRootProxy _scriptingRoot, Document _document, FamilySymbol _familySymbol) : base(_scriptingRoot, _document)
        {
            familySymbol = _familySymbol;
        }

        public override bool IsValid()
        {
            return familySymbol != null && familySymbol.IsValidObject;
        }

        public override string GetName()
        {
            return ProxyUtils.Run(this, () => Helper.Invoke<string>(this, "GetName"), () => familySymbol.Name);
        }

        public override IEnumerable<AttributeProxy> GetAttributes()
        {
            // One attribute proxy per parameter, in the collection's order. Each proxy is bound to
            // the symbol, so reads and writes act on the type and not on its instances.
            return ProxyUtils.Run(this, () => Helper.Invoke<IEnumerable<AttributeProxy>>(this, "GetAttributes"), () =>
            {
                List<AttributeProxy> list = new List<AttributeProxy>();
                foreach (Parameter parameter in familySymbol.Parameters)
                {
                    list.Add(new FamilySymbolParameterProxy(scriptingRoot, document, familySymbol, parameter));
                }
                return list;
            });
        }

        public override ModelDefinitionProxy GetOwner()
        {
            // Each call builds a new proxy for the symbol's family rather than returning a cached
            // one.
            return ProxyUtils.Run(this, () => Helper.Invoke<ModelDefinitionProxy>(this, "GetOwner"), () => new EmbeddedFamilyProxy(scriptingRoot, document, familySymbol.Family));
        }

        /// <summary>
        /// 2: a type loaded into a project (a family editor type is 1).
        /// </summary>
        public override int GetRepresentationType()
        {
            return 2;
        }

        public override string GetFamilyTableMemberName()
        {
            // The type name also serves as the family table member name.
            return GetName();
        }

        public override FamilyInstanceProxy GetFeatureByName(string name)
        {
            // Matches either the instance name or the element id as text, such as "314". The first
            // match in GetFeatures order wins, and the result is null when nothing matches.
            return ProxyUtils.Run(this, () => Helper.Invoke<FamilyInstanceProxy, string>(this, "GetFeatureByName", name), () => ProxyUtils.FindInstance(GetFeatures(), name));
        }

        /// <summary>
        /// The sub-components (shared nested instances) of the placed instances of this type.
        /// </summary>
        public override IEnumerable<FamilyInstanceProxy> GetFeatures()
        {
            return ProxyUtils.Run(this, () => Helper.Invoke<IEnumerable<FamilyInstanceProxy>>(this, "GetFeatures"), () =>
            {
                List<FamilyInstanceProxy> list = new List<FamilyInstanceProxy>();
                foreach (FamilyInstanceProxy component in GetComponents())
                {
                    // Nested instances are collected per placed component, so two placed instances
                    // of this type contribute their sub-components separately.
                    foreach (ElementId id in component.RevitFamilyInstance.GetSubComponentIds())
                    {
                        // Each sub-component id is resolved in this same project document.
                        list.Add(new FamilyInstanceProxy(scriptingRoot, document, (FamilyInstance)document.GetElement(id)));
                    }
                }
                return list;
            });
        }

        /// <summary>
        /// The instances of this type placed in the project.
        /// </summary>
        public override IEnumerable<FamilyInstanceProxy> GetComponents()
        {
            return ProxyUtils.Run(this, () => Helper.Invoke<IEnumerable<FamilyInstanceProxy>>(this, "GetComponents"), () =>
            {
                List<FamilyInstanceProxy> list = new List<FamilyInstanceProxy>();
                // Scans every FamilyInstance in the whole document and keeps those whose type id
                // equals this symbol's, so the cost grows with the size of the project.
                foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)))
                {
                    if (((FamilyInstance)element).Symbol.Id == familySymbol.Id)
                    {
                        list.Add(new FamilyInstanceProxy(scriptingRoot, document, (FamilyInstance)element));
                    }
                }
                return list;
            });
        }

        public override bool CanExportToFormat(string format)
        {
            // Format support depends only on FileExportUtils, not on this particular type.
            return FileExportUtils.Supports(format);
        }

        /// <summary>
        /// Opens the family, makes this type current there, exports it and closes the family unsaved.
        /// </summary>
        public override int ExportToFile(string fileName, string format, Dictionary<string, string> @params)
        {
            // The body returns 0 on success. If it fails on the API thread, Run returns the -1
            // fallback and leaves the exception in Helper.Error.
            return ProxyUtils.Run(this, () => Helper.Invoke<int, string, string, Dictionary<string, string>>(this, "ExportToFile", fileName, format, @params), () =>
            {
                // EditFamily opens a separate family document. Closing it with false discards the
                // type switch, so the family loaded in the project is left as it was.
                Document familyDocument = document.EditFamily(familySymbol.Family);
                try
                {
                    FamilyManager manager = familyDocument.FamilyManager;
                    // Types are matched by name. If no name matches, the export uses whichever
                    // type is already current in the family document.
                    foreach (FamilyType familyType in manager.Types)
                    {
                        if (familyType.Name == familySymbol.Name)
                        {
                            // The freshly opened family document has no open transaction, so
                            // Modify starts one for the switch.
                            ProxyUtils.Modify(familyDocument, "SetCurrentType", () => manager.CurrentType = familyType);
                        }
                    }
                    FileExportUtils.Export(familyDocument, fileName, format, @params);
                }
                finally
                {
                    // The finally block closes the family document even when the export throws;
                    // the exception then reaches Run.
                    familyDocument.Close(false);
                }
                return 0;
            }, -1);
        }
    }

    /// <summary>
    /// Bounding box of a family document's geometry as it looks under one family type, read through
    /// the document's FamilyManager.
    /// </summary>
    public class FamilyTypeBoundingBoxParameterProxy
        : BoundingBoxParameterProxy
    {
        private FamilyType familyType;
        private string name;

        public FamilyTypeBoundingBoxParameterProxy(ScriptingRootProxy _scriptingRoot, Document _document, FamilyType _familyType, string _name) : base(_scriptingRoot, _document, _name)
        {
            familyType = _familyType;
            name = _name;
        }

        public override bool IsValid()
        {
            // Validity only checks for a reference; it makes no Revit-side liveness check like the
            // element variant's.
            return familyType != null;
        }

        /// <summary>
        /// Makes the type current and bounds the family document's geometry.
        /// </summary>
        public override object GetValue()
        {
            return ProxyUtils.Run(this, () => Helper.Invoke<object>(this, "GetValue"), () =>
            {
                FamilyManager manager = document.FamilyManager;
                // The type is switched only when it differs by name, which avoids opening a
                // transaction when it is already current. The switched type stays current after
                // the read.
                if (manager.CurrentType == null || manager.CurrentType.Name != familyType.Name)
                {
                    ProxyUtils.Modify(document, "SetCurrentType", () => manager.CurrentType = familyType);
                }
                return GetBoxValue(FileExportUtils.GetBoundingBox(document));
            });
        }
    }

    /// <summary>
    /// Contract for an exporter that states which formats it handles and writes a document to a
    /// path using string options.
    /// </summary>
    public interface FileExporter
    {
        bool Supports(string format);
        void Export(Document document, string filePath, IDictionary<string, string> options);
    }

    /// <summary>
    /// P/Invoke declarations of user32 window functions. SetLastError = true lets callers read the
    /// Win32 error with Marshal.GetLastWin32Error after a failed call.
    /// </summary>
    public static class GuiNativeMethods
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetParent(IntPtr hwndChild, IntPtr hwndNewParent);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool MoveWindow(IntPtr hwnd, int x, int y, int cx, int cy, bool repaint);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowPos(IntPtr hwnd, int hwndInsertAfter, int x, int y, int cx, int cy, int flags);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowLong(IntPtr hwnd, int nIndex, int value);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr InvalidateRect(IntPtr hwnd, IntPtr rect, bool erase);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool DestroyWindow(IntPtr hwnd);
    }

    public enum HvacConnectorDesignation
    {
        Global,
        System,
        Supply,
        Return,
        Exhaust
    }

    /// <summary>
    /// Converts a number given in a named unit into Revit's internal units, for example 1 in
    /// "Meters" becomes about 3.2808 (feet).
    /// </summary>
    public class MaterialInternalUnitsValueConverter
        : MaterialValueConverter
    {
        private string sourceUnit;

        public MaterialInternalUnitsValueConverter(string _sourceUnit)
        {
            sourceUnit = _sourceUnit;
        }

        /// <summary>
        /// Reads the value in sourceUnit, the name of a UnitTypeId member (e.g. "Megapascals"), and
        /// returns it in internal units, both as invariant text.
        /// </summary>
        public override string Convert(Document document, string orgValue)
        {
            // Non-numeric text throws FormatException. The decimal separator is always '.',
            // whatever the machine's culture.
            double value = double.Parse(orgValue, System.Globalization.CultureInfo.InvariantCulture);
            // sourceUnit must exactly match the name of a public static property of UnitTypeId;
            // any other name makes GetProperty return null and the conversion throws.
            ForgeTypeId unit = (ForgeTypeId)typeof(UnitTypeId).GetProperty(sourceUnit).GetValue(null);
            // The "R" format round-trips, so parsing the text back yields the same double.
            return UnitUtils.ConvertToInternalUnits(value, unit).ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Writes a named parameter on the material itself (context.Common) through the base's
    /// SetParameter.
    /// </summary>
    public class MaterialParameterValueSetter
        : MaterialValueSetter
    {
        private string parameterName;

        public MaterialParameterValueSetter(string _parameterName)
        {
            parameterName = _parameterName;
        }

        public override void SetValue(MaterialContext context, string value)
        {
            SetParameter(context.Common, parameterName, value);
        }
    }

    /// <summary>
    /// Targets a parameter of the material's structural asset, identified by name.
    /// </summary>
    public class MaterialPhysicalAssetParameterValueSetter
        : MaterialValueSetter
    {
        private string name;

        public MaterialPhysicalAssetParameterValueSetter(string _name)
        {
            name = _name;
        }

        /// <summary>
        /// Sets the structural asset's parameter; does nothing without a structural asset.
        /// </summary>
        public override void SetValue(MaterialContext context, string value)
        {
            if (context.HasStructuralAsset) SetParameter(context.StructuralAsset, name, value);
        }
    }

    public class MaterialPropertyValueSetter
        : MaterialValueSetter
    {
        private string propertyName;

        public MaterialPropertyValueSetter(string _propertyName)
        {
            propertyName = _propertyName;
        }

        /// <summary>
        /// Sets the material's .NET property of that name, the text changed to its type invariantly.
        /// </summary>
        public override void SetValue(MaterialContext context, string value)
        {
            // The name must match a public property of Material; otherwise GetProperty returns
            // null and the call throws.
            System.Reflection.PropertyInfo property = typeof(Material).GetProperty(propertyName);
            // ChangeType parses the text into the property's type, for example "40" into the int
            // 40 for an integer property.
            property.SetValue(context.Common, System.Convert.ChangeType(value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Targets a parameter of the material's thermal asset, identified by name.
    /// </summary>
    public class MaterialThermalAssetParameterValueSetter
        : MaterialValueSetter
    {
        private string name;

        public MaterialThermalAssetParameterValueSetter(string _name)
        {
            name = _name;
        }

        /// <summary>
        /// Sets the thermal asset's parameter; does nothing without a thermal asset.
        /// </summary>
        public override void SetValue(MaterialContext context, string value)
        {
            if (context.HasThermalAsset) SetParameter(context.ThermalAsset, name, value);
        }
    }

    public enum PipeConnectorDesignation
    {
        Global,
        System,
        Supply,
        Return
    }

    public enum PipeConnectorFunction
    {
        E,
        A,
        U,
        B
    }

    /// <summary>
    /// What the proxies share: running a member on Revit's API thread, changing a document, and the
    /// one table of attribute codes.
    /// </summary>
    internal static class ProxyUtils
    {
        /// <summary>
        /// Attribute type codes by storage type (text is 5); the class code is 1, plus 32 when read-only.
        /// </summary>
        private static readonly Dictionary<StorageType, int> attributeTypes = new Dictionary<StorageType, int>
        {
            { StorageType.None, 0 }, { StorageType.Integer, 2 }, { StorageType.Double, 3 }, { StorageType.ElementId, 4 }, { StorageType.String, 5 }
        };

        public static int AttributeTypeOf(StorageType storageType)
        {
            // A storage type that is missing from the table throws KeyNotFoundException.
            return attributeTypes[storageType];
        }

        public static int AttributeClassOf(bool readOnly)
        {
            // 33 is 1 plus the read-only flag 32.
            return readOnly ? 33 : 1;
        }

        public static StorageType StorageTypeOf(int attributeType)
        {
            // Reverse lookup by a linear scan. The codes are distinct, so at most one entry
            // matches; a code such as 1 or 6 matches none and throws.
            foreach (KeyValuePair<StorageType, int> pair in attributeTypes)
            {
                if (pair.Value == attributeType) return pair.Key;
            }
            throw new ArgumentException("Unknown attribute type " + attributeType);
        }

        /// <summary>
        /// Revit objects have to be read on the API thread, so calls from other threads are forwarded
        /// there. Errors on a forwarded call are re-thrown to the calling thread; on the API thread
        /// the error is stored in Helper.Error and the fallback is returned.
        /// </summary>
        public static T Run<T>(ContextObject proxy, Func<T> forward, Func<T> body, T fallback = default(T))
        {
            // Decided once: the API thread may still hold the context when a forwarded call fails.
            bool forwarded = proxy.Helper.InvokeRequired;
            try
            {
                return forwarded ? forward() : body();
            }
            catch (Exception e)
            {
                // A forwarded failure is re-thrown so that the caller on its own thread sees it.
                // Only failures on the API thread are swallowed, so callers must check
                // Helper.Error when they receive the fallback, such as null, 0, or the -1 from
                // ExportToFile.
                if (forwarded)
                {
                    throw;
                }
                proxy.Helper.Error = e;
                return fallback;
            }
        }

        /// <summary>
        /// Runs the change inside the document's open transaction, or in its own one.
        /// </summary>
        public static void Modify(Document document, string name, Action change)
        {
            // An open transaction means the caller already owns commit and rollback, and Revit
            // does not allow a second transaction to start inside it.
            if (document.IsModifiable)
            {
                change();
                return;
            }
            Transaction transaction = TransactionUtils.CreateDefaultTransaction(name, document, null);
            try
            {
                transaction.Start();
                change();
                transaction.Commit();
            }
            catch (Exception)
            {
                // Rolling back leaves the document unchanged before the error is re-thrown to Run.
                transaction.RollBack();
                throw;
            }
        }

        /// <summary>
        /// The value as the storage type holds it: an integer, a double, a string or an element id.
        /// </summary>
        public static object ToStorage(StorageType storageType, object value)
        {
            switch (storageType)
            {
                // true becomes 1 and false becomes 0, and "12" becomes 12. A double is rounded to
                // even, so 2.5 becomes 2 and 3.5 becomes 4, while text such as "1.5" throws
                // FormatException.
                case StorageType.Integer: return value is bool ? ((bool)value ? 1 : 0) : Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case StorageType.Double: return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case StorageType.String: return Convert.ToString(value, CultureInfo.InvariantCulture);
                // An existing ElementId is kept as it is; a number or numeric text is wrapped, so
                // "314" becomes ElementId(314).
                case StorageType.ElementId: return value as ElementId ?? new ElementId(Convert.ToInt32(value, CultureInfo.InvariantCulture));
            }
            // Reached for StorageType.None, since such a parameter holds no value to write.
            throw new ArgumentException("The parameter holds no value");
        }

        public static object GetParameterValue(Parameter parameter)
        {
            switch (parameter.StorageType)
            {
                case StorageType.Integer: return parameter.AsInteger();
                case StorageType.Double: return parameter.AsDouble();
                case StorageType.String: return parameter.AsString();
                // Element ids are returned as text such as "314", which ToStorage accepts back
                // when setting the value.
                case StorageType.ElementId: return parameter.AsElementId().ToString();
            }
            // A parameter with no storage yields null.
            return null;
        }

        /// <summary>
        /// Writes the value in a transaction; a read-only parameter throws as the read-only proxies do.
        /// </summary>
        public static int SetParameterValue(Document document, Parameter parameter, object value)
        {
            // The check comes before any conversion or transaction, so a read-only parameter is
            // left untouched.
            if (parameter.IsReadOnly) throw new Exception("Cannot change ReadOnly parameter");
            // Conversion happens before Modify, so bad input fails before any transaction is
            // opened.
            object v = ToStorage(parameter.StorageType, value);
            Modify(document, "SetValue", () =>
            {
                // The runtime type of the converted value picks the Set overload; anything that is
                // not int, double or ElementId is set as a string.
                if (v is int) parameter.Set((int)v);
                else if (v is double) parameter.Set((double)v);
                else if (v is ElementId) parameter.Set((ElementId)v);
                else parameter.Set((string)v);
            });
            return 0;
        }

        public static FamilyInstanceProxy FindInstance(IEnumerable<FamilyInstanceProxy> instances, string name)
        {
            foreach (FamilyInstanceProxy instance in instances)
            {
                if (instance.RevitFamilyInstance.Name == name || instance.RevitFamilyInstance.Id.ToString() == name) return instance;
            }
            return null;
        }
    }

    public enum ReferenceDirection
    {
        XAxis,
        YAxis,
        ZAxis
    }

    public enum ReferenceOrientation
    {
        Aligned,
        Unaligned
    }

    /// <summary>
    /// Base for callbacks that receive native pointers to a query and to user data and answer with
    /// text.
    /// </summary>
    public abstract class SelectionQueryCallbackProxy : ContextObject
    {
        protected ScriptingRootProxy scriptingRoot;

        public SelectionQueryCallbackProxy(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot.Helper)
        {
            scriptingRoot = _scriptingRoot;
        }

        public abstract string Execute(IntPtr queryPtr, IntPtr userDataPtr);

        /// <summary>
        /// Lets the user pick one element of the active document through the filter; the query, when
        /// given, is the native prompt text.
        /// </summary>
        protected Element Pick(IntPtr queryPtr, ISelectionFilter filter)
        {
            UIDocument uiDocument = Helper.RevitUIApplication.ActiveUIDocument;
            // A null query pointer falls back to the subclass's type name as the prompt. Otherwise
            // the pointer is read as a null-terminated UTF-16 string.
            string prompt = queryPtr == IntPtr.Zero ? GetType().Name : Marshal.PtrToStringUni(queryPtr);
            // PickObject blocks until the user picks an element. Cancelling throws
            // OperationCanceledException, which reaches the caller.
            return uiDocument.Document.GetElement(uiDocument.Selection.PickObject(ObjectType.Element, filter, prompt));
        }
    }

    /// <summary>
    /// Converts a value given as text for SourceType into text for TargetType.
    /// </summary>
    public interface TypeConversion
    {
        Type SourceType { get; }
        Type TargetType { get; }
        string Convert(string sourceValue);
    }

    /// <summary>
    /// Base for script-visible windows. The window operations and geometry queries return ints.
    /// </summary>
    public abstract class WindowProxy : ContextObject
    {
        protected ScriptingRootProxy scriptingRoot;

        public WindowProxy(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot.Helper)
        {
            scriptingRoot = _scriptingRoot;
        }

        public abstract int Close();
        public abstract int Raise();
        public abstract int GetX();
        public abstract int GetY();
        public abstract int GetWidth();
        public abstract int GetHeight();
    }
}
