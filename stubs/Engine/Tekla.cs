// Stands in for the Tekla Structures half of the native engine that ifrevitshared/Module1.cs points to:
// its handle structs (an 8-byte slot holding the raw pointer of the object it refers to), the placement
// tag types, PSolCadProxies.*, Tekla.Structures.Model.* and Rentadex.BelriTia.TeklaStructures.*, and the
// natives Module1.cs calls. No job reaches them: init copies the pointer into the slot, release clears it.
using System;
using System.Runtime.InteropServices;

namespace aa { public struct __clr_placement_new_t { } }
namespace ad { public struct __clr_placement_new_t { } }
namespace ak { public struct __clr_placement_new_t { } }
namespace al { public struct __clr_placement_new_t { } }
namespace am { public struct __clr_placement_new_t { } }
namespace at { public struct __clr_placement_new_t { } }
namespace au { public struct __clr_placement_new_t { } }
namespace aw { public struct __clr_placement_new_t { } }
namespace bb { public struct __clr_placement_new_t { } }
namespace bc { public struct __clr_placement_new_t { } }
namespace bd { public struct __clr_placement_new_t { } }
namespace be { public struct __clr_placement_new_t { } }
namespace bn { public struct __clr_placement_new_t { } }
namespace bq { public struct __clr_placement_new_t { } }
namespace br { public struct __clr_placement_new_t { } }
namespace bv { public struct __clr_placement_new_t { } }
namespace bw { public struct __clr_placement_new_t { } }
namespace bz { public struct __clr_placement_new_t { } }
namespace ca { public struct __clr_placement_new_t { } }
namespace ch { public struct __clr_placement_new_t { } }
namespace ci { public struct __clr_placement_new_t { } }
namespace cj { public struct __clr_placement_new_t { } }
namespace ck { public struct __clr_placement_new_t { } }
namespace cm { public struct __clr_placement_new_t { } }
namespace cn { public struct __clr_placement_new_t { } }
namespace co { public struct __clr_placement_new_t { } }
namespace cv { public struct __clr_placement_new_t { } }
namespace cw { public struct __clr_placement_new_t { } }
namespace cx { public struct __clr_placement_new_t { } }
namespace cz { public struct __clr_placement_new_t { } }
namespace db { public struct __clr_placement_new_t { } }
namespace dc { public struct __clr_placement_new_t { } }
namespace u { public struct __clr_placement_new_t { } }
namespace bdf { public struct pageIC { public long slot; } }
namespace kk { public struct pageIC { public long slot; } }
namespace PSolCadProxies
{
	public struct bis { public long slot; }
	public struct kf { public long slot; }
	public struct cadDocumentC { public long slot; }
	public struct cadDocumentWindowC { public long slot; }
	public struct cadModelDefinitionC { public long slot; }
	public struct cadModelRepresentationC { public long slot; }
	public struct cadObjectC { public long slot; }
	public struct cadOptionCallbackC { public long slot; }
	public struct cadOptionsProviderC { public long slot; }
	public struct cadScriptingRootC { public long slot; }
	public struct cadSelectionC { public long slot; }
	public struct cadSelectionQueryCallbackC { public long slot; }
	public struct cadWindowC { public long slot; }
}
namespace Tekla.Structures.Model
{
	/// <summary>
	/// These four classes are empty here, while the Tekla Open API's ModelObject, Part, Brep and
	/// Model carry members such as Insert, Modify, Delete and Model.CommitChanges; here they serve
	/// only as types, with Part deriving from ModelObject and Brep from Part as in Tekla.
	/// </summary>
	public class ModelObject { }
	public class Part : ModelObject { }
	public class Brep : Part { }
	public class Model { }
}
namespace Rentadex.BelriTia.TeklaStructures
{
	public struct BaseComponentComponentFeatureDefinition { public long slot; }
	public struct BaseComponentModelDefinition { public long slot; }
	public struct BrepComponentFeatureDefinition { public long slot; }
	public struct BrepModelDefinition { public long slot; }
	public struct BrepModelRepresentation { public long slot; }
	public struct CommandManager { public long slot; }
	public struct EventManager { public long slot; }
	public struct ImportDocument { public long slot; }
	public struct ModelObjectComponentFeatureDefinition { public long slot; }
	public struct ModelObjectModelDefinition { public long slot; }
	public struct NonBrepPartComponentFeatureDefinition { public long slot; }
	public struct NonBrepPartModelDefinition { public long slot; }
	public struct NonBrepPartModelRepresentation { public long slot; }
	public struct OptionManager { public long slot; }
	public struct PartComponentFeatureDefinition { public long slot; }
	public struct PartModelDefinition { public long slot; }
	public struct PartModelRepresentation { public long slot; }
	public struct PluginContext { public long slot; }
	public struct ProjectModelDefinition { public long slot; }
	public struct ProjectModelRepresentation { public long slot; }
	public struct ScriptingRoot { public long slot; }
	public struct Selection { public long slot; }
	public struct SelectionManager { public long slot; }
	public sealed class PluginTerminator
	{
		private static PluginTerminator instance;
		public static PluginTerminator InitInstance() => instance ??= new PluginTerminator();
	}
}
public struct BaseFeatureHandle { public long slot; }
public struct BaseModelDefHandle { public long slot; }
public struct BrepFeatureHandle { public long slot; }
public struct BrepHandle { public long slot; }
public struct BrepModelDefHandle { public long slot; }
public struct BrepModelRepHandle { public long slot; }
public struct CadOptionCallbackHandle { public long slot; }
public struct CadWindowHandle { public long slot; }
public struct CommandHandle { public long slot; }
public struct CommandManagerHandle { public long slot; }
public struct DocumentHandle { public long slot; }
public struct DocumentWindowHandle { public long slot; }
public struct EventManagerHandle { public long slot; }
public struct FeatureHandle { public long slot; }
public struct ImportDocumentHandle { public long slot; }
public struct ModelDefinitionHandle { public long slot; }
public struct ModelDefinitionRefHandle { public long slot; }
public struct ModelObjectDefHandle { public long slot; }
public struct ModelObjectFeatureHandle { public long slot; }
public struct ModelObjectHandle { public long slot; }
public struct ModelRepHandle { public long slot; }
public struct CadModelRepHandle { public long slot; }
public struct ModelRepresentationHandle { public long slot; }
public struct PageTable { public long slot; }
public struct NonBrepFeatureHandle { public long slot; }
public struct NonBrepModelDefHandle { public long slot; }
public struct NonBrepModelRepHandle { public long slot; }
public struct ObjectHandle { public long slot; }
public struct CommandManagerObjectHandle { public long slot; }
public struct OptionManagerHandle { public long slot; }
public struct OptionsHandle { public long slot; }
public struct OptionsProviderHandle { public long slot; }
public struct PageSlotTable { public long slot; }
public struct PartFeatureHandle { public long slot; }
public struct PartHandle { public long slot; }
public struct PartModelHandle { public long slot; }
public struct ProjectHandle { public long slot; }
public struct ProjectModelRepHandle { public long slot; }
public struct ScriptingRootHandle { public long slot; }
public struct SelectionHandle { public long slot; }
public struct CadSelectionHandle { public long slot; }
public struct SelectionManagerHandle { public long slot; }
public struct SelectionQueryHandle { public long slot; }
public struct SelectionRefHandle { public long slot; }
public struct BaseModelRepHandle { public long slot; }
public struct UnknownComPtr { public long slot; }
public struct ModelHandle { public long slot; }
public struct mExtAttrBaseC { public long slot; }
public struct mExtAttrVarC { public long slot; }
public struct metaObjIntC { public long slot; }
public struct metaObjectC { public long slot; }
public struct metaObjectVirtualDataBaseC { public long slot; }
public struct mzComPtrC { public long slot; }
public struct proxyObjectC { public long slot; }
public unsafe struct DoubleBuffer { public fixed double values[3]; }

internal unsafe partial class Module1
{
	internal static void ReleaseImportDocument(ImportDocumentHandle* a) => *(long*)a = 0L;
	internal static void ReleaseModelObjectDef(ModelObjectDefHandle* a) => *(long*)a = 0L;
	internal static void ReleasePartFeature(PartFeatureHandle* a) => *(long*)a = 0L;
	internal static void ReleaseModelObjectFeature(ModelObjectFeatureHandle* a) => *(long*)a = 0L;
	internal static void ReleaseModelRep(ModelRepHandle* a) => *(long*)a = 0L;
	internal static void ReleasePartModel(PartModelHandle* a) => *(long*)a = 0L;
	internal static void ReleaseModelRepresentation(ModelRepresentationHandle* a) => *(long*)a = 0L;
	internal static void ReleaseNonBrepFeature(NonBrepFeatureHandle* a) => *(long*)a = 0L;
	internal static void ReleaseNonBrepModelDef(NonBrepModelDefHandle* a) => *(long*)a = 0L;
	internal static void ReleaseNonBrepModelRep(NonBrepModelRepHandle* a) => *(long*)a = 0L;
	internal static void ReleaseOptionManager(OptionManagerHandle* a) => *(long*)a = 0L;
	internal static void ReleaseCadOptionCallback(CadOptionCallbackHandle* a) => *(long*)a = 0L;
	internal static void ReleaseOptionsProvider(OptionsProviderHandle* a) => *(long*)a = 0L;
	internal static void ReleaseProject(ProjectHandle* a) => *(long*)a = 0L;
	internal static void ReleaseDocumentWindow(DocumentWindowHandle* a) => *(long*)a = 0L;
	internal static void ReleaseSelectionManager(SelectionManagerHandle* a) => *(long*)a = 0L;
	internal static void ReleaseCommand(CommandHandle* a) => *(long*)a = 0L;
	internal static void ReleaseSelectionQuery(SelectionQueryHandle* a) => *(long*)a = 0L;
	internal static void AssignFeatureFromPartFeature(ModelObjectFeatureHandle* a, long other) => *(long*)a = other;
	internal static void AssignFeatureFromBaseFeature(ModelObjectFeatureHandle* a, long other) => *(long*)a = other;
	internal static void AssignModelDefinitionFromDef(ModelDefinitionHandle* a, long other) => *(long*)a = other;
	internal static void AssignModelDefFromPartModel(ModelObjectDefHandle* a, long other) => *(long*)a = other;
	internal static void AssignModelDefFromBaseModel(ModelObjectDefHandle* a, long other) => *(long*)a = other;
	internal static void AssignModelRepFromRepresentation(ModelRepHandle* a, long other) => *(long*)a = other;
	internal static void AssignModelRepFromBase(ModelRepHandle* a, long other) => *(long*)a = other;
	internal static void AssignPartFeatureFromBrepFeature(PartFeatureHandle* a, long other) => *(long*)a = other;
	internal static void AssignPartFeatureFromNonBrepFeature(PartFeatureHandle* a, long other) => *(long*)a = other;
	internal static void AssignPartModelFromBrepModel(PartModelHandle* a, long other) => *(long*)a = other;
	internal static void AssignPartModelFromNonBrepModel(PartModelHandle* a, long other) => *(long*)a = other;
	internal static void AssignModelRepFromBrepRep(ModelRepresentationHandle* a, long other) => *(long*)a = other;
	internal static void AssignModelRepFromNonBrepRep(ModelRepresentationHandle* a, long other) => *(long*)a = other;
	internal static void AssignModelDefinitionRef(ModelDefinitionRefHandle* a, long other) => *(long*)a = other;
	internal static void AssignImportDocumentFromDocument(ImportDocumentHandle* a, long other) => *(long*)a = other;
	internal static void AssignModelDefFromProject(ModelDefinitionHandle* a, long other) => *(long*)a = other;
	internal static void AssignSelectionFromHandle(SelectionRefHandle* a, long other) => *(long*)a = other;
	internal static void AssignFeatureFromObject(ModelObjectFeatureHandle* a, long other) => *(long*)a = other;
	internal static void AssignSelectionFromManager(SelectionHandle* a, long other) => *(long*)a = other;
	internal static void AssignOptionsFromManager(OptionsHandle* a, long other) => *(long*)a = other;
	internal static void AssignObjectFromCommandManager(CommandManagerObjectHandle* a, long other) => *(long*)a = other;
	internal static void AssignCommandFromEventManager(CommandHandle* a, long other) => *(long*)a = other;
	internal static void AssignDocumentWindowFromWindow(DocumentWindowHandle* a, long other) => *(long*)a = other;
	internal static void AssignModelRepHandle(CadModelRepHandle* a, long other) => *(long*)a = other;
	internal static void AssignObjectHandle(ObjectHandle* a, long other) => *(long*)a = other;
	internal static void AssignObjectFromFeature(ObjectHandle* a, long other) => *(long*)a = other;
	internal static void AssignFeatureHandle(FeatureHandle* a, long other) => *(long*)a = other;
	internal static void AssignObjectFromModelRep(ObjectHandle* a, long other) => *(long*)a = other;
	internal static void AssignImportDocumentHandle(ImportDocumentHandle* a, Rentadex.BelriTia.TeklaStructures.ImportDocument* p) => *(long*)a = (long)p;
	internal static void AssignNonBrepFeatureHandle(NonBrepFeatureHandle* a, Rentadex.BelriTia.TeklaStructures.NonBrepPartComponentFeatureDefinition* p) => *(long*)a = (long)p;
	internal static void AssignNonBrepModelDefHandle(NonBrepModelDefHandle* a, Rentadex.BelriTia.TeklaStructures.NonBrepPartModelDefinition* p) => *(long*)a = (long)p;
	internal static void AssignNonBrepModelRepHandle(NonBrepModelRepHandle* a, Rentadex.BelriTia.TeklaStructures.NonBrepPartModelRepresentation* p) => *(long*)a = (long)p;
	internal static void AssignProjectHandle(ProjectHandle* a, Rentadex.BelriTia.TeklaStructures.ProjectModelDefinition* p) => *(long*)a = (long)p;
	internal static void AssignProjectModelRepHandle(ProjectModelRepHandle* a, Rentadex.BelriTia.TeklaStructures.ProjectModelRepresentation* p) => *(long*)a = (long)p;
	internal static void AssignWindowHandle(CadWindowHandle* a, PSolCadProxies.cadWindowC* p) => *(long*)a = (long)p;
	internal static void AssignSelectionRefFromSelection(SelectionRefHandle* a, Rentadex.BelriTia.TeklaStructures.Selection* p) => *(long*)a = (long)p;
	internal static void AssignSelectionQueryHandle(SelectionQueryHandle* a, PSolCadProxies.cadSelectionQueryCallbackC* p) => *(long*)a = (long)p;
	internal static void AssignSelectionHandleFromCad(CadSelectionHandle* a, PSolCadProxies.cadSelectionC* p) => *(long*)a = (long)p;
	internal static void ReleaseMetaObject(metaObjectC* a) => *(long*)a = 0L;
	internal static metaObjectVirtualDataBaseC* GetDefaultVirtualData() => null;
	internal static metaObjectVirtualDataBaseC* GetAlternateVirtualData() => null;
	internal static int CompareVirtualData(metaObjectVirtualDataBaseC* o, metaObjectVirtualDataBaseC* other) => o == other ? 0 : 1;
	internal static uint GetProxyFlags(proxyObjectC* a) => 0u;
	internal static uint GetProxyCount(proxyObjectC* a) => 0u;
	internal static long CreatePluginContext(int kind) => 0L;
	internal static void oqt(mzIDispatchC* a) { }
	/// <summary>Wraps the COM pointer in a dispatch slot (a GCHandle, released by ReleaseDispatch).</summary>
	internal static void InitDispatchFromComPtr(mzIDispatchC* a, mzComPtrC* p) => *(long*)a = (long)GCHandle.ToIntPtr(GCHandle.Alloc((IntPtr)p));
	internal static void ShutdownHook() { }
	internal static void ScriptingRootExit() { }
	internal static void WindowExit() { }

	/// <summary>Runs the function at process exit.</summary>
	internal static int _atexit_m(delegate*<void> f)
	{
		IntPtr p = (IntPtr)f;
		AppDomain.CurrentDomain.ProcessExit += (s, e) => ((delegate*<void>)p)();
		return 0;
	}
}
