/*
 * Declares a COM interface, bound by GUID and derived from IUnknown, that receives a COM IStream
 * together with a byte length.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DocumentSigning
{
	[ComImport]
	[Guid("b824b49d-22ac-4161-ac8a-9916e8fa3f7f")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IStreamSink
	{
		/// <summary>
		/// With InterfaceIsIUnknown, members map to vtable slots in declaration order, so
		/// reordering or inserting members breaks the COM binding.
		/// </summary>
		void Write(System.Runtime.InteropServices.ComTypes.IStream stream, uint length);
	}
}
