using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using System;
using System.Collections.Generic;
using System.IO;

namespace Rentadex.BelriTia.Revit
{
    public partial class FileSystemPath
    {
        public static FileSystemPath Create(string path)
        {
            return new FileSystemPath(path);
        }

        public static FileSystemPath Create()
        {
            return new FileSystemPath();
        }

        public static string GetRandomFileName()
        {
            return Path.GetRandomFileName();
        }

        private string path = string.Empty;

        private FileSystemPath()
        {

        }

        /// <summary>
        /// Lets a path be used wherever a string is expected. A null FileSystemPath throws here.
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
        /// Failure handler: drops all warnings, asks for failures to be cleared after any rollback,
        /// and always tells the API to proceed with commit. Errors are not resolved here.
        /// </summary>
        private static void Bobby(Object sender, FailuresProcessingEventArgs args)
        {
            FailuresAccessor accessor = args.GetFailuresAccessor();
            accessor.DeleteAllWarnings();
            FailureHandlingOptions options = accessor.GetFailureHandlingOptions();
            options.SetClearAfterRollback(true);
            accessor.SetFailureHandlingOptions(options);
            args.SetProcessingResult(FailureProcessingResult.ProceedWithCommit);
        }
    }

    public static class RevitParameterUtils
    {
        private static IDictionary<string, ExternalDefinition> sharedParameters;

        static RevitParameterUtils()
        {
            sharedParameters = new Dictionary<string, ExternalDefinition>();
        }

        private static BuiltInParameterGroup GetParameterGroup(string groupName)
        {
            // Case-insensitive enum parse. A name that is not a member throws ArgumentException.
            return (BuiltInParameterGroup)Enum.Parse(typeof(BuiltInParameterGroup), groupName, true);
        }

        private static ForgeTypeId GetParameterType(string valueType)
        {
            // These three names live in nested SpecTypeId classes, so the reflection lookup below
            // would not find them; they are matched case-insensitively.
            if (string.Compare(valueType, "Text", StringComparison.InvariantCultureIgnoreCase) == 0)
                return SpecTypeId.String.Text;

            if (string.Compare(valueType, "URL", StringComparison.InvariantCultureIgnoreCase) == 0)
                return SpecTypeId.String.Url;

            if (string.Compare(valueType, "YesNo", StringComparison.InvariantCultureIgnoreCase) == 0)
                return SpecTypeId.Boolean.YesNo;

            // Any other name must exactly match a public static property of SpecTypeId, case
            // included. For an unknown name, GetProperty returns null and the following call
            // throws.
            return (ForgeTypeId)typeof(SpecTypeId).GetProperty(valueType).GetValue(null);
        }

        /// <summary>
        /// Sets the value from a display string inside its own transaction, so it must not be
        /// called while a transaction is already open on the document. On failure the transaction
        /// is rolled back and the exception is rethrown.
        /// </summary>
        public static void SetTypedParameterValue(Autodesk.Revit.DB.Document rDocument,
                                                  Autodesk.Revit.DB.Parameter rParameter,
                                                  string value)
        {
            IFailuresPreprocessor pp = TransactionUtils.CreateFailuresDefaultPreprocessor();
            Autodesk.Revit.DB.Transaction transaction =
                TransactionUtils.CreateDefaultTransaction("SetTypedParameterValue", rDocument, pp);

            try
            {
                transaction.Start();
                rParameter.SetValueString(value);
                transaction.Commit();
            }
            catch (Exception exception)
            {
                transaction.RollBack();
                throw exception;
            }
        }

        /// <summary>
        /// Returns 0 when the parameter has no value, so an unset parameter cannot be told apart
        /// from a stored 0.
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
        /// Returns the formatted display string, units included, rather than the raw stored value.
        /// It is empty when no value is set.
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
        /// <summary>
        /// Defaults describe a text parameter in the data group. The group and type names must be
        /// ones that GetParameterGroup and GetParameterType accept.
        /// </summary>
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
