using System.Runtime.InteropServices;

namespace SHDocVw
{
	/// <summary>
	/// Stand-in for the Internet Explorer browser interop assembly (Interop.SHDocVw): only the
	/// member the snap-in reads, the loaded document, on the browser's dispatch interface.
	/// </summary>
	[ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IWebBrowser2
	{
		[DispId(203)]
		object Document { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
	}
}
