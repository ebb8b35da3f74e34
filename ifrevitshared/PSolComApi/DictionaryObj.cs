/*
 * Eight-byte native struct holding one handle; Destroy passes the struct's address to
 * Module1.ReleaseDispatch as an mzIDispatchC pointer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PSolComApi
{
	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
	internal struct DictionaryObj
	{
		private long handle;

		public unsafe static void Destroy(DictionaryObj* dictionary)
		{
			Module1.ReleaseDispatch((mzIDispatchC*)dictionary);
		}
	}
}
