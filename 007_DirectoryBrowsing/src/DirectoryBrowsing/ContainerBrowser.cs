/*
 * Declares a Windows interop surface for browsing directory containers: one native entry point,
 * DsBrowseForContainerW in dsuiext.dll, plus the constants, enums, marshaled structs and COM
 * interface declarations that go with it. A caller fills a BrowseInfo, passes it by reference to
 * DsBrowseForContainerW, then reads back the int result and the updated fields. Most interfaces
 * are ComImport and IUnknown-based, so the native side binds each call by vtable slot in
 * declaration order, not by name. Derived interfaces such as IMenuHost and IExtendedResultView
 * redeclare their base methods first, which keeps their slots lined up. The class holds no state;
 * everything here is a constant, a type or an extern declaration.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace DirectoryBrowsing
{
    public static partial class ContainerBrowser
    {
        /// <summary>
        /// 64 * 1024 * 9 = 589824 = 0x90000, which sets bits 16 and 19.
        /// </summary>
        public const int ExpandAllFlag = 64 * 1024 * 9;
        /// <summary>
        /// 32 * 1024 * 64 = 2097152 = 0x200000, bit 21 only.
        /// </summary>
        public const int AllowCreateFlag = 32 * 1024 * 64;
        /// <summary>
        /// 32 * 1024 * 8 = 262144 = 0x40000, bit 18. None of these four constants shares a bit with
        /// another, so they can be OR-ed into one flags value without any bit colliding.
        /// </summary>
        public const int HideNonContainersFlag = 32 * 1024 * 8;
        public const int SingleSelectFlag = 1;
        /// <summary>
        /// DllImport keeps the native signature by default, so the int result comes back unchanged
        /// and is never turned into an exception. SetLastError is not set, so
        /// Marshal.GetLastWin32Error tells nothing about this call. BrowseInfo holds strings, so it
        /// is not blittable: the marshaler builds a native copy, passes its address and copies the
        /// fields back after the call returns.
        /// </summary>
        [DllImport("dsuiext.dll", CharSet = CharSet.Unicode)]
        public static extern int DsBrowseForContainerW(ref BrowseInfo p0);
        // Types
        public class ResultCodes
        {
            /// <summary>
            /// These are HRESULT-style codes. Zero and one are non-negative, so they count as
            /// success under the HRESULT sign rule, while the three negative values have the high
            /// bit set and count as failure.
            /// </summary>
            public const int Success = 0;
            public const int PartialSuccess = 1;
            /// <summary>
            /// As a 32-bit value, -2147467263 is 0x80004001; its negative sign is what marks it as
            /// a failure code.
            /// </summary>
            public const int NotImplemented = -2147467263;
            public const int InvalidArgument = -2147286928;
            public const int NotInitialized = -2147221404;
        }

        /// <summary>
        /// These are plain int constants and not an enum, so any int is accepted wherever they are
        /// used and the compiler cannot check the range.
        /// </summary>
        public class BrowseModes
        {
            public const int None = 0;
            public const int Single = 1;
            public const int Multiple = 2;
        }

        /// <summary>
        /// Open through Paste run from Base + 1 to Base + 9, so 32768 + 1 = 32769 for Open.
        /// </summary>
        public class CommandIds
        {
            public const int Nothing = 0;
            public const int Base = 32768;
            public const int Open = 32769;
            public const int Save = 32770;
            public const int Close = 32771;
            public const int Print = 32772;
            public const int Undo = 32773;
            public const int Redo = 32774;
            public const int Cut = 32775;
            public const int Copy = 32776;
            public const int Paste = 32777;
            /// <summary>
            /// Default repeats Base's value and CopyAlt repeats Copy's. A switch cannot use both
            /// names of such a pair as case labels, because C# rejects duplicate constant cases.
            /// </summary>
            public const int Default = 32768;
            public const int CopyAlt = 32776;
        }

        /// <summary>
        /// There is no StructLayout attribute, so the struct uses sequential layout. The two string
        /// fields marshal as pointers to Unicode strings, which makes the struct non-blittable;
        /// IBindingHost.SetInfo and GetInfo copy it across by reference.
        /// </summary>
        public struct ContainerFilter
        {
            public int Id;
            public int Order;
            public byte FirstKind;
            public byte SecondKind;
            [MarshalAs(UnmanagedType.LPWStr)] public string Title;
            [MarshalAs(UnmanagedType.LPWStr)] public string Caption;
            /// <summary>
            /// Both kind bytes default to 0x4. That is the numeric value of BrowseFlags.Third and
            /// of ContainerFlags.Hidden.
            /// </summary>
            public ContainerFilter(int id, int order, string title, string caption)
            {
                Id = id;
                Order = order;
                FirstKind = 0x4;
                SecondKind = 0x4;
                Title = title;
                Caption = caption;
                return;
            }

            /// <summary>
            /// The enum-to-byte casts are unchecked, so only the low 8 bits survive. All shown
            /// members of BrowseFlags (up to 128) and ContainerFlags (up to 0x20) fit, but an OR of
            /// values above 255 would be cut down silently.
            /// </summary>
            public ContainerFilter(int id, int order, ContainerBrowser.BrowseFlags firstKind, ContainerBrowser.ContainerFlags secondKind, string title, string caption)
            {
                Id = id;
                Order = order;
                FirstKind = (byte)firstKind;
                SecondKind = (byte)secondKind;
                Title = title;
                Caption = caption;
                return;
            }
        }

        /// <summary>
        /// This is a formatted class, not a struct. Data is laid out inline as exactly 16 bytes
        /// rather than as a pointer, so the native block is 4 + 16 = 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class ImageBuffer
        {
            public int Length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] Data;
        }

        /// <summary>
        /// COM interop does not carry base-interface slots into a derived ComImport interface. The
        /// two IWindowHelper methods are therefore declared again with new, ahead of this
        /// interface's own five methods, so each call hits the right vtable slot.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000117-0000-0000-C000-000000000046")]
        public interface IActiveObjectHost : ContainerBrowser.IWindowHelper
        {
            /// <summary>
            /// ComAliasName only records the native type name for tooling and has no effect on how
            /// the IntPtr is marshaled.
            /// </summary>
            new void GetWindow([Out, ComAliasName("test.wireHWND")] IntPtr phwnd);
            new void ContextSensitiveHelp([In] int p0);
            void RemoteTranslateAccelerator();
            void OnFrameWindowActivate([In] int p0);
            void OnDocWindowActivate([In] int p0);
            /// <summary>
            /// The rectangle and the Guid go by reference, and the IBorderHost argument goes as a
            /// native interface pointer.
            /// </summary>
            void RemoteResizeBorder([In] ref BorderRect p0, [In] ref Guid p1, [In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IBorderHost p2, [In] int p3);
            void EnableModeless([In] int p0);
        }

        /// <summary>
        /// With Pack = 4 the IntPtr is never padded to 8. On 64-bit the struct is 8 + 4 + 4 + 4 + 4
        /// + 8 = 32 bytes, and on 32-bit it is 28 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        [ComConversionLoss()]
        public struct MenuMessage
        {
            /// <summary>
            /// ComConversionLoss is informational metadata and does not change the layout or
            /// marshaling of this field.
            /// </summary>
            [ComAliasName("test.wireHWND"), ComConversionLoss()] public IntPtr WindowHandle;
            public uint Flags;
            [ComAliasName("test.UINT_PTR")] public uint WParam;
            [ComAliasName("test.LONG_PTR")] public int LParam;
            public uint Time;
            public PointLocation Position;
        }

        /// <summary>
        /// Four ints, 16 bytes, blittable. Every interface that takes one passes it by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct BorderRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// This interface has a single slot after IUnknown. The handler goes across as a native
        /// interface pointer to IContextMenuHost.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("3050F3F0-98B5-11CF-BB82-00AA00BDCE0B")]
        public interface IUiHandlerHost
        {
            void SetUIHandler([In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IContextMenuHost p0);
        }

        /// <summary>
        /// These values match BrowseResult numerically (Cancel = -1, then 1 and 2), so casting
        /// between the two enums keeps each meaning in the same position.
        /// </summary>
        public enum SetHandlerResult
        {
            Cancel = -1,
            Apply = 1,
            Reset = 2
        }

        /// <summary>
        /// With Pack = 4 the three uints take offsets 0 to 11 and ModuleHandle lands at 12 even on
        /// 64-bit, where default packing would move it to 16. The 64-bit size is therefore 12 + 8 +
        /// 8 = 28 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        [ComConversionLoss()]
        public struct HostInfo
        {
            public uint Flags;
            public uint Mode;
            public uint Reserved;
            [ComConversionLoss()] public IntPtr ModuleHandle;
            [ComConversionLoss()] public IntPtr Accelerator;
        }

        /// <summary>
        /// Two ints, 8 bytes. IContextMenuHost.ShowContextMenu receives it by reference and
        /// MenuMessage embeds it by value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct PointLocation
        {
            public int X2;
            public int Y2;
        }

        /// <summary>
        /// None of these fifteen methods is PreserveSig, so a failing HRESULT from the native side
        /// surfaces as a COMException and a void return means success. Slot order follows the
        /// declaration order.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("BD3F23C0-D43E-11CF-893B-00AA00BDCE1A"), ComConversionLoss()]
        public interface IContextMenuHost
        {
            void ShowContextMenu([In] uint p0, [In] ref PointLocation p1, [In, MarshalAs(UnmanagedType.IUnknown)] Object p2, [In, MarshalAs(UnmanagedType.IDispatch)] Object p3);
            /// <summary>
            /// The struct is passed in and out: the caller's values go across, and whatever the
            /// callee writes is copied back into the caller's variable.
            /// </summary>
            void GetHostInfo([In, Out] ref HostInfo p0);
            void ShowUI([In] uint p0, [In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IActiveObjectHost p1, [In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.ICommandTarget p2, [In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IMenuHost p3, [In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IBorderHost p4);
            void HideUI();
            void UpdateUI();
            void EnableModeless([In] int p0);
            void OnDocWindowActivate([In] int p0);
            void OnFrameWindowActivate([In] int p0);
            void ResizeBorder([In] ref BorderRect p0, [In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IBorderHost p1, [In] int p2);
            void TranslateAccelerator([In] ref MenuMessage p0, [In] ref Guid p1, [In] uint p2);
            /// <summary>
            /// For an out string marshaled as LPWStr, the interop layer builds the managed string
            /// from the returned pointer and then frees the native buffer with CoTaskMemFree, so
            /// the callee has to allocate it with the COM task allocator.
            /// </summary>
            void GetOptionKeyPath([MarshalAs(UnmanagedType.LPWStr)] out string p0, [In] uint p1);
            /// <summary>
            /// The first target goes in, and a target comes back through the out parameter as a new
            /// runtime-callable wrapper, or null if the callee returns a null pointer.
            /// </summary>
            void GetDropTarget([In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IDropTargetHost p0, [MarshalAs(UnmanagedType.Interface)] out ContainerBrowser.IDropTargetHost p1);
            void GetExternal([MarshalAs(UnmanagedType.IDispatch)] out Object p0);
            void TranslateUrl([In] uint p0, [In] ref ushort p1, [Out] IntPtr p2);
            void FilterDataObject([In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IVariantStore p0, [MarshalAs(UnmanagedType.Interface)] out ContainerBrowser.IVariantStore p1);
        }

        /// <summary>
        /// CharSet.Unicode makes every string field marshal as a pointer to a UTF-16 string. The
        /// field order is the native layout, so inserting or reordering fields would shift every
        /// offset the native side reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct BrowseInfo
        {
            /// <summary>
            /// A const is not an instance field, so MaxPath adds nothing to the marshaled layout.
            /// </summary>
            public const int MaxPath = 256;
            /// <summary>
            /// Nothing here fills in Size; any value the native side relies on has to be set by the
            /// caller before the call.
            /// </summary>
            public int Size;
            public IntPtr Owner;
            public string Caption;
            public string Prompt;
            public string StartPath;
            public string RootPath;
            public int Flags;
            public int Options;
            /// <summary>
            /// The raw function pointer passes through untouched. IntPtr.Zero sends a null pointer.
            /// </summary>
            public IntPtr Callback;
            public int Reserved;
            public int ResultCode;
            /// <summary>
            /// After the call, any string the native side leaves in this field comes back through
            /// the copy-out described for DsBrowseForContainerW.
            /// </summary>
            public string Selected;
            public string ObjectClass;
            public string ObjectAttributes;
            public int ObjectCount;
        }

        /// <summary>
        /// Every field is an integer or IntPtr, so the struct is blittable. When IStreamHost.Locate
        /// takes it by reference it is pinned and passed directly, not copied.
        /// </summary>
        public struct ShellItemInfo
        {
            public uint Tag;
            public uint Mask;
            public int Index;
            public IntPtr Handle;
            public IntPtr Pointer;
            public IntPtr Cookie;
        }

        /// <summary>
        /// A single slot after IUnknown: the struct goes in and out by reference, and the int comes
        /// back through an out parameter.
        /// </summary>
        [System.Runtime.InteropServices.ComImport(), System.Runtime.InteropServices.Guid("96933476-0251-11d3-AEB0-00C04F8ECD78"), System.Runtime.InteropServices.InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IStreamHost
        {
            void Locate(ref ContainerBrowser.ShellItemInfo p0, out int p1);
        }

        /// <summary>
        /// Redeclares IClassIdProvider.GetClassId first so the base slot stays in place, then adds
        /// four slots of its own.
        /// </summary>
        [ComImport, Guid("00000109-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IPersistentStreamHost : ContainerBrowser.IClassIdProvider
        {
            new void GetClassId(out Guid p0);
            /// <summary>
            /// PreserveSig hands back the native HRESULT as this int instead of throwing, so the
            /// caller has to test it.
            /// </summary>
            [PreserveSig()]
            int GetSize();
            void Load([In] IStream p0);
            /// <summary>
            /// MarshalAs Bool sends the flag as a 4-byte BOOL, zero for false and non-zero for
            /// true, rather than as a 1-byte value.
            /// </summary>
            void Save([In] IStream p0, [In, MarshalAs(UnmanagedType.Bool)] bool p1);
            void GetSizeMax(out long p0);
        }

        /// <summary>
        /// Four of its seven methods are PreserveSig and return raw HRESULT ints; the void ones
        /// throw COMException on failure.
        /// </summary>
        [ComImport(), Guid("43136EB2-D36C-11CF-ADBC-00AA00A80033"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IResultViewProvider
        {
            void Initialize([MarshalAs(UnmanagedType.Interface)] object p0);
            /// <summary>
            /// The IntPtr arguments pass through as raw pointer-sized values; the marshaler gives
            /// them no meaning.
            /// </summary>
            [PreserveSig()]
            int Notify(IntPtr p0, uint p1, [In] IntPtr p2, [In] IntPtr p3);
            void Destroy(int p0);
            void QueryDataObject(int p0, uint p1, out ContainerBrowser.IDataTransfer p2);
            [PreserveSig()]
            int GetResultViewType(int p0, out IntPtr p1, out int p2);
            void GetDisplayInfo(ref ContainerBrowser.DisplayInfoData p0);
            [PreserveSig()]
            int CompareObjects(ContainerBrowser.IDataTransfer p0, ContainerBrowser.IDataTransfer p1);
        }

        /// <summary>
        /// The two flag fields share the nested ViewFlags type, and Kind is an int-sized ViewKind,
        /// so the struct holds only pointer-sized and 4-byte fields.
        /// </summary>
        public struct ResultViewInfo
        {
            public IntPtr Pointer;
            public ContainerBrowser.ViewKind Kind;
            public ContainerBrowser.ResultViewInfo.ViewFlags FirstFlags;
            public ContainerBrowser.ResultViewInfo.ViewFlags SecondFlags;
            public IntPtr Cookie;
            /// <summary>
            /// Several names share one value: None, NoneAlt and Empty are 0; Icon, Standard and
            /// Default are 1; Small and Custom are 2. Enum.ToString does not say which name it
            /// returns for a shared value, so code should compare values, never names.
            /// </summary>
            public enum ViewFlags
            {
                Icon = 1,
                None = 0,
                Small = 2,
                List = 4,
                Detail = 8,
                Tile = 32,
                Thumbnail = 64,
                Filmstrip = 128,
                Gallery = 256,
                NoneAlt = 0,
                Standard = 1,
                Empty = 0,
                Default = 1,
                Custom = 2
            }
        }

        /// <summary>
        /// Consecutive values from 0, not powers of two, so they are meant to be chosen one at a
        /// time.
        /// </summary>
        public enum ViewKind
        {
            Normal = 0,
            Inverted = 1,
            Extended = 2
        }

        /// <summary>
        /// The CoClass attribute lets C# write new IBrowseResult(), which creates the named class
        /// and returns it cast to this interface.
        /// </summary>
        [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("A8D2C5FE-CDCB-4b9d-BDE5-A27343FF54BC"), CoClass(typeof(ContainerBrowser.ContainerBrowserClass))]
        public interface IBrowseResult
        {
            [PreserveSig()]
            int Query(out int p0, out int p1);
        }

        /// <summary>
        /// Every method is PreserveSig, so no call on this interface throws for a failing HRESULT;
        /// each result is returned as the int and must be checked.
        /// </summary>
        [ComImport(), Guid("0000010e-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDataTransfer
        {
            [PreserveSig()]
            int GetData(ref ContainerBrowser.DataDescriptor p0, ref ContainerBrowser.FormatDescriptor p1);
            [PreserveSig()]
            int GetDataHere(ref ContainerBrowser.DataDescriptor p0, ref ContainerBrowser.FormatDescriptor p1);
            [PreserveSig()]
            int QueryGetData(IntPtr p0);
            [PreserveSig()]
            int GetCanonicalFormatEtc(IntPtr p0, IntPtr p1);
            [PreserveSig()]
            int SetData(IntPtr p0, IntPtr p1, int p2);
            [PreserveSig()]
            int EnumFormatEtc(uint p0, out ContainerBrowser.IDispatchHost p1);
            [PreserveSig()]
            int DAdvise(IntPtr p0, uint p1, IntPtr p2, ref uint p3);
            [PreserveSig()]
            int DUnadvise(uint p0);
            [PreserveSig()]
            int EnumDAdvise(IntPtr p0);
        }

        /// <summary>
        /// Both methods are PreserveSig and hand a raw IntPtr back through the out parameter; the
        /// marshaler does not wrap or release what it points to.
        /// </summary>
        [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4861A010-20F9-11d2-A510-00C04FB6DD2C")]
        public interface IHandleProvider
        {
            [PreserveSig()]
            int GetHandle(out IntPtr p0);
            [PreserveSig()]
            int GetHandleRaw(out IntPtr p0);
        }

        /// <summary>
        /// The int is passed by reference, so the callee can read the caller's value and write a
        /// new one back.
        /// </summary>
        [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4F3B7A4F-CFAC-11CF-B8E3-00C04FD8D5B0")]
        public interface IMenuExtension
        {
            void AddMenuItems(IntPtr p0, ContainerBrowser.IStatusBarHost p1, ref int p2);
            void Command(int p0, IntPtr p1);
        }

        /// <summary>
        /// The two Advise overloads take two separate vtable slots in declaration order; sharing a
        /// name does not merge them.
        /// </summary>
        [ComImport, Guid("85DE64DC-EF21-11cf-A285-00C04FD8DBE6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDataAdviser
        {
            [PreserveSig()]
            int Advise(ContainerBrowser.IConnectionHandle p0, IntPtr p1, ContainerBrowser.IDataTransfer p2);
            [PreserveSig()]
            int Advise(ContainerBrowser.IDataTransfer p0);
        }

        /// <summary>
        /// Two slots, each taking a raw pointer. Failures throw because neither method is
        /// PreserveSig.
        /// </summary>
        [ComImport(), Guid("85DE64DD-EF21-11cf-A285-00C04FD8DBE6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IConnectionHandle
        {
            void Register(IntPtr p0);
            void Revoke(IntPtr p0);
        }

        /// <summary>
        /// Each Configure overload is its own slot, nine in all, numbered by position. Reordering,
        /// adding or removing one shifts every later slot.
        /// </summary>
        [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("9757abb8-1b32-11d1-a7ce-00c04fd8d565")]
        public interface IColumnHost
        {
            void Configure(int p0, [MarshalAs(UnmanagedType.LPWStr)] string p1, int p2, int p3);
            [PreserveSig()]
            int Configure(int p0);
            void Configure(int p0, [MarshalAs(UnmanagedType.LPWStr)] string p1);
            void Configure(int p0, out IntPtr p1);
            void Configure(int p0, int p1);
            [PreserveSig()]
            int Configure(int p0, out int p1);
            void Configure(uint p0);
            [PreserveSig()]
            int Configure(uint p0, uint p1, ref ContainerBrowser.ImageListEntry p2);
            [PreserveSig()]
            int Configure(uint p0, ref uint p1, ref ContainerBrowser.ImageListEntry p2);
        }

        /// <summary>
        /// Pointer-sized Handle, then two 4-byte fields. ISortableList.FindItem receives it by
        /// reference and writes its int answer into a separate out parameter.
        /// </summary>
        public struct FindItemKey
        {
            public IntPtr Handle;
            public int Index;
            public uint Flags;
        }

        /// <summary>
        /// PreserveSig on a void method means the slot's return value is not handed to the caller
        /// and no exception is raised from it. The second overload, without PreserveSig, throws on
        /// failure.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("43136EB8-D36C-11CF-ADBC-00AA00A80033")]
        public interface IItemStateHost
        {
            [PreserveSig()]
            void SetState(IntPtr p0, int p1);
            void SetState(int p0, int p1, int p2, int p3);
        }

        /// <summary>
        /// A single slot taking a uint; a failing HRESULT becomes a COMException.
        /// </summary>
        [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4F85EFDB-D0E1-498c-8D4A-D010DFDD404F")]
        public interface IStatusSink
        {
            void SetStatus(uint p0);
        }

        /// <summary>
        /// Every Open overload returns its HRESULT as an int, one of the ResultCodes values.
        /// </summary>
        [ComImport(), Guid("43136EB6-D36C-11CF-ADBC-00AA00A80033"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IPrivateBrowser : ContainerBrowser.IStatusBarHost
        {
            /// <summary>
            /// Redeclares the IStatusBarHost method first so the four Open overloads that follow
            /// keep their slot positions.
            /// </summary>
            new void SetStatusInfo(ref ContainerBrowser.MenuItemInfo p0);
            [PreserveSig()]
            int Open();
            [PreserveSig()]
            int Open([MarshalAs(UnmanagedType.Interface)] object p0, ContainerBrowser.IDataTransfer p1);
            [PreserveSig()]
            int Open(ContainerBrowser.IDataTransfer p0);
            /// <summary>
            /// The Int64 goes by reference, so the callee works on the caller's 8-byte value and
            /// any change is visible after the call.
            /// </summary>
            [PreserveSig()]
            int Open(IntPtr p0, int p1, int p2, ref Int64 p3);
        }

        /// <summary>
        /// The ContainerFilter methods share the struct with the two constructors above.
        /// MessageFlags passes as its int value.
        /// </summary>
        [ComImport(), Guid("43136EB9-D36C-11CF-ADBC-00AA00A80033"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IBindingHost
        {
            void Create(int p0, IntPtr p1, int p2, int p3, int p4);
            /// <summary>
            /// ContainerFilter holds strings, so it goes across as a marshaled copy, and changes
            /// are copied back after the call.
            /// </summary>
            void SetInfo(int p0, ref ContainerBrowser.ContainerFilter p1);
            void GetInfo(int p0, ref ContainerBrowser.ContainerFilter p1);
            void Remove(int p0);
            void Lookup(int p0, ContainerBrowser.MessageFlags p1, out int p2);
            void Store(int p0, ContainerBrowser.MessageFlags p1, int p2);
        }

        /// <summary>
        /// Four slots in declaration order. SetCursor passes the CursorKind enum as its int value.
        /// </summary>
        [ComImport(), Guid("80F94174-FCCC-11d2-B991-00C04F8ECD78"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface INameHost
        {
            void SetName([MarshalAs(UnmanagedType.LPWStr)] string p0);
            /// <summary>
            /// The name the callee writes comes back through the out parameter.
            /// </summary>
            void GetName([MarshalAs(UnmanagedType.LPWStr)] out string p0);
            void SetCursor(ContainerBrowser.CursorKind p0);
            void Reset();
        }

        /// <summary>
        /// ArrowAlt equals Arrow and HelpAlt equals Help, so ToString on those values may print
        /// either name.
        /// </summary>
        public enum CursorKind
        {
            None = 0,
            Arrow = 32513,
            Cross = 32514,
            Hand = 32515,
            Help = 32516,
            ArrowAlt = 32513,
            HelpAlt = 32516
        }

        /// <summary>
        /// Extended is 32768, bit 15 alone, far above Single.
        /// </summary>
        public enum SelectionMode
        {
            Normal = 0,
            Single = 1,
            Extended = 32768
        }

        /// <summary>
        /// Pointer-sized Handle, then two ints; IColumnHost passes it by reference in its last two
        /// overloads.
        /// </summary>
        public struct ImageListEntry
        {
            public IntPtr Handle;
            public int Index;
            public int Count;
        }

        public enum LayoutMode
        {
            Horizontal = 1,
            Vertical = 2
        }

        /// <summary>
        /// Both members are negative, so a non-negative result never matches either.
        /// </summary>
        public enum ModalResult
        {
            Invalid = -1,
            Failed = -4
        }

        /// <summary>
        /// Without the Flags attribute, ToString on a combination with no named value prints just
        /// the number.
        /// </summary>
        public enum ContainerFlags
        {
            None = 0,
            Single = 1,
            Multi = 2,
            Hidden = 4,
            /// <summary>
            /// HiddenMulti = Multi | Hidden = 2 | 4 = 6, so it reads as the combined value.
            /// </summary>
            HiddenMulti = 6,
            Disabled = 8,
            Locked = 0x10,
            Readonly = 0x20
        }

        /// <summary>
        /// Powers of two from 1 to 0x10, so they OR together cleanly. Lacking the Flags attribute,
        /// Primary | Secondary = 3 prints as "3".
        /// </summary>
        public enum MessageFlags
        {
            Primary = 1,
            Secondary = 2,
            Tertiary = 4,
            Quaternary = 8,
            Quinary = 0x10
        }

        /// <summary>
        /// These numbers match the CommandIds constants of the same names, from Nothing = 0 up to
        /// Copy = 32776. Paste, Default and CopyAlt have no enum member.
        /// </summary>
        public enum CommandCodes
        {
            Nothing = 0,
            Base = 32768,
            Open = 32769,
            Save = 32770,
            Close = 32771,
            Print = 32772,
            Undo = 32773,
            Redo = 32774,
            Cut = 32775,
            Copy = 32776
        }

        /// <summary>
        /// Consecutive values 0 to 4, not bit flags.
        /// </summary>
        public enum NotifyKind
        {
            Zero = 0,
            One = 1,
            Two = 2,
            Three = 3,
            Four = 4
        }

        /// <summary>
        /// NoneAlt and None are both 0. Extended is 2048, bit 11, apart from the low bits 1, 2, 8
        /// and 16.
        /// </summary>
        public enum ChangeFlags
        {
            Extended = 2048,
            Eight = 8,
            Two = 2,
            None = 0,
            One = 1,
            NoneAlt = 0,
            Sixteen = 16
        }

        public enum HitFlags
        {
            First = 1,
            Second = 2,
            Third = 4,
            Fourth = 8,
            Fifth = 0x10
        }

        /// <summary>
        /// One bit per member, so any mix of the four can be OR-ed without overlap.
        /// </summary>
        public enum SourceFlags
        {
            Left = 1,
            Right = 2,
            Top = 4,
            Bottom = 8
        }

        /// <summary>
        /// HighC = 0x08000000, HighA = 0x10000000 and HighB = 0x20000000 are three adjacent high
        /// bits, well clear of the low bits 2 through 64.
        /// </summary>
        public enum TrackFlags
        {
            Two = 2,
            Four = 4,
            Eight = 8,
            Sixteen = 16,
            ThirtyTwo = 32,
            SixtyFour = 64,
            None = 0,
            HighA = 268435456,
            HighB = 536870912,
            HighC = 134217728
        }

        /// <summary>
        /// Three ints, 12 bytes, blittable.
        /// </summary>
        public struct SizeInfo
        {
            public int Width;
            public int Height;
            public int Depth;
        }

        /// <summary>
        /// The two strings marshal as LPWStr pointers, so the struct is copied, not pinned, when
        /// IStatusBarHost.SetStatusInfo takes it by reference.
        /// </summary>
        public struct MenuItemInfo
        {
            [MarshalAs(UnmanagedType.LPWStr)] public string Name;
            [MarshalAs(UnmanagedType.LPWStr)] public string Text;
            public int Id;
            public uint Type;
            public int State;
            public int Flags;
        }

        /// <summary>
        /// The four ints after Mask come straight after it. Handle is pointer-sized, so on 64-bit
        /// default packing adds 4 bytes of padding before it.
        /// </summary>
        public struct DisplayInfoData
        {
            public uint Mask;
            public int Column;
            public int Row;
            public int Width;
            public int Height;
            public IntPtr Handle;
            public int Index;
            public uint Flags;
            /// <summary>
            /// The item's parameter (lParam) is a pointer-sized value.
            /// </summary>
            public IntPtr Image;
            /// <summary>
            /// Level follows the pointer-sized Image field as a plain int.
            /// </summary>
            public int Level;
        }

        /// <summary>
        /// Format is a 2-byte ushort, so default sequential layout pads it up to Medium's
        /// alignment: Medium sits at offset 4 on 32-bit and at offset 8 on 64-bit.
        /// </summary>
        public struct DataDescriptor
        {
            public ushort Format;
            public IntPtr Medium;
            public uint Aspect;
            public int Index;
            public uint Tymed;
        }

        public struct HandleRecord
        {
            public int Kind;
            public int Count;
            public IntPtr Pointer;
        }

        public struct HandleEntry
        {
            public int Key;
            public int Slot;
            public IntPtr Pointer;
        }

        /// <summary>
        /// This is not ComImport. It is a managed interface made visible to COM, so a managed
        /// object that implements it reaches native code through a COM-callable wrapper. No Guid
        /// attribute is given, so the runtime generates one.
        /// </summary>
        [ComVisible(true)]
        public interface IVariantStore
        {
            Object GetValue(string p0);
            Object GetValue(Type p0);
            Object GetValue(string p0, bool p1);
            bool HasValue(string p0);
            bool HasValue(Type p0);
            bool HasValue(string p0, bool p1);
            string[] GetNames();
            string[] GetNames(bool p0);
            void SetValue(Object p0);
            void SetValue(string p0, Object p1);
            void SetValue(Type p0, Object p1);
            void SetValue(string p0, bool p1, Object p2);
        }

        /// <summary>
        /// Two uints, 8 bytes, passed in and out by reference in ICommandTarget.QueryStatus.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ProgressState
        {
            public uint Completed;
            public uint Total;
        }

        /// <summary>
        /// Word and Value both sit at offset 0 and are both ints, so writing one is the same as
        /// writing the other; the whole struct is 4 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 4)]
        public struct UnionValue
        {
            [FieldOffset(0)]
            public int Word;
            [FieldOffset(0)]
            public int Value;
        }

        /// <summary>
        /// Six ints stored inline, 24 bytes. The array must hold the six elements the constant
        /// declares.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct IntArrayHolder
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public int[] Items;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct SizeValue
        {
            public int Horizontal;
            public int Vertical;
        }

        /// <summary>
        /// Base of the window-related interfaces. Its two slots come right after IUnknown, and
        /// every derived interface here repeats them first.
        /// </summary>
        [ComImport(), Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComConversionLoss()]
        public interface IWindowHelper
        {
            void GetWindow([Out, ComAliasName("test.wireHWND")] IntPtr phwnd);
            void ContextSensitiveHelp([In] int p0);
        }

        /// <summary>
        /// Slot order is the IWindowHelper pair, then the four IBorderHost methods, then this
        /// interface's own six. Inheriting in C# does not supply those base slots, which is why
        /// each one is declared again with new.
        /// </summary>
        [ComImport(), Guid("00000116-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IMenuHost : ContainerBrowser.IBorderHost, ContainerBrowser.IWindowHelper
        {
            new void GetWindow([Out, ComAliasName("test.wireHWND")] IntPtr phwnd);
            new void ContextSensitiveHelp([In] int p0);
            new void GetBorder(out BorderRect p0);
            new void RequestBorderSpace([In] ref BorderRect p0);
            new void SetBorderSpace([In] ref BorderRect p0);
            new void SetActiveObject([In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IActiveObjectHost p0, [In, MarshalAs(UnmanagedType.LPWStr)] string p1);
            /// <summary>
            /// AdvisePacket goes in by reference, and the IntArrayHolder is both read and written,
            /// so the six ints come back changed.
            /// </summary>
            void InsertMenus([In, ComAliasName("test.wireHMENU")] ref ContainerBrowser.AdvisePacket hmenuShared, [In, Out] ref ContainerBrowser.IntArrayHolder p1);
            void SetMenu([In, ComAliasName("test.wireHMENU")] ref ContainerBrowser.AdvisePacket hmenuShared, [In, ComAliasName("test.wireHGLOBAL")] ref ContainerBrowser.PackedHandle holemenu, [In, ComAliasName("test.wireHWND")] ref ContainerBrowser.AdvisePacket hwndActiveObject);
            void RemoveMenus([In, ComAliasName("test.wireHMENU")] ref ContainerBrowser.AdvisePacket hmenuShared);
            void SetStatusText([In, MarshalAs(UnmanagedType.LPWStr)] string p0);
            void EnableModeless([In] int p0);
            void TranslateAccelerator([In] ref MenuMessage p0, [In] ushort p1);
        }

        /// <summary>
        /// Cancel is the only negative member. Accept and Retry are 1 and 2.
        /// </summary>
        public enum BrowseResult
        {
            Cancel = -1,
            Accept = 1,
            Retry = 2
        }

        /// <summary>
        /// Hide equals Browse | Edit numerically, so a value of 3 cannot be told apart from the
        /// other two combined. Extended = 0x800, ExtendedAlt = 0x1000 and Wide = 0x8000 are single
        /// high bits.
        /// </summary>
        public enum BrowseOptions
        {
            None = 0,
            Browse = 1,
            Edit = 2,
            Hide = 3,
            Extended = 2048,
            ExtendedAlt = 4096,
            Wide = 32768
        }

        /// <summary>
        /// One bit per member from 1 to 128, so any OR of them fits in a byte, as the
        /// ContainerFilter constructor needs.
        /// </summary>
        public enum BrowseFlags
        {
            First = 1,
            Second = 2,
            Third = 4,
            Fourth = 8,
            Fifth = 0x10,
            Sixth = 0x20,
            Seventh = 0x40,
            Eighth = 128
        }

        /// <summary>
        /// Base = 0x8000 and Max = 0xFFFF, so Next and Prev are Base + 1 and Base + 2.
        /// </summary>
        public enum ErrorCodes
        {
            Base = 32768,
            Next = 32769,
            Prev = 32770,
            Max = 65535
        }

        /// <summary>
        /// Read = 0x40000000 and Write = 0x20000000, the same numbers as
        /// PermissionFlags.GenericRead and GenericWrite but held in a signed int.
        /// </summary>
        public enum SecurityFlags
        {
            Read = 0x40000000,
            Write = 536870912
        }

        public enum ObjectKind
        {
            Unknown = 0,
            File = 1,
            Folder = 2
        }

        /// <summary>
        /// The underlying type is uint because several members exceed int.MaxValue; HighMask, for
        /// example, is 0xFFFF0000. StandardMask = 0x0FFF0000.
        /// </summary>
        public enum PermissionFlags : uint
        {
            HighMask = 4294901760u,
            Sign = 2147483648u,
            GenericRead = 0x40000000,
            GenericWrite = 536870912u,
            GenericExecute = 268435456u,
            StandardMask = 268369920u,
            /// <summary>
            /// 0x1F = One | Two | Four | Eight | 0x10, and 0x10 has no member of its own.
            /// </summary>
            All = 0x1F,
            /// <summary>
            /// 2684354560 = 0xA0000000 = Sign | GenericWrite. The three members that follow add 1,
            /// 2 and 3 in the low bits.
            /// </summary>
            Composite = 2684354560u,
            CompositeOne = 2684354561u,
            CompositeTwo = 2684354562u,
            CompositeThree = 2684354563u,
            /// <summary>
            /// 2415919105 = 0x90000001 = Sign | GenericExecute | One, and AlternateTwo swaps One
            /// for Two. SignAlt repeats Sign.
            /// </summary>
            Alternate = 2415919105u,
            AlternateTwo = 2415919106u,
            SignAlt = 2147483648u,
            One = 1u,
            Two = 2u,
            Four = 4u,
            Eight = 8u
        }

        /// <summary>
        /// Six = Two | Four = 6. Every other non-zero member is a single bit up to 256.
        /// </summary>
        public enum ToolbarFlags
        {
            None = 0,
            Sixteen = 0x10,
            SixtyFour = 0x40,
            Eight = 8,
            OneTwentyEight = 128,
            One = 1,
            Two = 2,
            Four = 4,
            ThirtyTwo = 0x20,
            Six = 6,
            TwoFiftySix = 256
        }

        /// <summary>
        /// Values climb by one from 32769, the same as CommandIds.Open, though a few names break
        /// that pattern.
        /// </summary>
        public enum ControlCommands
        {
            Item1 = 32769,
            Item2 = 32770,
            Item3 = 32771,
            Item4 = 32772,
            Item5 = 32773,
            Item6 = 32774,
            Item7 = 32775,
            /// <summary>
            /// Item7Alt is 32802, which no other member uses and which lies outside the 32769 to
            /// 32798 run.
            /// </summary>
            Item7Alt = 32802,
            Item8 = 32776,
            Item9 = 32777,
            Item10 = 32778,
            Item11 = 32779,
            Item12 = 32780,
            Item13 = 32781,
            Item14 = 32782,
            Item15 = 32783,
            Item16 = 32784,
            Item17 = 32785,
            Item18 = 32786,
            Item19 = 32787,
            Item20 = 32788,
            Item21 = 32789,
            Item22 = 32790,
            Item23 = 32791,
            Item24 = 32792,
            Item25 = 32793,
            Item26 = 32794,
            Item27 = 32795,
            Item28 = 32796,
            /// <summary>
            /// Item28Alt repeats Item28 (32796), and Item29Alt further down repeats Item29 (32797).
            /// </summary>
            Item28Alt = 32796,
            Item29 = 32797,
            Item30 = 32798,
            Item29Alt = 32797
        }

        public enum PaneFlags
        {
            Two = 2,
            Four = 4,
            Eight = 8,
            Sixteen = 0x10,
            ThirtyTwo = 0x20,
            SixtyFour = 0x40
        }

        /// <summary>
        /// Mixes uints, ints and two pointer-sized fields, so its size and offsets differ between
        /// 32-bit and 64-bit processes. It is passed by reference throughout.
        /// </summary>
        public struct ColumnInfo
        {
            public uint Flags;
            public IntPtr Handle;
            public int Width;
            public int Height;
            public uint Style;
            public int Order;
            public IntPtr Cookie;
            public uint Format;
            public uint Reserved;
        }

        public struct DataBlob
        {
            public uint Length;
            public ushort Kind;
            public ushort Version;
            public byte[] Bytes;
        }

        public struct FormatDescriptor
        {
            public uint Tag;
            public IntPtr Size;
            public Object Value;
        }

        public struct ViewRecord
        {
            public int Index;
            public uint Flags;
            public IntPtr Handle;
        }

        public struct HandleDescriptor
        {
            public int Order;
            public uint Flags;
            public int Count;
            public IntPtr Handle;
        }

        /// <summary>
        /// Two ints then 16 inline bytes, 24 bytes in all, with the same 16-byte rule as
        /// ImageBuffer.
        /// </summary>
        public struct ImageEntry
        {
            public int Width;
            public int Height;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] Data;
        }

        /// <summary>
        /// Same first three uints as HostInfo. Pack = 4 puts Help at offset 12 on 64-bit too.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        [ComConversionLoss()]
        public struct HelpInfo
        {
            public uint Flags;
            public uint Mode;
            public uint Reserved;
            [ComConversionLoss()] public IntPtr Help;
        }

        /// <summary>
        /// Pack = 8 lets Payload align up to 8 bytes, so padding may follow the 4-byte Tag.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct PackedHandle
        {
            public int Tag;
            public ContainerBrowser.PackedPayload Payload;
        }

        /// <summary>
        /// Pack = 4 with an int and a 4-byte UnionValue gives 8 bytes and no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct AdvisePacket
        {
            public int Id;
            public ContainerBrowser.UnionValue Handle;
        }

        /// <summary>
        /// Four slots, all throwing on failure. SizeValue passes by value, and the uint in/out
        /// parameters come back holding the callee's value.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000122-0000-0000-C000-000000000046")]
        public interface IDropTargetHost
        {
            void DragEnter([In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IVariantStore p0, [In] uint p1, [In] ContainerBrowser.SizeValue p2, [In, Out] ref uint p3);
            void DragOver([In] uint p0, [In] ContainerBrowser.SizeValue p1, [In, Out] ref uint p2);
            void DragLeave();
            void Drop([In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IVariantStore p0, [In] uint p1, [In] ContainerBrowser.SizeValue p2, [In, Out] ref uint p3);
        }

        /// <summary>
        /// Redeclares the two IWindowHelper slots, then adds four border methods; IMenuHost repeats
        /// all six.
        /// </summary>
        [ComImport, Guid("00000115-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IBorderHost : ContainerBrowser.IWindowHelper
        {
            new void GetWindow([Out, ComAliasName("test.wireHWND")] IntPtr phwnd);
            new void ContextSensitiveHelp([In] int p0);
            void GetBorder(out BorderRect p0);
            void RequestBorderSpace([In] ref BorderRect p0);
            void SetBorderSpace([In] ref BorderRect p0);
            void SetActiveObject([In, MarshalAs(UnmanagedType.Interface)] ContainerBrowser.IActiveObjectHost p0, [In, MarshalAs(UnmanagedType.LPWStr)] string p1);
        }

        /// <summary>
        /// Two slots after IUnknown; both throw COMException on a failing HRESULT.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("B722BCCB-4E68-101B-A2BC-00AA00404770")]
        public interface ICommandTarget
        {
            void QueryStatus([In] ref Guid p0, [In] uint p1, [In, Out] ref ContainerBrowser.ProgressState p2, [In, Out] ref HelpInfo p3);
            /// <summary>
            /// MarshalAs Struct on object marshals each argument as a VARIANT. The first is sent
            /// and the second is sent and copied back.
            /// </summary>
            void Exec([In] ref Guid p0, [In] uint p1, [In] uint p2, [In, MarshalAs(UnmanagedType.Struct)] ref Object p3, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object p4);
        }

        public struct ViewHandle
        {
            public uint Flags;
            public IntPtr Handle;
            public IntPtr Cookie;
        }

        /// <summary>
        /// One slot after IUnknown; IPersistentStreamHost redeclares it as its first method.
        /// </summary>
        [ComImport(), Guid("0000010c-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IClassIdProvider
        {
            void GetClassId(out Guid p0);
        }

        /// <summary>
        /// CreateComponent hands back a new runtime-callable wrapper for IResultViewProvider.
        /// Notify and CompareObjects are PreserveSig and return raw HRESULT ints.
        /// </summary>
        [ComImport(), Guid("955AB28A-5218-11D0-A985-00C04FD8D565"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface ISnapinHost
        {
            void Initialize([MarshalAs(UnmanagedType.Interface)] object p0);
            void CreateComponent(out ContainerBrowser.IResultViewProvider p0);
            [PreserveSig()]
            int Notify(IntPtr p0, uint p1, [In] IntPtr p2, [In] IntPtr p3);
            void Destroy();
            void QueryDataObject(int p0, uint p1, out ContainerBrowser.IDataTransfer p2);
            void GetDisplayInfo(ref ContainerBrowser.ColumnInfo p0);
            [PreserveSig()]
            int CompareObjects(ContainerBrowser.IDataTransfer p0, ContainerBrowser.IDataTransfer p1);
        }

        /// <summary>
        /// All seven IResultViewProvider methods are redeclared in their base order, followed by
        /// three new PreserveSig slots.
        /// </summary>
        [ComImport(), Guid("79A2D615-4A10-4ED4-8C65-8633F9335095"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IExtendedResultView : ContainerBrowser.IResultViewProvider
        {
            new void Initialize([MarshalAs(UnmanagedType.Interface)] object p0);
            [PreserveSig()]
            new int Notify(IntPtr p0, uint p1, [In] IntPtr p2, [In] IntPtr p3);
            new void Destroy(int p0);
            new void QueryDataObject(int p0, uint p1, out ContainerBrowser.IDataTransfer p2);
            [PreserveSig()]
            new int GetResultViewType(int p0, out IntPtr p1, out int p2);
            new void GetDisplayInfo(ref ContainerBrowser.DisplayInfoData p0);
            [PreserveSig()]
            new int CompareObjects(ContainerBrowser.IDataTransfer p0, ContainerBrowser.IDataTransfer p1);
            [PreserveSig()]
            int QueryDispatch(IntPtr p0, uint p1, out IntPtr p2);
            [PreserveSig()]
            int GetResultViewType2(IntPtr p0, ref ContainerBrowser.ResultViewInfo p1);
            [PreserveSig()]
            int RestoreResultView(IntPtr p0, ref ContainerBrowser.ResultViewInfo p1);
        }

        /// <summary>
        /// Each method hands back raw IntPtr values that the marshaler neither wraps nor frees.
        /// </summary>
        [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("1245208C-A151-11D0-A7D7-00C04FD909DD")]
        public interface ISnapinDescriptor
        {
            void GetSnapinDescription(out IntPtr p0);
            void GetProvider(out IntPtr p0);
            void GetSnapinVersion(out IntPtr p0);
            void GetSnapinImage(out IntPtr p0);
            void GetStaticFolderImage(out IntPtr p0, out IntPtr p1, out IntPtr p2, out uint p3);
        }

        /// <summary>
        /// Despite the DispId attributes, the interface is IUnknown-based, so calls bind by slot
        /// order and the DispId values play no part in them.
        /// </summary>
        [ComImport(), Guid("00000103-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDispatchHost
        {
            [PreserveSig()]
            [DispId(1)]
            int Invoke(uint p0, ref ContainerBrowser.DataDescriptor p1, IntPtr p2);
            [PreserveSig()]
            [DispId(2)]
            int Invoke(uint p0);
            [PreserveSig()]
            [DispId(3)]
            int Invoke();
            [PreserveSig()]
            [DispId(4)]
            int Invoke(ref ContainerBrowser.IDispatchHost p0);
        }

        /// <summary>
        /// The string goes in as a pointer to a UTF-16 string owned by the marshaler for the
        /// duration of the call.
        /// </summary>
        [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("cc593830-b926-11d1-8063-0000f875a9ce")]
        public interface IStringSink
        {
            void Write([MarshalAs(UnmanagedType.LPWStr)] string p0);
        }

        /// <summary>
        /// ControlbarNotify is PreserveSig and returns its HRESULT; SetControlbar throws on
        /// failure.
        /// </summary>
        [ComImport(), Guid("49506520-6F40-11D0-A98B-00C04FD8D565"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IControlbarHost
        {
            void SetControlbar(ContainerBrowser.IBrowserHost p0);
            [PreserveSig()]
            int ControlbarNotify(uint p0, IntPtr p1, IntPtr p2);
        }

        /// <summary>
        /// Five Advise overloads, five distinct slots in declaration order.
        /// </summary>
        [ComImport(), Guid("85DE64DE-EF21-11cf-A285-00C04FD8DBE6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDataEvents
        {
            void Advise([MarshalAs(UnmanagedType.LPWStr)] string p0, int p1, int p2, ContainerBrowser.IDataTransfer p3, uint p4);
            void Advise(int p0, ContainerBrowser.IResultViewProvider p1, ContainerBrowser.IDataTransfer p2);
            void Advise([MarshalAs(UnmanagedType.Interface)] object p0, int p1, int p2, int p3);
            void Advise();
            void Advise(int p0, int p1);
        }

        /// <summary>
        /// QueryColumns, EnumColumns and CountColumns share one signature but are separate slots,
        /// told apart only by position.
        /// </summary>
        [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("255F18CC-65DB-11D1-A7DC-00C04FD8D565")]
        public interface IColumnSettings
        {
            void GetColumn(ref ContainerBrowser.ColumnInfo p0);
            void SetColumnOrder(uint p0, int p1);
            void SetColumn(ref ContainerBrowser.ColumnInfo p0);
            void GetColumnInfo(ref ContainerBrowser.ColumnInfo p0);
            void QueryColumns(uint p0, ref uint p1, ref int p2);
            void EnumColumns(uint p0, ref uint p1, ref int p2);
            void CountColumns(uint p0, ref uint p1, ref int p2);
            void RemoveColumn(uint p0);
            void InsertColumn(ContainerBrowser.DataBlob p0, ref ContainerBrowser.ColumnInfo p1);
        }

        /// <summary>
        /// Fifteen methods, fifteen slots. Only the overload marked PreserveSig returns its
        /// HRESULT; the rest throw on failure.
        /// </summary>
        [ComImport(), Guid("31DA5FA0-E0EB-11cf-9F21-00AA003CA9F6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IResultViewHost
        {
            void Configure(ref ContainerBrowser.DisplayInfoData p0);
            void Configure(uint p0, int p1);
            void Configure(int p0, out uint p1);
            void Configure();
            void ReadItem(ref ContainerBrowser.DisplayInfoData p0);
            void WriteItem(ref ContainerBrowser.DisplayInfoData p0);
            void UpdateItem(ref ContainerBrowser.DisplayInfoData p0);
            void Configure(int p0, uint p1, uint p2, uint p3);
            void Configure(int p0, int p1);
            void Configure(int p0);
            void Configure(out int p0);
            void Configure(uint p0);
            [PreserveSig()]
            int Configure(int p0, uint p1, int p2);
            void Configure([MarshalAs(UnmanagedType.LPWStr)] string p0);
            void Configure(int p0, uint p1);
        }

        /// <summary>
        /// FindItem and CacheHint return raw HRESULT ints; SortItems throws on failure.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("9CB396D8-EA83-11d0-AEF1-00C04FB6DD2C")]
        public interface ISortableList
        {
            [PreserveSig()]
            int FindItem(ref ContainerBrowser.FindItemKey p0, out int p1);
            [PreserveSig()]
            int CacheHint(int p0, int p1);
            void SortItems(int p0, uint p1, int p2);
        }

        /// <summary>
        /// Fourteen slots in declaration order. The out and ref interface parameters come back as
        /// runtime-callable wrappers.
        /// </summary>
        [ComImport(), Guid("103D842A-AA63-11D1-A7E1-00C04FD8D565"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IPropertyHost
        {
            void Configure(ref ContainerBrowser.IColumnHost p0);
            void Configure([MarshalAs(UnmanagedType.Interface)] ref Object p0);
            void Query([MarshalAs(UnmanagedType.Interface)] out Object p0);
            void Configure(out ContainerBrowser.IItemStateHost p0);
            void Query(out ContainerBrowser.IItemStateHost p0);
            void Configure(ContainerBrowser.IDataTransfer p0, int p1, int p2);
            void Configure([MarshalAs(UnmanagedType.LPWStr)] string p0, [MarshalAs(UnmanagedType.LPWStr)] string p1, uint p2, ref int p3);
            void Configure(out ContainerBrowser.IVerbHost p0);
            void Configure(uint p0);
            void Configure(ref IntPtr p0);
            void Configure(uint p0, uint p1);
            void Configure(uint p0, int p1);
            void Configure();
            /// <summary>
            /// PreserveSig on a void method means the return value of this final slot is not handed
            /// to the caller.
            /// </summary>
            [PreserveSig()]
            void Configure([MarshalAs(UnmanagedType.LPWStr)] string p0);
        }

        /// <summary>
        /// One slot taking MenuItemInfo by reference; IPrivateBrowser redeclares it as its own
        /// first slot.
        /// </summary>
        [ComImport, Guid("43136EB7-D36C-11CF-ADBC-00AA00A80033"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IStatusBarHost
        {
            void SetStatusInfo(ref ContainerBrowser.MenuItemInfo p0);
        }

        /// <summary>
        /// The first overload hands back an object through its out parameter; ObjectKind passes as
        /// its int value.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("69FB811E-6C1C-11D0-A2CB-00C04FD909DD")]
        public interface IBrowserHost
        {
            void Attach(ContainerBrowser.ObjectKind p0, ContainerBrowser.IControlbarHost p1, [MarshalAs(UnmanagedType.Interface)] out object p2);
            void Attach(ContainerBrowser.ObjectKind p0, [MarshalAs(UnmanagedType.Interface)] object p1);
            void Attach([MarshalAs(UnmanagedType.Interface)] object p0);
        }

        /// <summary>
        /// The ref overload passes the address of the caller's CommandCodes value, so the callee
        /// can change it.
        /// </summary>
        [ComImport, Guid("E49F7A60-74AF-11D0-A286-00C04FD8FE93"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IVerbHost
        {
            void Perform(ContainerBrowser.CommandCodes p0, ContainerBrowser.MessageFlags p1, ref int p2);
            void Perform(ContainerBrowser.CommandCodes p0, ContainerBrowser.MessageFlags p1, int p2);
            void Perform(ContainerBrowser.CommandCodes p0);
            void Perform(ref ContainerBrowser.CommandCodes p0);
        }

        /// <summary>
        /// All four methods are PreserveSig and exchange only raw pointers, so the caller checks
        /// each int result itself.
        /// </summary>
        [ComImport, Guid("547C1354-024D-11d3-A707-00C04F8EF4CB"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IRegistrationHost
        {
            [PreserveSig()]
            int Register(IntPtr p0, IntPtr p1);
            [PreserveSig()]
            int Lookup(IntPtr p0, out IntPtr p1);
            [PreserveSig()]
            int Unregister(IntPtr p0, IntPtr p1);
            [PreserveSig()]
            int Resolve(IntPtr p0, out IntPtr p1);
        }

        /// <summary>
        /// Three negative members and one positive, Three = 3.
        /// </summary>
        public enum StatusCode
        {
            Invalid = -1,
            Disabled = -2,
            Hidden = -3,
            Three = 3
        }

        /// <summary>
        /// Bold | Italic = 3 has no member of its own.
        /// </summary>
        public enum StyleFlags
        {
            Standard = 0,
            Bold = 1,
            Italic = 2
        }
    }

}
