/*
 * Helpers that treat each handle type as one 8-byte slot, read and written through a long, that
 * holds either a native pointer or the IntPtr of a GCHandle to a managed Tekla Structures object.
 * Pointer slots share one life cycle. Init methods zero the slot and pass it to a matching Assign
 * function, Get and Has methods read it back as a typed pointer or a non-zero test, Move methods
 * transfer the value and zero the source, Reset methods zero it without calling any Release
 * function, and Destroy methods forward to a Release function. GCHandle slots are resolved through
 * GCHandle.Target and cast to Model, ModelObject or Part, and copying one allocates a fresh
 * GCHandle. PlaceAt and @delete overloads, one pair per tag type, let an object be built in memory
 * the caller already holds, and a few methods queue exit callbacks or index page tables in 8-byte
 * steps.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Returns the caller's buffer unchanged and ignores size, so whatever is built at the result
	/// lives in memory the caller owns. Every PlaceAt overload below works the same way and differs
	/// only in the tag type, which picks the overload at the call site. The tag value itself is
	/// never read.
	/// </summary>
	internal unsafe static void* PlaceAt(ulong size, void* _Where, bd.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, bd.__clr_placement_new_t tag)
	{
	}

	/// <summary>
	/// Tears down a context and optionally frees it: ResetPluginContext runs first, then bit 0 of
	/// flags decides whether the block is released. With flags = 1 or 3 the block is deleted; with
	/// flags = 0 or 2 only the reset runs, and the memory stays with the caller.
	/// </summary>
	internal unsafe static void* DisposePluginContext(Rentadex.BelriTia.TeklaStructures.PluginContext* a, uint flags)
	{
		// Runs before the delete so the block is still valid while it is reset.
		ResetPluginContext(a);
		if ((flags & 1) != 0)
		{
			// 8 bytes is the size of one context, which InitPluginContext fills with a single
			// long.
			@delete(a, 8uL);
		}
		// The same pointer comes back even when it was just freed, so after a call with bit 0 set
		// the result must not be dereferenced.
		return a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, ch.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, ch.__clr_placement_new_t tag)
	{
	}

	/// <summary>
	/// Reinterprets the slot's long as the ScriptingRoot pointer. A zeroed slot yields a null
	/// pointer, which HasScriptingRoot detects.
	/// </summary>
	internal unsafe static Rentadex.BelriTia.TeklaStructures.ScriptingRoot* GetScriptingRoot(ScriptingRootHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.ScriptingRoot*)*(long*)a;
	}

	/// <summary>
	/// Writes nothing to the slot itself. What becomes of the held pointer is decided by
	/// ReleaseImportDocument, and any Destroy method that follows does the same for its own Release
	/// function.
	/// </summary>
	internal unsafe static void DestroyImportDocumentHandle(ImportDocumentHandle* a)
	{
		ReleaseImportDocument(a);
	}

	/// <summary>
	/// Zeroing the slot first gives it a defined empty value before AssignImportDocumentHandle fills it.
	/// </summary>
	internal unsafe static ImportDocumentHandle* InitImportDocumentHandle(ImportDocumentHandle* a, Rentadex.BelriTia.TeklaStructures.ImportDocument* p)
	{
		*(long*)a = 0L;
		// The argument is a raw ImportDocument pointer, not another handle, so this is how a
		// document first enters a slot. InitImportDocumentFromDocument starts from a
		// DocumentHandle instead.
		AssignImportDocumentHandle(a, p);
		return a;
	}

	/// <summary>
	/// Transfers the value: the destination takes the source's long and the source is zeroed, so
	/// afterwards only a holds it. Example: with a = 0 and other = P, the result is a = P and other
	/// = 0. The earlier content of a is overwritten without a Release call. The other Move methods
	/// in this class follow the same two steps.
	/// </summary>
	internal unsafe static CommandManagerObjectHandle* MoveObjectHandle(CommandManagerObjectHandle* a, CommandManagerObjectHandle* other)
	{
		*(long*)a = *(long*)other;
		*(long*)other = 0L;
		return a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, aa.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, aa.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, ak.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, ak.__clr_placement_new_t tag)
	{
	}

	/// <summary>
	/// The pointer is reinterpreted as metaObjectC* and passed to the shared ReleaseMetaObject.
	/// ReleaseExtAttrBase and ReleaseExtAttrVar do the same, so all three rely on the object
	/// beginning with the metaObjectC layout.
	/// </summary>
	internal unsafe static void ReleaseMetaObjectInt(metaObjIntC* a)
	{
		ReleaseMetaObject((metaObjectC*)a);
	}

	internal unsafe static void ReleaseExtAttrBase(mExtAttrBaseC* a)
	{
		ReleaseMetaObject((metaObjectC*)a);
	}

	/// <summary>
	/// Returns the result of comparing this object's virtual data with the value from GetDefaultVirtualData.
	/// </summary>
	internal unsafe static int CompareVirtualDataToDefault(metaObjectVirtualDataBaseC* o)
	{
		// The int from CompareVirtualData is passed through unchanged, and GetDefaultVirtualData
		// is called again on every comparison rather than cached.
		return CompareVirtualData(o, GetDefaultVirtualData());
	}

	/// <summary>
	/// Same comparison as CompareVirtualDataToDefault, but against the value from GetAlternateVirtualData.
	/// </summary>
	internal unsafe static int CompareVirtualDataToAlternate(metaObjectVirtualDataBaseC* o)
	{
		return CompareVirtualData(o, GetAlternateVirtualData());
	}

	internal unsafe static void ReleaseExtAttrVar(mExtAttrVarC* a)
	{
		ReleaseMetaObject((metaObjectC*)a);
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, at.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, at.__clr_placement_new_t tag)
	{
	}

	/// <summary>
	/// Like every Destroy method here, this passes the same slot pointer to one Release function
	/// and adds no checks of its own, including none for a zero slot.
	/// </summary>
	internal unsafe static void DestroyModelObjectDef(ModelObjectDefHandle* a)
	{
		ReleaseModelObjectDef(a);
	}

	internal unsafe static void DestroyPartFeatureHandle(PartFeatureHandle* a)
	{
		ReleasePartFeature(a);
	}

	internal unsafe static void DestroyModelObjectFeatureHandle(ModelObjectFeatureHandle* a)
	{
		ReleaseModelObjectFeature(a);
	}

	/// <summary>
	/// Zeroes the slot without calling ReleaseModelObjectFeature, so a value it held is dropped
	/// rather than released and the slot then reads as empty. The other Reset methods behave the
	/// same for their handle types.
	/// </summary>
	internal unsafe static ModelObjectFeatureHandle* ResetModelObjectFeatureHandle(ModelObjectFeatureHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static Tekla.Structures.Model.ModelObject GetModelObjectFromHandle(ModelObjectHandle* a)
	{
		// The slot stores the IntPtr of a GCHandle. Converting it back throws
		// InvalidOperationException when the slot is zero, so an empty slot cannot be resolved
		// this way.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)a);
		// Casting Target to ModelObject throws InvalidCastException if the handle refers to an
		// object of another type.
		return (Tekla.Structures.Model.ModelObject)handle.Target;
	}

	/// <summary>
	/// Reads the buffer's bytes in place as doubles, without copying them, so the DoubleBuffer must
	/// stay alive and unmoved while the pointer is used.
	/// </summary>
	internal unsafe static double* AsDoublePointer(DoubleBuffer* a)
	{
		return (double*)a;
	}

	/// <summary>
	/// The slot is cleared before AssignFeatureFromPartFeature so it never holds stale data while
	/// being initialised from the part feature.
	/// </summary>
	internal unsafe static ModelObjectFeatureHandle* InitFeatureFromPartFeature(ModelObjectFeatureHandle* a, PartFeatureHandle* other)
	{
		*(long*)a = 0L;
		// The source slot is dereferenced, and only its stored long goes to
		// AssignFeatureFromPartFeature, so the source slot is left untouched. Unlike a Move, both
		// slots keep their values afterwards. The Init methods that take a second handle all have
		// this shape: zero the destination, then pass the source's value.
		AssignFeatureFromPartFeature(a, *(long*)other);
		return a;
	}

	internal unsafe static ModelObjectFeatureHandle* InitFeatureFromBaseFeature(ModelObjectFeatureHandle* a, BaseFeatureHandle* other)
	{
		*(long*)a = 0L;
		// Same shape, with a BaseFeatureHandle as the source.
		AssignFeatureFromBaseFeature(a, *(long*)other);
		return a;
	}

	internal unsafe static ModelDefinitionHandle* InitModelDefinitionFromDef(ModelDefinitionHandle* a, ModelObjectDefHandle* other)
	{
		*(long*)a = 0L;
		// Builds a model-definition slot from a model-object definition slot, reading the source
		// by value.
		AssignModelDefinitionFromDef(a, *(long*)other);
		return a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.ModelObjectModelDefinition* GetModelObjectModelDefinition(ModelObjectDefHandle* a)
	{
		// Get methods such as this one do no check. On a zeroed slot they return null, and the
		// cast assumes the slot was filled with this type.
		return (Rentadex.BelriTia.TeklaStructures.ModelObjectModelDefinition*)*(long*)a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.BaseComponentComponentFeatureDefinition* GetBaseComponentFeatureDefinition(BaseFeatureHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.BaseComponentComponentFeatureDefinition*)*(long*)a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.PartComponentFeatureDefinition* GetPartComponentFeatureDefinition(PartFeatureHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.PartComponentFeatureDefinition*)*(long*)a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, cw.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, cw.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, cj.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, cj.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void DestroyModelRepHandle(ModelRepHandle* a)
	{
		// Forwards to ReleaseModelRep without touching the slot.
		ReleaseModelRep(a);
	}

	internal unsafe static void DestroyPartModelHandle(PartModelHandle* a)
	{
		ReleasePartModel(a);
	}

	[SecuritySafeCritical]
	internal unsafe static Tekla.Structures.Model.ModelObject ResolveModelObject(ModelObjectHandle* a)
	{
		// Identical to GetModelObjectFromHandle, so it has the same exceptions on a zero slot or a
		// target of the wrong type.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)a);
		return (Tekla.Structures.Model.ModelObject)handle.Target;
	}

	internal unsafe static ModelObjectDefHandle* ResetModelObjectDefHandle(ModelObjectDefHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static ModelObjectDefHandle* InitModelDefFromPartModel(ModelObjectDefHandle* a, PartModelHandle* other)
	{
		*(long*)a = 0L;
		// Converts a part-model slot into a model-definition slot by value. The source keeps its
		// value, unlike with the Move methods.
		AssignModelDefFromPartModel(a, *(long*)other);
		return a;
	}

	internal unsafe static ModelObjectDefHandle* InitModelDefFromBaseModel(ModelObjectDefHandle* a, BaseModelDefHandle* other)
	{
		*(long*)a = 0L;
		// Same as InitModelDefFromPartModel, with a base-model slot as the source.
		AssignModelDefFromBaseModel(a, *(long*)other);
		return a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.BaseComponentModelDefinition* GetBaseComponentModelDefinition(BaseModelDefHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.BaseComponentModelDefinition*)*(long*)a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.PartModelDefinition* GetPartModelDefinition(PartModelHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.PartModelDefinition*)*(long*)a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, db.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, db.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void DestroyModelRepresentation(ModelRepresentationHandle* a)
	{
		ReleaseModelRepresentation(a);
	}

	internal unsafe static ModelRepHandle* ResetModelRepHandle(ModelRepHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static ModelRepHandle* InitModelRepFromRepresentation(ModelRepHandle* a, ModelRepresentationHandle* other)
	{
		*(long*)a = 0L;
		// Derives a model-rep slot from a model-representation slot. The source slot's long is
		// read once and passed on.
		AssignModelRepFromRepresentation(a, *(long*)other);
		return a;
	}

	internal unsafe static ModelRepHandle* InitModelRepFromBase(ModelRepHandle* a, BaseModelRepHandle* other)
	{
		*(long*)a = 0L;
		// Same shape, starting from a base model-rep slot.
		AssignModelRepFromBase(a, *(long*)other);
		return a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.PartModelRepresentation* GetPartModelRepresentation(ModelRepresentationHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.PartModelRepresentation*)*(long*)a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, cv.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, cv.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, dc.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, dc.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, bv.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, bv.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void DestroyNonBrepFeatureHandle(NonBrepFeatureHandle* a)
	{
		ReleaseNonBrepFeature(a);
	}

	internal unsafe static NonBrepFeatureHandle* InitNonBrepFeatureHandle(NonBrepFeatureHandle* a, Rentadex.BelriTia.TeklaStructures.NonBrepPartComponentFeatureDefinition* p)
	{
		*(long*)a = 0L;
		// Takes a raw definition pointer rather than another handle, so it is how a NonBrep
		// feature first enters a slot. The slot is zeroed before the Assign call.
		AssignNonBrepFeatureHandle(a, p);
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static Tekla.Structures.Model.Part GetPartFromHandle(PartHandle* a)
	{
		// Same as ResolvePart: the GCHandle's target is cast to Part, and a zero slot or a
		// non-Part target throws.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)a);
		return (Tekla.Structures.Model.Part)handle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static Tekla.Structures.Model.Part ResolvePart(PartHandle* a)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)a);
		return (Tekla.Structures.Model.Part)handle.Target;
	}

	[SpecialName]
	internal unsafe static PartHandle* CopyAssignPart(PartHandle* a, PartHandle* r)
	{
		// Copy assignment for Part slots. The source's target is looked up, and a new GCHandle is
		// allocated for it. As a result, a and r hold distinct handles to the same Part, and each
		// GCHandle has to be freed on its own.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)r);
		// GCHandle.Alloc without a type argument makes a Normal handle, which keeps the target
		// from being collected until the handle is freed.
		System.IntPtr intPtr = (nint)GCHandle.Alloc(handle.Target);
		*(long*)a = (long)intPtr.ToPointer();
		return a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, co.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, co.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void DestroyNonBrepModelDef(NonBrepModelDefHandle* a)
	{
		ReleaseNonBrepModelDef(a);
	}

	internal unsafe static NonBrepModelDefHandle* InitNonBrepModelDefHandle(NonBrepModelDefHandle* a, Rentadex.BelriTia.TeklaStructures.NonBrepPartModelDefinition* p)
	{
		*(long*)a = 0L;
		// Places a raw NonBrep model-definition pointer into a zeroed slot through
		// AssignNonBrepModelDefHandle.
		AssignNonBrepModelDefHandle(a, p);
		return a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, al.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, al.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void DestroyNonBrepModelRep(NonBrepModelRepHandle* a)
	{
		ReleaseNonBrepModelRep(a);
	}

	internal unsafe static NonBrepModelRepHandle* InitNonBrepModelRepHandle(NonBrepModelRepHandle* a, Rentadex.BelriTia.TeklaStructures.NonBrepPartModelRepresentation* p)
	{
		*(long*)a = 0L;
		// Same pattern for a NonBrep model representation.
		AssignNonBrepModelRepHandle(a, p);
		return a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, ca.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, ca.__clr_placement_new_t tag)
	{
	}

	[SpecialName]
	internal unsafe static ModelObjectHandle* CopyAssignModelObject(ModelObjectHandle* a, ModelObjectHandle* r)
	{
		// Same copy logic as CopyAssignPart, for ModelObject slots. r is only read, and a receives
		// a newly allocated handle.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)r);
		System.IntPtr intPtr = (nint)GCHandle.Alloc(handle.Target);
		*(long*)a = (long)intPtr.ToPointer();
		return a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, be.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, be.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void RegisterShutdownHook()
	{
		// Schedules ShutdownHook to run at process shutdown; each call adds another registration.
		_atexit_m(&ShutdownHook);
	}

	/// <summary>
	/// The U1 marshalling makes the result a one-byte bool for native callers. True means only that
	/// the slot is non-zero, not that the object behind it is still valid.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsOptionManagerSet(OptionManagerHandle* a)
	{
		return *(long*)a != 0L;
	}

	internal unsafe static void DestroyOptionManagerHandle(OptionManagerHandle* a)
	{
		ReleaseOptionManager(a);
	}

	internal unsafe static OptionManagerHandle* ResetOptionManagerHandle(OptionManagerHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static void DestroyCadOptionCallbackHandle(CadOptionCallbackHandle* a)
	{
		ReleaseCadOptionCallback(a);
	}

	internal unsafe static void DestroyOptionsProviderHandle(OptionsProviderHandle* a)
	{
		ReleaseOptionsProvider(a);
	}

	/// <summary>
	/// Treats the table as a pointer to an array of 8-byte entries: it reads the base from the
	/// table's first long and adds pos × 8. With base B and pos 3, the result is B + 24. pos is not
	/// compared with any length, and pos × 8 wraps in ulong arithmetic for very large pos.
	/// </summary>
	internal unsafe static bdf.pageIC** GetPageSlot(PageTable* a, ulong pos)
	{
		return (bdf.pageIC**)((long)(pos * 8) + *(long*)a);
	}

	internal unsafe static OptionsProviderHandle* ResetOptionsProviderHandle(OptionsProviderHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static void* GetPageSlotRaw(PageTable* a, ulong pos)
	{
		// Computes the same address as GetPageSlot and returns it untyped.
		return (void*)((long)(pos * 8) + *(long*)a);
	}

	internal unsafe static PageTable* IdentityPageTable(PageTable* _Arg)
	{
		// Returns the argument itself and makes no copy of the table.
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasCadOptionCallback(CadOptionCallbackHandle* a)
	{
		return *(long*)a != 0L;
	}

	internal unsafe static PSolCadProxies.cadOptionCallbackC* GetCadOptionCallback(CadOptionCallbackHandle* a)
	{
		// Reads the callback pointer without checking it. HasCadOptionCallback tests the same slot
		// for zero.
		return (PSolCadProxies.cadOptionCallbackC*)*(long*)a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasOptionsProvider(OptionsProviderHandle* a)
	{
		return *(long*)a != 0L;
	}

	internal unsafe static PSolCadProxies.cadOptionsProviderC* GetOptionsProvider(OptionsProviderHandle* a)
	{
		// Reads the provider pointer directly. A zeroed slot gives null, which HasOptionsProvider
		// reports as false.
		return (PSolCadProxies.cadOptionsProviderC*)*(long*)a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, bn.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, bn.__clr_placement_new_t tag)
	{
	}

	internal unsafe static BrepHandle* CreateBrepHandle(BrepHandle* a, Tekla.Structures.Model.Brep t)
	{
		// Allocates a Normal GCHandle for t, keeping t reachable for the collector, and stores the
		// handle's IntPtr in the slot. Whatever the slot held before is overwritten without being
		// read.
		System.IntPtr intPtr = (nint)GCHandle.Alloc(t);
		*(long*)a = (long)intPtr.ToPointer();
		return a;
	}

	internal unsafe static PartFeatureHandle* InitPartFeatureFromBrepFeature(PartFeatureHandle* a, BrepFeatureHandle* other)
	{
		*(long*)a = 0L;
		// Fills a part-feature slot from a Brep feature slot by value.
		// InitPartFeatureFromNonBrepFeature below is the NonBrep counterpart, and both produce a
		// slot that GetPartComponentFeatureDefinition reads.
		AssignPartFeatureFromBrepFeature(a, *(long*)other);
		return a;
	}

	internal unsafe static PartFeatureHandle* InitPartFeatureFromNonBrepFeature(PartFeatureHandle* a, NonBrepFeatureHandle* other)
	{
		*(long*)a = 0L;
		AssignPartFeatureFromNonBrepFeature(a, *(long*)other);
		return a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.NonBrepPartComponentFeatureDefinition* GetNonBrepPartComponentFeatureDefinition(NonBrepFeatureHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.NonBrepPartComponentFeatureDefinition*)*(long*)a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.BrepComponentFeatureDefinition* GetBrepComponentFeatureDefinition(BrepFeatureHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.BrepComponentFeatureDefinition*)*(long*)a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, bq.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, bq.__clr_placement_new_t tag)
	{
	}

	internal unsafe static PartModelHandle* InitPartModelFromBrepModel(PartModelHandle* a, BrepModelDefHandle* other)
	{
		*(long*)a = 0L;
		// Builds a part-model slot from a Brep model-definition slot.
		// InitPartModelFromNonBrepModel does the same from the NonBrep side.
		AssignPartModelFromBrepModel(a, *(long*)other);
		return a;
	}

	internal unsafe static PartModelHandle* InitPartModelFromNonBrepModel(PartModelHandle* a, NonBrepModelDefHandle* other)
	{
		*(long*)a = 0L;
		AssignPartModelFromNonBrepModel(a, *(long*)other);
		return a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.NonBrepPartModelDefinition* GetNonBrepPartModelDefinition(NonBrepModelDefHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.NonBrepPartModelDefinition*)*(long*)a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.BrepModelDefinition* GetBrepModelDefinition(BrepModelDefHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.BrepModelDefinition*)*(long*)a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, cn.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, cn.__clr_placement_new_t tag)
	{
	}

	internal unsafe static ModelRepresentationHandle* InitModelRepFromBrepRep(ModelRepresentationHandle* a, BrepModelRepHandle* other)
	{
		*(long*)a = 0L;
		// Builds a model-representation slot from a Brep representation. The NonBrep variant
		// follows directly below.
		AssignModelRepFromBrepRep(a, *(long*)other);
		return a;
	}

	internal unsafe static ModelRepresentationHandle* InitModelRepFromNonBrepRep(ModelRepresentationHandle* a, NonBrepModelRepHandle* other)
	{
		*(long*)a = 0L;
		AssignModelRepFromNonBrepRep(a, *(long*)other);
		return a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.NonBrepPartModelRepresentation* GetNonBrepModelRepresentation(NonBrepModelRepHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.NonBrepPartModelRepresentation*)*(long*)a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.BrepModelRepresentation* GetBrepModelRepresentation(BrepModelRepHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.BrepModelRepresentation*)*(long*)a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, ci.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, ci.__clr_placement_new_t tag)
	{
	}

	internal unsafe static PSolComApi.DictionaryObj* InitDictionaryFromUnknown(PSolComApi.DictionaryObj* a, UnknownComPtr* iunk)
	{
		// Reinterprets the dictionary object as an mzIDispatchC and the unknown pointer as an
		// mzComPtrC, then lets InitDispatchFromComPtr initialise it. Unlike the handle Init
		// methods, nothing is zeroed first.
		InitDispatchFromComPtr((mzIDispatchC*)a, (mzComPtrC*)iunk);
		return a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.ImportDocument* GetImportDocumentPtr(ImportDocumentHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.ImportDocument*)*(long*)a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.ImportDocument* GetImportDocumentRef(ImportDocumentHandle* a)
	{
		// Returns exactly the same value as GetImportDocumentPtr.
		return (Rentadex.BelriTia.TeklaStructures.ImportDocument*)*(long*)a;
	}

	internal unsafe static ImportDocumentHandle* ResetImportDocumentHandle(ImportDocumentHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasModelDefinitionRef(ModelDefinitionRefHandle* a)
	{
		return *(long*)a != 0L;
	}

	internal unsafe static ModelDefinitionRefHandle* InitModelDefinitionRef(ModelDefinitionRefHandle* a, ModelDefinitionHandle* other)
	{
		*(long*)a = 0L;
		// Only the ModelDefinitionHandle's stored long reaches AssignModelDefinitionRef, and
		// HasModelDefinitionRef can test the resulting slot.
		AssignModelDefinitionRef(a, *(long*)other);
		return a;
	}

	internal unsafe static ImportDocumentHandle* InitImportDocumentFromDocument(ImportDocumentHandle* a, DocumentHandle* other)
	{
		*(long*)a = 0L;
		// Derives an import-document slot from a document slot. The document slot is read but not
		// modified.
		AssignImportDocumentFromDocument(a, *(long*)other);
		return a;
	}

	internal unsafe static PSolCadProxies.cadModelDefinitionC* GetCadModelDefinition(ModelDefinitionHandle* a)
	{
		return (PSolCadProxies.cadModelDefinitionC*)*(long*)a;
	}

	internal unsafe static PSolCadProxies.cadDocumentC* GetCadDocument(DocumentHandle* a)
	{
		return (PSolCadProxies.cadDocumentC*)*(long*)a;
	}

	internal unsafe static void FreeRawBlock(void* @in)
	{
		// Releases the block through the sized @delete with a size of 24 bytes, so only a block of
		// that size should be passed in.
		@delete(@in, 24uL);
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, am.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, am.__clr_placement_new_t tag)
	{
	}

	/// <summary>
	/// The whole context is the single 8-byte value returned by CreatePluginContext(2).
	/// </summary>
	internal unsafe static Rentadex.BelriTia.TeklaStructures.PluginContext* InitPluginContext(Rentadex.BelriTia.TeklaStructures.PluginContext* a)
	{
		*(long*)a = CreatePluginContext(2);
		return a;
	}

	/// <summary>
	/// The body is empty, so the reset step in DisposePluginContext writes nothing. The long stored
	/// by InitPluginContext stays in the block until it is deleted or reused.
	/// </summary>
	internal unsafe static void ResetPluginContext(Rentadex.BelriTia.TeklaStructures.PluginContext* a)
	{
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, cx.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, cx.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, bz.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, bz.__clr_placement_new_t tag)
	{
	}

	internal static void InitPluginTerminator()
	{
		// Forwards to PluginTerminator.InitInstance. This method adds no guard against being
		// called more than once.
		Rentadex.BelriTia.TeklaStructures.PluginTerminator.InitInstance();
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, aw.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, aw.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void DestroyProjectHandle(ProjectHandle* a)
	{
		ReleaseProject(a);
	}

	[SecuritySafeCritical]
	internal unsafe static Tekla.Structures.Model.Model GetModelFromHandle(ModelHandle* a)
	{
		// Resolves a Model the same way the ModelObject slots are resolved. A zero slot throws
		// InvalidOperationException, and a non-Model target throws InvalidCastException.
		GCHandle handle = (GCHandle)new IntPtr(*(long*)a);
		return (Tekla.Structures.Model.Model)handle.Target;
	}

	internal unsafe static ModelDefinitionHandle* InitModelDefFromProject(ModelDefinitionHandle* a, ProjectHandle* other)
	{
		*(long*)a = 0L;
		// Builds a model-definition slot from a project slot by value. GetProjectModelDefinition
		// reads the project slot's pointer directly.
		AssignModelDefFromProject(a, *(long*)other);
		return a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.ProjectModelDefinition* GetProjectModelDefinition(ProjectHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.ProjectModelDefinition*)*(long*)a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, cm.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, cm.__clr_placement_new_t tag)
	{
	}

	internal unsafe static ProjectHandle* InitProjectHandle(ProjectHandle* a, Rentadex.BelriTia.TeklaStructures.ProjectModelDefinition* p)
	{
		*(long*)a = 0L;
		// Starts a project slot from a raw ProjectModelDefinition pointer, with the slot zeroed
		// beforehand.
		AssignProjectHandle(a, p);
		return a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, au.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, au.__clr_placement_new_t tag)
	{
	}

	internal unsafe static ProjectModelRepHandle* InitProjectModelRepHandle(ProjectModelRepHandle* a, Rentadex.BelriTia.TeklaStructures.ProjectModelRepresentation* p)
	{
		*(long*)a = 0L;
		// Same pattern for a ProjectModelRepresentation pointer.
		AssignProjectModelRepHandle(a, p);
		return a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, ck.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, ck.__clr_placement_new_t tag)
	{
	}

	internal unsafe static int ReportSuccess(PSolCadProxies.bis* a)
	{
		// Returns 1 whatever a points to and never reads it.
		return 1;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, br.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, br.__clr_placement_new_t tag)
	{
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.ModelObjectComponentFeatureDefinition* GetModelObjectComponentFeatureDefinition(ModelObjectFeatureHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.ModelObjectComponentFeatureDefinition*)*(long*)a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.Selection* GetSelection(SelectionRefHandle* a)
	{
		// Reads the stored Selection pointer directly, with no zero check.
		return (Rentadex.BelriTia.TeklaStructures.Selection*)*(long*)a;
	}

	internal unsafe static ImportDocumentHandle* MoveAssignImportDocument(ImportDocumentHandle* a, ImportDocumentHandle* other)
	{
		*(long*)a = *(long*)other;
		*(long*)other = 0L;
		return a;
	}

	internal unsafe static SelectionRefHandle* InitSelectionFromHandle(SelectionRefHandle* a, CadSelectionHandle* other)
	{
		*(long*)a = 0L;
		// Builds a selection reference from a CAD selection slot. The CAD slot is read once and
		// left unchanged.
		AssignSelectionFromHandle(a, *(long*)other);
		return a;
	}

	internal unsafe static ModelObjectFeatureHandle* InitFeatureFromObject(ModelObjectFeatureHandle* a, ObjectHandle* other)
	{
		*(long*)a = 0L;
		// Derives a feature slot from an object slot. InitObjectFromFeature further down goes the
		// opposite direction.
		AssignFeatureFromObject(a, *(long*)other);
		return a;
	}

	internal unsafe static PSolCadProxies.cadSelectionC* GetCadSelection(CadSelectionHandle* a)
	{
		return (PSolCadProxies.cadSelectionC*)*(long*)a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, ad.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, ad.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, cz.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, cz.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, bw.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, bw.__clr_placement_new_t tag)
	{
	}

	internal unsafe static uint GetScriptingRootFlags(PSolCadProxies.cadScriptingRootC* a)
	{
		// Views the scripting root as a proxyObjectC and reads its flags through GetProxyFlags.
		// GetScriptingRootCount uses the same view with GetProxyCount.
		return GetProxyFlags((proxyObjectC*)a);
	}

	internal unsafe static uint GetScriptingRootCount(PSolCadProxies.cadScriptingRootC* a)
	{
		return GetProxyCount((proxyObjectC*)a);
	}

	internal unsafe static void RegisterScriptingRootExit()
	{
		// Registers ScriptingRootExit for shutdown; repeated calls register it again.
		_atexit_m(&ScriptingRootExit);
	}

	internal unsafe static PSolCadProxies.cadDocumentWindowC* GetCadDocumentWindow(DocumentWindowHandle* a)
	{
		return (PSolCadProxies.cadDocumentWindowC*)*(long*)a;
	}

	internal unsafe static void DestroyDocumentWindowHandle(DocumentWindowHandle* a)
	{
		ReleaseDocumentWindow(a);
	}

	internal unsafe static void DestroySelectionManagerHandle(SelectionManagerHandle* a)
	{
		ReleaseSelectionManager(a);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasScriptingRoot(ScriptingRootHandle* a)
	{
		return *(long*)a != 0L;
	}

	internal unsafe static ScriptingRootHandle* ResetScriptingRootHandle(ScriptingRootHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static int ApplyEnhProperties(PSolCadProxies.kf* a, mzIDispatchC* pEnhProperties)
	{
		// Hands pEnhProperties to oqt and then reports 1 whatever oqt did. a itself is never read.
		oqt(pEnhProperties);
		return 1;
	}

	internal unsafe static PSolCadProxies.cadWindowC* GetCadWindow(CadWindowHandle* a)
	{
		return (PSolCadProxies.cadWindowC*)*(long*)a;
	}

	internal unsafe static CadWindowHandle* InitWindowHandle(CadWindowHandle* a, PSolCadProxies.cadWindowC* p)
	{
		*(long*)a = 0L;
		// Wraps a raw window pointer in a zeroed slot through AssignWindowHandle. GetCadWindow and
		// GetCadWindowHandle read it back.
		AssignWindowHandle(a, p);
		return a;
	}

	internal unsafe static void DestroyCommandHandle(CommandHandle* a)
	{
		ReleaseCommand(a);
	}

	internal unsafe static kk.pageIC** GetPageSlotTyped(PageSlotTable* a, ulong pos)
	{
		// Uses the same indexing as GetPageSlot, but on a PageSlotTable: the base from the first
		// long plus pos × 8. For example, pos 0 gives the base itself, and pos 2 gives base + 16.
		return (kk.pageIC**)((long)(pos * 8) + *(long*)a);
	}

	internal unsafe static void* GetPageSlotUntyped(PageSlotTable* a, ulong pos)
	{
		return (void*)((long)(pos * 8) + *(long*)a);
	}

	internal unsafe static SelectionHandle* InitSelectionFromManager(SelectionHandle* a, SelectionManagerHandle* other)
	{
		*(long*)a = 0L;
		// Fills a selection slot from the selection manager slot's stored value. The manager slot
		// itself is not changed.
		AssignSelectionFromManager(a, *(long*)other);
		return a;
	}

	internal unsafe static OptionsHandle* InitOptionsFromManager(OptionsHandle* a, OptionManagerHandle* other)
	{
		*(long*)a = 0L;
		// Derives an options slot from the option manager's value. Zeroing first gives the slot a
		// defined empty state before the Assign call.
		AssignOptionsFromManager(a, *(long*)other);
		return a;
	}

	internal unsafe static CommandManagerObjectHandle* InitObjectFromCommandManager(CommandManagerObjectHandle* a, CommandManagerHandle* other)
	{
		*(long*)a = 0L;
		// Builds a command-manager object slot from a command manager slot by value.
		AssignObjectFromCommandManager(a, *(long*)other);
		return a;
	}

	internal unsafe static CommandHandle* InitCommandFromEventManager(CommandHandle* a, EventManagerHandle* other)
	{
		*(long*)a = 0L;
		// Builds a command slot from the event manager slot's stored value.
		AssignCommandFromEventManager(a, *(long*)other);
		return a;
	}

	internal unsafe static DocumentWindowHandle* InitDocumentWindowFromWindow(DocumentWindowHandle* a, CadWindowHandle* other)
	{
		*(long*)a = 0L;
		// Builds a document-window slot from a CAD window slot. GetCadDocumentWindow reads the
		// result.
		AssignDocumentWindowFromWindow(a, *(long*)other);
		return a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.EventManager* GetEventManager(EventManagerHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.EventManager*)*(long*)a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.SelectionManager* GetSelectionManager(SelectionManagerHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.SelectionManager*)*(long*)a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.CommandManager* GetCommandManager(CommandManagerHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.CommandManager*)*(long*)a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.OptionManager* GetOptionManager(OptionManagerHandle* a)
	{
		return (Rentadex.BelriTia.TeklaStructures.OptionManager*)*(long*)a;
	}

	internal unsafe static PSolCadProxies.cadWindowC* GetCadWindowHandle(CadWindowHandle* a)
	{
		// Returns the same value as GetCadWindow.
		return (PSolCadProxies.cadWindowC*)*(long*)a;
	}

	internal unsafe static CadWindowHandle* ResetWindowHandle(CadWindowHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static CommandHandle* MoveAssignCommandHandle(CommandHandle* a, CommandHandle* other)
	{
		*(long*)a = *(long*)other;
		*(long*)other = 0L;
		return a;
	}

	internal unsafe static CommandHandle* ResetCommandHandle(CommandHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static CommandManagerObjectHandle* ResetObjectHandle(CommandManagerObjectHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static OptionsHandle* MoveAssignOptionsHandle(OptionsHandle* a, OptionsHandle* other)
	{
		*(long*)a = *(long*)other;
		*(long*)other = 0L;
		return a;
	}

	internal unsafe static OptionsHandle* ResetOptionsHandle(OptionsHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static SelectionHandle* MoveAssignSelectionHandle(SelectionHandle* a, SelectionHandle* other)
	{
		*(long*)a = *(long*)other;
		*(long*)other = 0L;
		return a;
	}

	internal unsafe static SelectionHandle* ResetSelectionHandle(SelectionHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static PageSlotTable* IdentityPageSlot(PageSlotTable* _Arg)
	{
		// Returns the argument itself, as IdentityPageTable does for PageTable.
		return _Arg;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, bb.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, bb.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, u.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, u.__clr_placement_new_t tag)
	{
	}

	internal unsafe static SelectionRefHandle* InitSelectionRefFromSelection(SelectionRefHandle* a, Rentadex.BelriTia.TeklaStructures.Selection* p)
	{
		*(long*)a = 0L;
		// Wraps a raw Selection pointer in a zeroed selection-reference slot.
		// MoveAssignSelectionRef below can then hand it on to another slot.
		AssignSelectionRefFromSelection(a, p);
		return a;
	}

	internal unsafe static SelectionRefHandle* MoveAssignSelectionRef(SelectionRefHandle* a, SelectionRefHandle* other)
	{
		*(long*)a = *(long*)other;
		*(long*)other = 0L;
		return a;
	}

	/// <summary>
	/// Unlike the Init helpers, the slot is not zeroed first; AssignModelRepHandle is relied on to
	/// write every byte of it.
	/// </summary>
	internal unsafe static CadModelRepHandle* CopyInitModelRepHandle(CadModelRepHandle* a, CadModelRepHandle* other)
	{
		AssignModelRepHandle(a, *(long*)other);
		return a;
	}

	/// <summary>
	/// The destination is filled by AssignObjectHandle alone, with no prior zeroing.
	/// </summary>
	internal unsafe static ObjectHandle* CopyInitObjectHandle(ObjectHandle* a, ObjectHandle* other)
	{
		AssignObjectHandle(a, *(long*)other);
		return a;
	}

	internal unsafe static ObjectHandle* ResetObjectHandle(ObjectHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasModelRepresentation(CadModelRepHandle* a)
	{
		return *(long*)a != 0L;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasCadObject(ObjectHandle* a)
	{
		return *(long*)a != 0L;
	}

	internal unsafe static PSolCadProxies.cadObjectC* GetCadObject(ObjectHandle* a)
	{
		return (PSolCadProxies.cadObjectC*)*(long*)a;
	}

	internal unsafe static ObjectHandle* InitObjectFromFeature(ObjectHandle* a, ModelObjectFeatureHandle* other)
	{
		*(long*)a = 0L;
		// Builds an object slot from a feature slot. InitObjectFromModelRep below does the same
		// from a model-representation slot.
		AssignObjectFromFeature(a, *(long*)other);
		return a;
	}

	internal unsafe static FeatureHandle* InitFeatureHandle(FeatureHandle* a, ModelObjectFeatureHandle* other)
	{
		*(long*)a = 0L;
		// Derives a feature slot from a model-object feature slot, reading the source's long once.
		AssignFeatureHandle(a, *(long*)other);
		return a;
	}

	internal unsafe static ObjectHandle* InitObjectFromModelRep(ObjectHandle* a, CadModelRepHandle* other)
	{
		*(long*)a = 0L;
		AssignObjectFromModelRep(a, *(long*)other);
		return a;
	}

	internal unsafe static Rentadex.BelriTia.TeklaStructures.ModelObjectComponentFeatureDefinition* GetComponentFeatureDefinition(ModelObjectFeatureHandle* a)
	{
		// Returns the same value as GetModelObjectComponentFeatureDefinition, with the same lack
		// of checks.
		return (Rentadex.BelriTia.TeklaStructures.ModelObjectComponentFeatureDefinition*)*(long*)a;
	}

	internal unsafe static PSolCadProxies.cadModelRepresentationC* GetCadModelRepresentation(CadModelRepHandle* a)
	{
		// Reads the model-representation pointer directly. HasModelRepresentation tests the same
		// slot for zero.
		return (PSolCadProxies.cadModelRepresentationC*)*(long*)a;
	}

	internal unsafe static void* PlaceAt(ulong size, void* _Where, bc.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void @delete(void* p, void* _Where, bc.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void RegisterWindowExit()
	{
		// Adds WindowExit to the shutdown list; each call adds one more entry.
		_atexit_m(&WindowExit);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasSelectionManager(SelectionManagerHandle* a)
	{
		// True only when the slot is non-zero. The manager object itself is not inspected.
		return *(long*)a != 0L;
	}

	internal unsafe static SelectionManagerHandle* ResetSelectionManagerHandle(SelectionManagerHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static void DestroySelectionQueryHandle(SelectionQueryHandle* a)
	{
		ReleaseSelectionQuery(a);
	}

	internal unsafe static SelectionQueryHandle* InitSelectionQueryHandle(SelectionQueryHandle* a, PSolCadProxies.cadSelectionQueryCallbackC* p)
	{
		*(long*)a = 0L;
		AssignSelectionQueryHandle(a, p);
		return a;
	}

	internal unsafe static SelectionQueryHandle* ResetSelectionQueryHandle(SelectionQueryHandle* a)
	{
		*(long*)a = 0L;
		return a;
	}

	internal unsafe static CadSelectionHandle* InitSelectionHandleFromCad(CadSelectionHandle* a, PSolCadProxies.cadSelectionC* p)
	{
		*(long*)a = 0L;
		AssignSelectionHandleFromCad(a, p);
		return a;
	}
}
