using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Base for catalogue commands that the scripting layer can clone and execute.
	/// </summary>
	public abstract class Command : ContextObject
	{
        protected ScriptingRootProxy scriptingRoot;
        protected unsafe PSolCadProxies.cadCommandC* command;

		public abstract Command Clone();

		public abstract int Execute();

		/// <summary>
		/// Stores the native command pointer without taking ownership. The caller must keep it
		/// valid for as long as this command uses it.
		/// </summary>
		public virtual unsafe void BindCommand(PSolCadProxies.cadCommandC* command)
        {
            this.command = command;
        }

	}

    public class RevitCheckMasterLicenseCommandNet : Command
    {
        public RevitCheckMasterLicenseCommandNet(ScriptingRootProxy scriptingRoot) : base(scriptingRoot)
		{
		}
	}

	public class LoadPS3Command : Command
    {
        public LoadPS3Command(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}
	}

	public class DisplayDocumentCommand : Command
    {
        public DisplayDocumentCommand(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}
	}

	public class PlaceDocumentCommand : Command
    {
        public PlaceDocumentCommand(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}
	}

	public class ReplaceComponentsCommand : Command
    {
        public ReplaceComponentsCommand(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}
	}

    /// <summary>
    /// Writes catalogue attribute values into a family as family parameters and shared parameters.
    /// </summary>
    public class ReplaceInstanceAttributeValuesCommand : Command
    {
        public ReplaceInstanceAttributeValuesCommand(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}

		/// <summary>
		/// Builds a fresh command with the same scripting root. The bound native command is not
		/// carried over.
		/// </summary>
		public override Command Clone()
        {
            return new ReplaceInstanceAttributeValuesCommand(scriptingRoot);
        }

        private void ActivateFamilyType(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.FamilyType rFamilyType)
		{
            // Uses its own transaction, so the change of current type is committed before any
            // parameter values are set for that type.
            Autodesk.Revit.DB.Transaction transaction = TransactionUtils.CreateClearOnRollbackTransaction("ActivateFamilyType", rDocument, null);
            try
            {
                transaction.Start();
                rDocument.FamilyManager.CurrentType = rFamilyType;
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back so the document is not left inside an open transaction. Note that
                // "throw ex" resets the stack trace of the original exception.
                transaction.RollBack();
                throw ex;
            }

        }

        /// <summary>
        /// The family argument is ignored; the names come from the document's family manager.
        /// </summary>
        private IEnumerable<string> GetExistingFamilyParameterNames(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily)
		{
            return RevitParameterUtils.ListFamilyParameterNames(rDocument);
        }

		/// <summary>
		/// Only creates parameters that are missing, so a name that already exists is left
		/// unchanged and repeated runs are harmless. Each add is committed on its own.
		/// </summary>
		private void AddNewFamilyParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily, IEnumerable<MetaAttributeDesc> pUpdateInfos)
		{
            foreach (MetaAttributeDesc pUpdateInfo in pUpdateInfos)
            {
                FamilyParameter familyParameter = RevitParameterUtils.GetFamilyParameter(rDocument, pUpdateInfo.Name);
                if (familyParameter == null)
                {
                    familyParameter = RevitParameterUtils.AddFamilyParameterTransacted(rDocument, pUpdateInfo.Name, pUpdateInfo.ParameterType, pUpdateInfo.Group, pUpdateInfo.Description, false);
                }
            }
        }

		/// <summary>
		/// Assumes every named parameter already exists, so run AddNewFamilyParameters first.
		/// Values are written to the given type.
		/// </summary>
		private void UpdateFamilyParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily, Autodesk.Revit.DB.FamilyType rFamilyType, IEnumerable<MetaAttributeDesc> pUpdateInfos)
		{
            foreach (MetaAttributeDesc pUpdateInfo in pUpdateInfos)
            {
                FamilyParameter familyParameter = RevitParameterUtils.GetFamilyParameter(rDocument, pUpdateInfo.Name);
                RevitParameterUtils.SetFamilyParameterValueAsStringTransacted(rDocument, rFamilyType, pUpdateInfo.Name, pUpdateInfo.Value, pUpdateInfo.Units);
            }
        }

        /// <summary>
        /// Converts an existing family parameter, named by Origin, into the shared parameter named
        /// by Name.
        /// </summary>
        private void ShareNewClassifiedFamilyParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily, IEnumerable<ClassifiedAttributeDesc> pShareInfos)
		{
            foreach (ClassifiedAttributeDesc pShareInfo in pShareInfos)
            {
                // Entries with no origin, or whose origin parameter is not in the family, are
                // skipped without an error.
                bool flag = string.IsNullOrWhiteSpace(pShareInfo.Origin);
                if (flag)
                {
                    continue;
                }
                FamilyParameter sharedParameter = RevitParameterUtils.GetSharedParameter(rDocument, pShareInfo.Name);
                FamilyParameter familyParameter = RevitParameterUtils.GetFamilyParameter(rDocument, pShareInfo.Origin);
                bool flag2 = familyParameter == null;
                if (flag2)
                {
                    continue;
                }
                // Only converts when the shared parameter is not in the family yet and a
                // definition for it exists in the shared parameter file.
                bool flag3 = sharedParameter == null;
                if (flag3)
                {
                    var definitionFile = RevitParameterUtils.GetSharedParameterDefinition(pShareInfo.Name);
                    bool flag4 = definitionFile != null;
                    if (flag4)
                    {
                        sharedParameter = RevitParameterUtils.ReplaceWithSharedParameterTransacted(rDocument, pShareInfo.Origin, pShareInfo.Name, pShareInfo.Group);
                    }
                }
            }
        }

		/// <summary>
		/// Adds shared parameters that have a definition in the shared parameter file and are not
		/// yet in the family. Names without a definition are skipped.
		/// </summary>
		private void AddNewSharedParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily, IEnumerable<ClassifiedAttributeDesc> pUpdateInfos)
		{
            foreach (ClassifiedAttributeDesc pUpdateInfo in pUpdateInfos)
            {
                var sharedParameterDefinition = RevitParameterUtils.GetSharedParameterDefinition(pUpdateInfo.Name);
                bool flag = sharedParameterDefinition != null;
                if (flag)
                {
                    FamilyParameter sharedParameter = RevitParameterUtils.GetSharedParameter(rDocument, pUpdateInfo.Name);
                    bool flag2 = sharedParameter == null;
                    if (flag2)
                    {
                        sharedParameter = RevitParameterUtils.AddSharedParameterTransacted(rDocument, pUpdateInfo.Name, pUpdateInfo.Group, false);
                    }
                }
            }
        }

		/// <summary>
		/// Sets values only for names that have a shared parameter definition. Run
		/// AddNewSharedParameters first so the parameter exists.
		/// </summary>
		private void UpdateSharedParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.Family rFamily, Autodesk.Revit.DB.FamilyType rFamilyType, IEnumerable<ClassifiedAttributeDesc> pUpdateInfos)
		{
            foreach (ClassifiedAttributeDesc pUpdateInfo in pUpdateInfos)
            {
                var sharedParameterDefinition = RevitParameterUtils.GetSharedParameterDefinition(pUpdateInfo.Name);
                bool flag = sharedParameterDefinition != null;
                if (flag)
                {
                    FamilyParameter sharedParameter = RevitParameterUtils.GetSharedParameter(rDocument, pUpdateInfo.Name);
                    RevitParameterUtils.SetSharedParameterValueAsStringTransacted(rDocument, rFamilyType, pUpdateInfo.Name, pUpdateInfo.Value, pUpdateInfo.Units);
                }
            }
        }

		/// <summary>
		/// Currently does nothing, so parameters that are no longer valid stay in the family.
		/// </summary>
		private void ClearObsoleteParameters(Autodesk.Revit.DB.Document rDocument, Autodesk.Revit.DB.FamilyType rFamilyType, IEnumerable<MetaAttributeDesc> pValidFamilyParameters, IEnumerable<ClassifiedAttributeDesc> pValidSharedParameters)
		{
        }
    }

	/// <summary>
	/// Command that navigates the catalogue browser.
	/// </summary>
	public class BrowserNavigateCommand : Command
    {
        public BrowserNavigateCommand(ScriptingRootProxy _scriptingRoot) : base(_scriptingRoot)
		{
		}
	}
}
