// Stands in for the native (C++) half of ifrevitshared: the engine structs the managed code points to,
// each an 8-byte slot holding a GCHandle to the engine's managed object (or 0), and the Module1 runtime
// functions: memory through Marshal, dispatch release, in-place reader construction, and the
// Win32 messages, which reach no window here.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

public struct mzIDispatchC { public long slot; }
public struct HWND__ { public int unused; }
public struct metaTreePtrT { public long slot; }
public struct mDocumentC { public long slot; }
public struct m2dDocumentC { public long slot; }
public struct m3dDocumentC { public long slot; }
public struct m3dAsmC { public long slot; }
public struct m3dPartC { public long slot; }
public struct MetaComAdapter { public long slot; }
public struct GuiAdapter { public long slot; }
public struct ProgressAdapter { public long slot; }
[StructLayout(LayoutKind.Sequential, Size = 48)]
public struct metaReaderC { public long slot; }

namespace PSolCadProxies
{
	public struct cadCommandC { public long slot; }
}

namespace autogen_dotnet_wrapper.Proxies { }
namespace autogen_dotnet_wrapper.Routines { }

internal unsafe partial class Module1
{
	internal static void* @new(ulong size) => (void*)Marshal.AllocHGlobal((IntPtr)(long)size);

	internal static void @delete(void* p, ulong size)
	{
		if (p != null) Marshal.FreeHGlobal((IntPtr)p);
	}

	/// <summary>Allocates an 8-byte slot holding a GCHandle to target.</summary>
	internal static void* AllocSlot(object target)
	{
		long* p = (long*)@new(8);
		*p = (long)GCHandle.ToIntPtr(GCHandle.Alloc(target));
		return p;
	}

	internal static T SlotTarget<T>(void* p) where T : class
	{
		long v = *(long*)p;
		if (v == 0) throw new ObjectDisposedException(typeof(T).Name);
		return (T)GCHandle.FromIntPtr((IntPtr)v).Target;
	}

	/// <summary>Frees the slot's GCHandle (disposing its target) and clears the slot.</summary>
	internal static void ClearSlot(void* p)
	{
		long v = *(long*)p;
		*(long*)p = 0L;
		if (v == 0) return;
		GCHandle h = GCHandle.FromIntPtr((IntPtr)v);
		(h.Target as IDisposable)?.Dispose();
		h.Free();
	}

	internal static void FreeSlot(void* p)
	{
		ClearSlot(p);
		@delete(p, 8);
	}

	/// <summary>Releases a dispatch object; its memory stays with the caller.</summary>
	internal static void ReleaseDispatch(mzIDispatchC* p) => ClearSlot(p);

	/// <summary>Constructs the reader in place; it keeps no state, the nodes carry their data.</summary>
	internal static metaReaderC* InitMetaReader(metaReaderC* r)
	{
		for (int i = 0; i < 6; i++) ((long*)r)[i] = 0L;
		return r;
	}

	/// <summary>Releases the scripting application; the engine holds none here.</summary>
	internal static void ReleaseScriptingApplication() { }

	internal static void mzComSleep(uint milliseconds, int a, int b) => Thread.Sleep((int)milliseconds);

	internal static long SendMessageW(HWND__* hWnd, uint msg, ulong wParam, long lParam) => 0;

	internal static int PostMessageW(HWND__* hWnd, uint msg, ulong wParam, long lParam) => 0;

	/// <summary>Path of an engine file beside ifrevitshared.dll.</summary>
	internal static string EngineFile(string name) => Path.Combine(Path.GetDirectoryName(typeof(Module1).Assembly.Location), name);
}
