/*
 * Commands that are run by a native command object. Each Command holds a pointer to that object,
 * and GetArgument reads the command's named string arguments through Module1, so BindCommand must
 * come before Execute. Clone gives a fresh instance that shares the scripting root but has no
 * bound command. In the shown commands, Execute returns 0 on success and 1 on a failure it
 * handles, while exceptions pass to the caller. The commands check a licence, build documents from
 * source files, open a document, place a family, swap the types of selected instances, write
 * family parameters and drive a browser pane.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
	public abstract class Command : ContextObject
	{
        protected ScriptingRootProxy scriptingRoot;
        /// <summary>
        /// Stays null until BindCommand runs. GetArgument passes it on unchecked.
        /// </summary>
        protected unsafe PSolCadProxies.cadCommandC* command;

		public Command(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot.Helper)
		{
			scriptingRoot = _scriptingRoot;
		}

		/// <summary>
		/// Implementations return a new command built on the same scripting root; the copy must be
		/// bound before it runs.
		/// </summary>
		public abstract Command Clone();

		public abstract int Execute();

		public virtual unsafe void BindCommand(PSolCadProxies.cadCommandC* command)
        {
            this.command = command;
        }

		/// <summary>
		/// The named argument of the bound native command, or null when it has none.
		/// </summary>
		protected unsafe string GetArgument(string name)
		{
			return Module1.GetCommandArgument(command, name);
		}

	}

    public class RevitCheckMasterLicenseCommandNet : Command
    {
        public RevitCheckMasterLicenseCommandNet(ScriptingRootProxy scriptingRoot) : base(scriptingRoot)
		{
		}

		public override Command Clone()
		{
			return new RevitCheckMasterLicenseCommandNet(scriptingRoot);
		}

		/// <summary>
		/// Returns 0 only when the engine accepts the master licence; a refusal is shown and gives 1.
		/// </summary>
		public override int Execute()
		{
			if (Module1.CheckMasterLicense())
			{
				return 0;
			}
			// A refused licence is reported in a dialog titled with the plugin name, then 1 is
			// returned.
			TaskDialog.Show(PluginName, "Die Master-Lizenz ist nicht gültig.");
			return 1;
		}
	}

	public class LoadPS3Command : Command
    {
        public LoadPS3Command(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}

		public override Command Clone()
		{
			return new LoadPS3Command(scriptingRoot);
		}

		/// <summary>
		/// Builds the document of the catalog part whose source "Path" names, with the family name "Family" and type
		/// "Type" when given and the builder has them, and saves it into "TargetFolder" (the source's folder when absent).
		/// </summary>
		public override int Execute()
		{
			// "Path" is required: without it, CreateBuilder fails on the null path instead of
			// returning 1.
			string path = GetArgument("Path");
			DocumentBuilder builder = CreateBuilder(path);
			// With no "TargetFolder", output goes beside the source; for example, "parts\a.ps3"
			// gives "parts".
			builder.TargetFolder = GetArgument("TargetFolder") ?? System.IO.Path.GetDirectoryName(path);
			// Only a null result from Construct counts as failure; exceptions propagate.
			return builder.Construct() != null ? 0 : 1;
		}

		/// <summary>
		/// A DWG file is embedded in a family; a meta document whose root is a Drawing2D is drawn, one with the creation
		/// option Configuration or Content becomes a configurator, one with ProjectTemplate is placed in a project, and
		/// any other becomes the family of its single variant.
		/// </summary>
		private unsafe DocumentBuilder CreateBuilder(string path)
		{
			UIApplication application = ApplicationContext.UIContext;
			// The comparison ignores case, so ".DWG" also matches. DWG files are never opened as
			// meta documents.
			if (path.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase))
			{
				return new EmbeddedDWGDocumentBuilder(application) { SourcePath = path };
			}
			string classKey, configuration, projectTemplate;
			// The meta document is loaded only to read its class key and creation options. The
			// finally block releases it even when reading throws, and the strings are read out
			// before that release.
			mDocumentC* source = Module1.LoadMetaDocument(path);
			try
			{
				classKey = Module1.GetClassKey(MetaReader.Reader, Module1.GetMetaRoot(source));
				// "Configuration" takes precedence; "Content" is consulted only when Configuration
				// is absent.
				configuration = ConfigurationUtils.GetStringCreationOption(source, "Configuration", null) ?? ConfigurationUtils.GetStringCreationOption(source, "Content", null);
				projectTemplate = ConfigurationUtils.GetStringCreationOption(source, "ProjectTemplate", null);
			}
			finally
			{
				Module1.ReleaseMetaDocument(source);
			}
			// A Drawing2D root wins over any creation option.
			if (classKey == "Drawing2D")
			{
				return new DrawingDocumentBuilder(application) { SourcePath = path };
			}
			// ProjectTemplate counts only without Configuration or Content; a document with both
			// becomes a configurator.
			if (configuration == null && projectTemplate != null)
			{
				return new ProjectDocumentBuilder(application) { SourcePath = path };
			}
			// The cast gives both branches of the conditional a common type.
			StaticRootFamilyDocumentBuilder builder = configuration != null ? (StaticRootFamilyDocumentBuilder)new ConfiguratorDocumentBuilder(application) : new SingleVariantFamilyDocumentBuilder(application);
			builder.SourcePath = path;
			// Absent "Family" and "Type" arguments become empty strings, never null.
			builder.TargetFamily = GetArgument("Family") ?? string.Empty;
			builder.TargetSymbol = GetArgument("Type") ?? string.Empty;
			return builder;
		}
	}

	public class DisplayDocumentCommand : Command
    {
        public DisplayDocumentCommand(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}

		public override Command Clone()
		{
			return new DisplayDocumentCommand(scriptingRoot);
		}

		/// <summary>
		/// Opens the document file named by "Path" and makes it the active one.
		/// </summary>
		public override int Execute()
		{
			// Always returns 0; a file that can't be opened ends in an exception from
			// OpenAndActivateDocument.
			ApplicationContext.UIContext.OpenAndActivateDocument(GetArgument("Path"));
			return 0;
		}
	}

	public class PlaceDocumentCommand : Command
    {
        public PlaceDocumentCommand(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}

		public override Command Clone()
		{
			return new PlaceDocumentCommand(scriptingRoot);
		}

		/// <summary>
		/// Loads the family file named by "Path" into the active project (a family already there is
		/// kept) and places its type named by "Type", or its first type, at "X", "Y", "Z" in feet
		/// (0 when absent). Returns 1 when the family can be neither loaded nor found.
		/// </summary>
		public override int Execute()
		{
			Document document = ApplicationContext.UIContext.ActiveUIDocument.Document;
			string path = GetArgument("Path");
			string typeName = GetArgument("Type");
			// Coordinates are taken as given, in the project's internal units (feet). An absent or
			// empty coordinate is 0.
			XYZ point = new XYZ(GetNumber("X"), GetNumber("Y"), GetNumber("Z"));
			Transaction transaction = TransactionUtils.CreateDefaultTransaction("PlaceDocument", document, null);
			try
			{
				transaction.Start();
				Family family;
				// When loading reports failure or yields no family, the family is looked up by the
				// file's base name instead. For example, "Chair.rfa" is looked up as "Chair", so
				// this fallback only finds families named like their file.
				if (!document.LoadFamily(path, new FamilyLoadOptionsKeepExisting(), out family) || family == null)
				{
					string familyName = System.IO.Path.GetFileNameWithoutExtension(path);
					family = new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == familyName);
				}
				if (family == null)
				{
					// Nothing was placed, so the transaction is rolled back and 1 is returned.
					transaction.RollBack();
					return 1;
				}
				List<FamilySymbol> symbols = family.GetFamilySymbolIds().Select(id => (FamilySymbol)document.GetElement(id)).ToList();
				// A null or unmatched type name falls back to the first type; a family with no
				// types throws here and is rolled back below.
				FamilySymbol symbol = symbols.FirstOrDefault(s => s.Name == typeName) ?? symbols.First();
				// Revit requires a type to be active before instances of it can be placed.
				if (!symbol.IsActive)
				{
					symbol.Activate();
				}
				document.Create.NewFamilyInstance(point, symbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
				transaction.Commit();
			}
			catch (Exception)
			{
				// Any failure rolls back the whole placement, and "throw;" rethrows with the
				// original stack.
				transaction.RollBack();
				throw;
			}
			return 0;
		}

		private double GetNumber(string name)
		{
			string text = GetArgument(name);
			// The invariant culture makes "1.5" parse the same on every locale; malformed text
			// throws FormatException.
			return string.IsNullOrEmpty(text) ? 0.0 : double.Parse(text, CultureInfo.InvariantCulture);
		}
	}

	public class ReplaceComponentsCommand : Command
    {
        public ReplaceComponentsCommand(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}

		public override Command Clone()
		{
			return new ReplaceComponentsCommand(scriptingRoot);
		}

		/// <summary>
		/// Gives every selected family instance the family type named by "Type" (of the family named
		/// by "Family" when given). Returns 1 when the active document has no such type.
		/// </summary>
		public override int Execute()
		{
			UIDocument uiDocument = ApplicationContext.UIContext.ActiveUIDocument;
			Document document = uiDocument.Document;
			string typeName = GetArgument("Type");
			string familyName = GetArgument("Family");
			// Takes the first matching type in collector order. A null "Type" matches no named
			// type and so yields 1, while a null "Family" accepts any family.
			FamilySymbol symbol = new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
				.FirstOrDefault(s => s.Name == typeName && (familyName == null || s.Family.Name == familyName));
			// Checked before the transaction starts, so there is nothing to roll back.
			if (symbol == null)
			{
				return 1;
			}
			Transaction transaction = TransactionUtils.CreateDefaultTransaction("ReplaceComponents", document, null);
			try
			{
				transaction.Start();
				if (!symbol.IsActive)
				{
					symbol.Activate();
				}
				// Selected elements that are not family instances are skipped, and an empty
				// selection commits without changes.
				foreach (ElementId id in uiDocument.Selection.GetElementIds())
				{
					FamilyInstance instance = document.GetElement(id) as FamilyInstance;
					if (instance != null)
					{
						instance.Symbol = symbol;
					}
				}
				transaction.Commit();
			}
			catch (Exception)
			{
				transaction.RollBack();
				throw;
			}
			return 0;
		}
	}

    public class ReplaceInstanceAttributeValuesCommand : Command
    {
        public ReplaceInstanceAttributeValuesCommand(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}

		public override Command Clone()
        {
            return new ReplaceInstanceAttributeValuesCommand(scriptingRoot);
        }

		/// <summary>
		/// Runs the steps below in their order on the active family document, for its type named by
		/// "Type" (the current type when absent). "Attributes" lists family parameters as
		/// "name|value|parameterType|group|units" and "SharedAttributes" shared parameters as
		/// "name|value|origin|group|units", entries separated by ';', trailing fields optional.
		/// Returns 1 when the active document is no family document or has no such type.
		/// </summary>
		public override int Execute()
		{
			Autodesk.Revit.DB.Document rDocument = ApplicationContext.UIContext.ActiveUIDocument.Document;
			if (!rDocument.IsFamilyDocument)
			{
				return 1;
			}
			Autodesk.Revit.DB.Family rFamily = rDocument.OwnerFamily;
			string typeName = GetArgument("Type");
			Autodesk.Revit.DB.FamilyType rFamilyType = rDocument.FamilyManager.CurrentType;
			// If several types share the name, the last one wins; with no match, the current type
			// stays.
			foreach (Autodesk.Revit.DB.FamilyType familyType in rDocument.FamilyManager.Types)
			{
				if (familyType.Name == typeName)
				{
					rFamilyType = familyType;
				}
			}
			// A type name that matched nothing leaves the current type under a different name,
			// which yields 1. A family with no current type also yields 1.
			if (rFamilyType == null || (typeName != null && rFamilyType.Name != typeName))
			{
				return 1;
			}
			List<MetaAttributeDesc> familyInfos = new List<MetaAttributeDesc>();
			// Each entry fills missing or empty fields with defaults. For example,
			// "Width|200|Length|PG_GEOMETRY|mm" gives Width = 200 as Length in PG_GEOMETRY with
			// units mm, while plain "Color" gives an empty value, type "Text", group "PG_DATA" and
			// no units.
			foreach (string[] f in SplitList(GetArgument("Attributes")))
			{
				familyInfos.Add(new MetaAttributeDesc(f[0]) { Value = Field(f, 1, string.Empty), ParameterType = Field(f, 2, "Text"), Group = Field(f, 3, "PG_DATA"), Units = Field(f, 4, string.Empty) });
			}
			List<ClassifiedAttributeDesc> sharedInfos = new List<ClassifiedAttributeDesc>();
			foreach (string[] f in SplitList(GetArgument("SharedAttributes")))
			{
				sharedInfos.Add(new ClassifiedAttributeDesc(f[0]) { Value = Field(f, 1, string.Empty), Origin = Field(f, 2, string.Empty), Group = Field(f, 3, "PG_DATA"), Units = Field(f, 4, string.Empty) });
			}

			// The order matters. The type is made current first. New family parameters exist
			// before any value is written. Origin family parameters are turned into shared ones
			// before missing shared parameters are added, so an origin isn't duplicated. Shared
			// values are written last.
			ActivateFamilyType(rDocument, rFamilyType);
			// ToList fixes the snapshot of names before anything is added, so the lazy filter
			// below isn't affected by parameters it creates.
			IEnumerable<string> existingNames = GetExistingFamilyParameterNames(rDocument, rFamily).ToList();
			AddNewFamilyParameters(rDocument, rFamily, familyInfos.Where(info => !existingNames.Contains(info.Name)));
			UpdateFamilyParameters(rDocument, rFamily, rFamilyType, familyInfos);
			ShareNewClassifiedFamilyParameters(rDocument, rFamily, sharedInfos);
			AddNewSharedParameters(rDocument, rFamily, sharedInfos);
			UpdateSharedParameters(rDocument, rFamily, rFamilyType, sharedInfos);
			ClearObsoleteParameters(rDocument, rFamilyType, familyInfos, sharedInfos);
			return 0;
		}

		private static IEnumerable<string[]> SplitList(string list)
		{
			// A null list yields no entries, and empty entries from ";;" are dropped. Fields are
			// not trimmed, so " Width" keeps its space.
			return (list ?? string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(entry => entry.Split('|'));
		}

		private static string Field(string[] fields, int index, string absent)
		{
			// A field counts as absent when it is missing or empty. For example, "a||x" gives the
			// default for field 1.
			return fields.Length > index && fields[index].Length > 0 ? fields[index] : absent;
		}

        private void ActivateFamilyType(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.FamilyType rFamilyType)
		{
            // The transaction is disposed in every case, after a commit or a rollback.
            Autodesk.Revit.DB.Transaction transaction = TransactionUtils.CreateClearOnRollbackTransaction("ActivateFamilyType", rDocument, null);
            try
            {
                transaction.Start();
                rDocument.FamilyManager.CurrentType = rFamilyType;
                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.RollBack();
                throw ex;
            }
            finally
            {
                transaction.Dispose();
            }

        }

        private IEnumerable<string> GetExistingFamilyParameterNames(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily)
		{
            return RevitParameterUtils.ListFamilyParameterNames(rDocument);
        }

		private void AddNewFamilyParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily, IEnumerable<MetaAttributeDesc> pUpdateInfos)
		{
            foreach (MetaAttributeDesc pUpdateInfo in pUpdateInfos)
            {
                // The lookup is repeated for each entry, so a name listed twice in "Attributes" is
                // added only once: the second entry finds the parameter the first one created.
                FamilyParameter familyParameter = RevitParameterUtils.GetFamilyParameter(rDocument, pUpdateInfo.Name);
                if (familyParameter == null)
                {
                    familyParameter = RevitParameterUtils.AddFamilyParameterTransacted(rDocument, pUpdateInfo.Name, pUpdateInfo.ParameterType, pUpdateInfo.Group, pUpdateInfo.Description, false);
                }
            }
        }

		private void UpdateFamilyParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily, Autodesk.Revit.DB.FamilyType rFamilyType, IEnumerable<MetaAttributeDesc> pUpdateInfos)
		{
            foreach (MetaAttributeDesc pUpdateInfo in pUpdateInfos)
            {
                FamilyParameter familyParameter = RevitParameterUtils.GetFamilyParameter(rDocument, pUpdateInfo.Name);
                // Every entry's value is written to the chosen type, whether its parameter is new
                // or already existed.
                RevitParameterUtils.SetFamilyParameterValueAsStringTransacted(rDocument, rFamilyType, pUpdateInfo.Name, pUpdateInfo.Value, pUpdateInfo.Units);
            }
        }

        private void ShareNewClassifiedFamilyParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily, IEnumerable<ClassifiedAttributeDesc> pShareInfos)
		{
            foreach (ClassifiedAttributeDesc pShareInfo in pShareInfos)
            {
                // Entries without an Origin are plain shared parameters and are left for
                // AddNewSharedParameters.
                if (string.IsNullOrWhiteSpace(pShareInfo.Origin))
                {
                    continue;
                }
                FamilyParameter sharedParameter = RevitParameterUtils.GetSharedParameter(rDocument, pShareInfo.Name);
                FamilyParameter familyParameter = RevitParameterUtils.GetFamilyParameter(rDocument, pShareInfo.Origin);
                // The origin must already be a family parameter; otherwise nothing is replaced.
                if (familyParameter == null)
                {
                    continue;
                }
                if (sharedParameter == null)
                {
                    var sharedParameterDefinition = RevitParameterUtils.GetSharedParameterDefinition(pShareInfo.Name);
                    // Replacement happens only when the shared parameter isn't in the family yet
                    // and a definition for its name can be found.
                    if (sharedParameterDefinition != null)
                    {
                        sharedParameter = RevitParameterUtils.ReplaceWithSharedParameterTransacted(rDocument, pShareInfo.Origin, pShareInfo.Name, pShareInfo.Group);
                    }
                }
            }
        }

		private void AddNewSharedParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily, IEnumerable<ClassifiedAttributeDesc> pUpdateInfos)
		{
            foreach (ClassifiedAttributeDesc pUpdateInfo in pUpdateInfos)
            {
                // Entries whose name has no shared definition are skipped here and in
                // UpdateSharedParameters, without any error.
                var sharedParameterDefinition = RevitParameterUtils.GetSharedParameterDefinition(pUpdateInfo.Name);
                if (sharedParameterDefinition != null)
                {
                    FamilyParameter sharedParameter = RevitParameterUtils.GetSharedParameter(rDocument, pUpdateInfo.Name);
                    if (sharedParameter == null)
                    {
                        sharedParameter = RevitParameterUtils.AddSharedParameterTransacted(rDocument, pUpdateInfo.Name, pUpdateInfo.Group, false);
                    }
                }
            }
        }

		private void UpdateSharedParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily, Autodesk.Revit.DB.FamilyType rFamilyType, IEnumerable<ClassifiedAttributeDesc> pUpdateInfos)
		{
            foreach (ClassifiedAttributeDesc pUpdateInfo in pUpdateInfos)
            {
                var sharedParameterDefinition = RevitParameterUtils.GetSharedParameterDefinition(pUpdateInfo.Name);
                if (sharedParameterDefinition != null)
                {
                    FamilyParameter sharedParameter = RevitParameterUtils.GetSharedParameter(rDocument, pUpdateInfo.Name);
                    // The value is written to the chosen type for every entry that has a
                    // definition.
                    RevitParameterUtils.SetSharedParameterValueAsStringTransacted(rDocument, rFamilyType, pUpdateInfo.Name, pUpdateInfo.Value, pUpdateInfo.Units);
                }
            }
        }

		private void ClearObsoleteParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.FamilyType rFamilyType, IEnumerable<MetaAttributeDesc> pValidFamilyParameters, IEnumerable<ClassifiedAttributeDesc> pValidSharedParameters)
		{
        }
    }

	public class BrowserNavigateCommand : Command
    {
        public BrowserNavigateCommand(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}

		public override Command Clone()
		{
			return new BrowserNavigateCommand(scriptingRoot);
		}

		/// <summary>
		/// Sends the pane to "Url" and has it opened once the command has finished.
		/// </summary>
		public override int Execute()
		{
			// The URL is set before the opening is posted, so the pane opens on it.
			GuiManager.Instance().BrowserPaneNavigate(GetArgument("Url"));
			GuiManager.Instance().PostOpenBrowserPane();
			return 0;
		}
	}
}
