/*
 * Provides helpers over the Revit API for the family builders. FileSystemPath joins folder and
 * file names, DocumentUtils finds reference planes and a 3D view, and TransactionUtils creates
 * transactions wired to a failures preprocessor. RevitParameterUtils adds, replaces, reads and
 * writes family and shared parameters. Each of its writes runs in its own transaction, so the
 * document must have no transaction open, and any failure is rolled back and rethrown. Shared
 * parameter definitions are read on demand from the session's shared parameter file into a static
 * cache.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Rentadex.BelriTia.Revit
{
    public partial class FileSystemPath
    {
        /// <summary>
        /// Wraps the given string unchanged. The private constructors make the two Create overloads
        /// the only way to get an instance.
        /// </summary>
        public static FileSystemPath Create(string path)
        {
            return new FileSystemPath(path);
        }

        /// <summary>
        /// Starts from the empty path, so the first Append returns just the appended name.
        /// </summary>
        public static FileSystemPath Create()
        {
            return new FileSystemPath();
        }

        /// <summary>
        /// Returns only a random name from Path.GetRandomFileName; no file is created on disk.
        /// </summary>
        public static string GetRandomFileName()
        {
            return Path.GetRandomFileName();
        }

        private string path = string.Empty;

        private FileSystemPath()
        {

        }

        private FileSystemPath(string _path)
        {
            path = _path;
        }

        /// <summary>
        /// Returns a new path with name joined on; an empty path gives just the name.
        /// </summary>
        public FileSystemPath Append(string name)
        {
            // Leaves the receiver unchanged, so chained calls build nested paths:
            // Create("a").Append("b").Append("c") gives a\b\c on Windows. Path.Combine throws
            // ArgumentNullException when name is null.
            return new FileSystemPath(Path.Combine(path, name));
        }

        /// <summary>
        /// Lets a FileSystemPath stand wherever a string is expected, which is how the path
        /// properties of StaticDocumentContext return strings.
        /// </summary>
        public static implicit operator string(FileSystemPath v)
        {
            return v.path;
        }

        public override string ToString()
        {
            return path;
        }
    }

    public static class DocumentUtils
    {
        public static void PurgeUnusedObjects(Document document)
        {
        }

        /// <summary>
        /// Returns every reference plane in the document in collector order, or an empty list when
        /// there are none.
        /// </summary>
        public static IList<ReferencePlane> ListReferencePlanes(Document document)
        {
            IList<ReferencePlane> planes = new List<ReferencePlane>();
            foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(ReferencePlane)))
                planes.Add((ReferencePlane)element);
            return planes;
        }

        /// <summary>
        /// Returns the first 3D view that is not a template, or null when the document has none.
        /// </summary>
        public static View3D Get3DView(Document document)
        {
            foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(View3D)))
                if (!((View3D)element).IsTemplate) return (View3D)element;
            return null;
        }

        private static void OnFailuresProcessing(Object sender, FailuresProcessingEventArgs args)
        {
            FailuresAccessor accessor = args.GetFailuresAccessor();
            accessor.DeleteAllWarnings();
            FailureHandlingOptions options = accessor.GetFailureHandlingOptions();
            options.SetClearAfterRollback(true);
            accessor.SetFailureHandlingOptions(options);
            args.SetProcessingResult(FailureProcessingResult.ProceedWithCommit);
        }
    }

    public static class TransactionUtils
    {
        /// <summary>
        /// Each call returns a new FailuresDefaultPreprocessor, so transactions created with
        /// separate calls do not share an instance.
        /// </summary>
        public static IFailuresPreprocessor CreateFailuresDefaultPreprocessor()
        {
            return new FailuresDefaultPreprocessor();
        }

        /// <summary>
        /// Creates (does not start) a transaction whose failures go to the given preprocessor.
        /// </summary>
        public static Transaction CreateDefaultTransaction(string name, Document document, IFailuresPreprocessor preprocessor)
        {
            // The options are read, given the preprocessor and then applied back, before the
            // transaction is returned unstarted.
            Transaction transaction = new Transaction(document, name);
            FailureHandlingOptions options = transaction.GetFailureHandlingOptions();
            options.SetFailuresPreprocessor(preprocessor);
            transaction.SetFailureHandlingOptions(options);
            return transaction;
        }

        /// <summary>
        /// As CreateDefaultTransaction, and the failures are cleared after a rollback.
        /// </summary>
        public static Transaction CreateClearOnRollbackTransaction(string name, Document document, IFailuresPreprocessor preprocessor)
        {
            Transaction transaction = CreateDefaultTransaction(name, document, preprocessor);
            FailureHandlingOptions options = transaction.GetFailureHandlingOptions();
            options.SetClearAfterRollback(true);
            transaction.SetFailureHandlingOptions(options);
            return transaction;
        }
    }

    public static class RevitParameterUtils
    {
        /// <summary>
        /// Caches shared parameter definitions by name for the life of the process. It is filled
        /// from the shared parameter file and never cleared.
        /// </summary>
        private static IDictionary<string, ExternalDefinition> sharedParameters;

        static RevitParameterUtils()
        {
            sharedParameters = new Dictionary<string, ExternalDefinition>();
        }

        /// <summary>
        /// The enum lookup is case-insensitive, so "pg_data" and "PG_DATA" give the same group. An
        /// unknown name makes Enum.Parse throw ArgumentException.
        /// </summary>
        private static BuiltInParameterGroup GetParameterGroup(string groupName)
        {
            return (BuiltInParameterGroup)Enum.Parse(typeof(BuiltInParameterGroup), groupName, true);
        }

        /// <summary>
        /// Text, URL and YesNo are matched by hand because their ids sit in the nested String and
        /// Boolean classes, which a property lookup on SpecTypeId cannot reach. Any other name must
        /// exactly match a public static SpecTypeId property, such as "Length". For an unknown name
        /// GetProperty returns null, and the call throws NullReferenceException.
        /// </summary>
        private static ForgeTypeId GetParameterType(string valueType)
        {
            if (string.Compare(valueType, "Text", StringComparison.InvariantCultureIgnoreCase) == 0)
                return SpecTypeId.String.Text;

            if (string.Compare(valueType, "URL", StringComparison.InvariantCultureIgnoreCase) == 0)
                return SpecTypeId.String.Url;

            if (string.Compare(valueType, "YesNo", StringComparison.InvariantCultureIgnoreCase) == 0)
                return SpecTypeId.Boolean.YesNo;

            return (ForgeTypeId)typeof(SpecTypeId).GetProperty(valueType).GetValue(null);
        }

        /// <summary>
        /// Runs action in its own default transaction; on failure it is rolled back if it started
        /// and the exception is rethrown.
        /// </summary>
        private static T Transacted<T>(string name, Document document, Func<T> action)
        {
            Transaction transaction = TransactionUtils.CreateDefaultTransaction(name, document, TransactionUtils.CreateFailuresDefaultPreprocessor());
            try
            {
                transaction.Start();
                T result = action();
                transaction.Commit();
                return result;
            }
            catch (Exception)
            {
                // Start itself can throw, which leaves nothing to roll back; hence the status
                // check. The bare throw keeps the original stack trace.
                if (transaction.GetStatus() == TransactionStatus.Started)
                    transaction.RollBack();
                throw;
            }
        }

        /// <summary>
        /// Writes a text value to the parameter of the given family type; numbers are read
        /// invariantly and doubles are converted from units into internal units.
        /// </summary>
        private static void SetValueAsStringTransacted(Document document, FamilyType familyType, FamilyParameter parameter, string value, string units)
        {
            FamilyManager manager = document.FamilyManager;
            // A null parameter, as when a name lookup found nothing, throws NullReferenceException
            // inside the lambda, so the transaction is rolled back and the exception rethrown.
            Transacted("SetParameterValueAsString", document, () =>
            {
                // Values are written into the current family type, so the given type is made
                // current first. With a null familyType the value goes into whichever type is
                // already current.
                if (familyType != null && manager.CurrentType != familyType) manager.CurrentType = familyType;
                bool flag;
                switch (parameter.StorageType)
                {
                    // Doubles are parsed invariantly ("2.5", not "2,5") and then converted using
                    // the units string.
                    case StorageType.Double: manager.Set(parameter, RevitUnitUtils.ConvertToInternalUnits(units, double.Parse(value, CultureInfo.InvariantCulture))); break;
                    // Integer storage takes "true" or "false" in any case as 1 or 0, and otherwise
                    // an invariant integer: "True" gives 1 and "7" gives 7. Any other text throws
                    // FormatException and the transaction rolls back.
                    case StorageType.Integer: manager.Set(parameter, bool.TryParse(value, out flag) ? (flag ? 1 : 0) : int.Parse(value, CultureInfo.InvariantCulture)); break;
                    case StorageType.String: manager.Set(parameter, value); break;
                    // Any remaining storage type, such as ElementId, is set from its display
                    // string.
                    default: manager.SetValueString(parameter, value); break;
                }
                // The return value exists only to satisfy Transacted's Func<T>.
                return parameter;
            });
        }

        public static IList<string> ListFamilyParameterNames(Document document)
        {
            IList<string> names = new List<string>();
            foreach (FamilyParameter parameter in document.FamilyManager.Parameters)
                names.Add(parameter.Definition.Name);
            return names;
        }

        /// <summary>
        /// Returns the family parameter with the name, shared or not, or null.
        /// </summary>
        public static FamilyParameter GetFamilyParameter(Document document, string name)
        {
            // Returns the first parameter whose name matches exactly; the comparison is
            // case-sensitive.
            foreach (FamilyParameter parameter in document.FamilyManager.Parameters)
                if (parameter.Definition.Name == name) return parameter;
            return null;
        }

        public static FamilyParameter AddFamilyParameterTransacted(Document document, string name, string parameterType, string group, string description, bool isInstance)
        {
            return Transacted("AddFamilyParameter", document, () =>
            {
                // The group and type names are resolved inside the transaction, so a bad name
                // rolls it back before anything is added.
                FamilyParameter parameter = document.FamilyManager.AddParameter(name, GetParameterGroup(group), GetParameterType(parameterType), isInstance);
                document.FamilyManager.SetDescription(parameter, description);
                return parameter;
            });
        }

        public static void SetFamilyParameterValueAsStringTransacted(Document document, FamilyType familyType, string name, string value, string units)
        {
            SetValueAsStringTransacted(document, familyType, GetFamilyParameter(document, name), value, units);
        }

        /// <summary>
        /// Returns the shared family parameter with the name, or null.
        /// </summary>
        public static FamilyParameter GetSharedParameter(Document document, string name)
        {
            // Only shared parameters qualify; a non-shared parameter with the same name is
            // skipped.
            foreach (FamilyParameter parameter in document.FamilyManager.Parameters)
                if (parameter.IsShared && parameter.Definition.Name == name) return parameter;
            return null;
        }

        /// <summary>
        /// Looks the name up in the shared parameter file set in the running Revit session; the
        /// file's definitions are cached on first read of a name not yet cached. Null when the
        /// file or the name is missing.
        /// </summary>
        public static ExternalDefinition GetSharedParameterDefinition(string name)
        {
            // The file is read only when the name is not cached yet, so a name that is absent from
            // the file reopens it on every lookup. A read caches every external definition in the
            // file, and a name found in several groups keeps the last one read.
            if (!sharedParameters.ContainsKey(name))
            {
                DefinitionFile file = ApplicationContext.UIContext.Application.OpenSharedParameterFile();
                // When no file is available the method returns null and leaves the cache
                // untouched.
                if (file == null) return null;
                foreach (DefinitionGroup definitionGroup in file.Groups)
                    foreach (Definition definition in definitionGroup.Definitions)
                        if (definition is ExternalDefinition) sharedParameters[definition.Name] = (ExternalDefinition)definition;
            }
            ExternalDefinition result;
            return sharedParameters.TryGetValue(name, out result) ? result : null;
        }

        public static FamilyParameter AddSharedParameterTransacted(Document document, string name, string group, bool isInstance)
        {
            return Transacted("AddSharedParameter", document, () =>
                document.FamilyManager.AddParameter(GetSharedParameterDefinition(name), GetParameterGroup(group), isInstance));
        }

        /// <summary>
        /// Replaces the family parameter named origin with the shared parameter named name,
        /// keeping its instance or type binding.
        /// </summary>
        public static FamilyParameter ReplaceWithSharedParameterTransacted(Document document, string origin, string name, string group)
        {
            // The parameter is looked up outside the transaction. If origin does not exist,
            // reading IsInstance inside the lambda throws and the transaction is rolled back.
            FamilyParameter parameter = GetFamilyParameter(document, origin);
            return Transacted("ReplaceWithSharedParameter", document, () =>
                document.FamilyManager.ReplaceParameter(parameter, GetSharedParameterDefinition(name), GetParameterGroup(group), parameter.IsInstance));
        }

        public static void SetSharedParameterValueAsStringTransacted(Document document, FamilyType familyType, string name, string value, string units)
        {
            SetValueAsStringTransacted(document, familyType, GetSharedParameter(document, name), value, units);
        }

        /// <summary>
        /// Sets the value from a display string inside its own transaction, so it must not be
        /// called while a transaction is already open on the document. On failure (a string the
        /// parameter does not take, or a commit that does not succeed) the transaction is rolled
        /// back if it is still open and the exception is rethrown.
        /// </summary>
        public static void SetTypedParameterValue(Autodesk.Revit.DB.Document rDocument,
                                                  Autodesk.Revit.DB.Parameter rParameter,
                                                  string value)
        {
            Autodesk.Revit.DB.Transaction transaction =
                TransactionUtils.CreateDefaultTransaction("SetTypedParameterValue", rDocument, TransactionUtils.CreateFailuresDefaultPreprocessor());

            try
            {
                transaction.Start();
                // SetValueString reports a rejected string by returning false. That is turned into
                // an exception so the same rollback path handles it.
                if (!rParameter.SetValueString(value))
                    throw new ArgumentException(string.Format("Parameter {0} cannot take the value {1}", rParameter.Definition.Name, value));
                // A commit that ends in any status other than Committed is also reported as an
                // exception.
                if (transaction.Commit() != TransactionStatus.Committed)
                    throw new InvalidOperationException(string.Format("Parameter {0} value {1} was rolled back", rParameter.Definition.Name, value));
            }
            catch (Exception exception)
            {
                // A failed Start or a completed commit leaves the status at something other than
                // Started, so only a transaction that is still open gets rolled back.
                if (transaction.GetStatus() == TransactionStatus.Started)
                    transaction.RollBack();
                throw exception;
            }
        }

        /// <summary>
        /// A parameter without a value gives 0; the readers below fall back the same way, to 0.0
        /// and to the empty string.
        /// </summary>
        public static int GetIntParameterValue(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Parameter rParameter)
        {
            return rParameter.HasValue ? rParameter.AsInteger() : 0;
        }

        public static double GetDoubleParameterValue(Autodesk.Revit.DB.Document rDocument,
                                                     Autodesk.Revit.DB.Parameter rParameter)
        {
            return rParameter.HasValue ? rParameter.AsDouble() : 0.0;
        }

        public static string GetStringParameterValue(Autodesk.Revit.DB.Document rDocument,
                                                     Autodesk.Revit.DB.Parameter rParameter)
        {
            return rParameter.HasValue ? rParameter.AsString() : string.Empty;
        }

        /// <summary>
        /// Returns the display text Revit formats for the value, or the empty string when the
        /// parameter has none.
        /// </summary>
        public static string GetTypedParameterValue(Autodesk.Revit.DB.Document rDocument,
                                                    Autodesk.Revit.DB.Parameter rParameter)
        {
            return rParameter.HasValue ? rParameter.AsValueString() : string.Empty;
        }
    }

    public class ExpressionDesc
    {
        public string Variable { get; set; }
        public string Formula { get; set; }
    }

    public class SymbolViewDesc
    {
        public string Direction;
        public string ResourceName;
        public string ResourceUri;
    }

    /// <summary>
    /// The defaults fit RevitParameterUtils' parsers: "PG_DATA" is a valid name for
    /// GetParameterGroup, and "Text" hits the first case of GetParameterType. All fields are plain
    /// strings, so nothing is checked until those parsers run.
    /// </summary>
    public class MetaAttributeDesc
    {
        private string fName;
        private string fValue;
        private string fDescription;
        private string fGroup;
        private string fParameterType;
        private string fStorageType;
        private string fUnits;
        private bool fLocked;
        public MetaAttributeDesc(string _name)
        {
            fName = _name;
            fValue = string.Empty;
            fDescription = string.Empty;
            fGroup = "PG_DATA";
            fParameterType = "Text";
            fStorageType = "String";
            fUnits = string.Empty;
            fLocked = false;
        }

        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }

        public string Value
        {
            get { return fValue; }
            set { fValue = value; }
        }

        public string Description
        {
            get { return fDescription; }
            set { fDescription = value; }
        }

        public string Group
        {
            get { return fGroup; }
            set { fGroup = value; }
        }

        public string ParameterType
        {
            get { return fParameterType; }
            set { fParameterType = value; }
        }
        public string StorageType
        {
            get { return fStorageType; }
            set { fStorageType = value; }
        }

        public string Units
        {
            get { return fUnits; }
            set { fUnits = value; }
        }

        public bool Locked
        {
            get { return fLocked; }
            set { fLocked = value; }
        }
    }
}
