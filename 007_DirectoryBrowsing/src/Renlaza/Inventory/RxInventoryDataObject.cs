/*
 * Answers a host's clipboard-format requests for one inventory node. The static constructor looks
 * up the format identifiers once and builds the byte payloads for the class ids and the display
 * name, so GetDataHere only matches the requested format and writes the matching bytes to a
 * stream. GetData serves only the multi-select format, EnumFormatEtc may pass the selected nodes
 * to the component's Copy, and the other interface methods return a fixed code.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using DirectoryBrowsing;
using IDataNode = App.Bootstrap.INode;

namespace Renlaza.Inventory
{
	[Guid("AC71B82F-8E7C-0001-0001-000000000003")]
	public class RxInventoryDataObject : ContainerBrowser.IDataTransfer
	{

		/// <summary>
		/// Format identifiers looked up in the static constructor; incoming requests are matched
		/// against them by equality.
		/// </summary>
		private static UInt16 displayName;
		private static UInt16 nodeType;
		private static UInt16 sznodeType;
		private static UInt16 snapinClsid;
		private static UInt16 multiSelect;
		private static byte[] snapinClassidArray;
		private static byte[] classidStrArray;
		private static byte[] displayNameStrArray;

		static RxInventoryDataObject()
		{
			displayName = E.NativeInput.A("CCF_DISPLAY_NAME");
			nodeType = E.NativeInput.A("CCF_NODETYPE");
			sznodeType = E.NativeInput.A("CCF_SZNODETYPE");
			snapinClsid = E.NativeInput.A("CCF_SNAPIN_CLASSID");
			multiSelect = E.NativeInput.A("CCF_OBJECT_TYPES_IN_MULTI_SELECT");

			// GenerateGuidForType returns the value of a type's Guid attribute when it has one, so
			// this follows the attribute on the class.
			Guid g = Marshal.GenerateGuidForType(typeof(RxInventoryDataObject));

			ClassidArray = g.ToByteArray();

			Guid snapinClassid = Marshal.GenerateGuidForType(typeof(RxInventoryComponentData));
			snapinClassidArray = snapinClassid.ToByteArray();
			UnicodeEncoding enc = new UnicodeEncoding();
			// GetBytes writes no byte order mark, so this is the braced class id string as
			// little-endian UTF-16 at two bytes per character, with no null terminator.
			classidStrArray = enc.GetBytes("{" + Marshal.GenerateGuidForType(typeof(RxInventoryDataObject)).ToString() + "}");

			object[] productAttributes = typeof(RxInventoryDataObject).Assembly.
				GetCustomAttributes(typeof(AssemblyProductAttribute), false);
			// Element 0 exists only if the assembly carries an AssemblyProductAttribute; without
			// one the static constructor throws and the type cannot be used.
			AssemblyProductAttribute productAttribute = (AssemblyProductAttribute) productAttributes[0];

			displayNameStrArray = enc.GetBytes(productAttribute.Product);
		}

		public static byte[] ClassidArray {get; set;}

		public RxInventoryDataObject(IDataNode dataNode, RxInventoryComponent component)
		{
			DataNode = dataNode;
			Component = component;
		}

		public IDataNode DataNode { get; private set; }
		public RxInventoryComponent Component { get; private set; }
		public IList<IDataNode> MultiSelectedNodes { get; set; } 

		/// <summary>
		/// A buffer with a count of one, holding this type's class id, is marshalled into newly
		/// allocated global memory. The pointer goes back through b.Size and is not freed here.
		/// Every other format returns 1.
		/// </summary>
		public int GetData(ref ContainerBrowser.DataDescriptor pFormatEtc, ref ContainerBrowser.FormatDescriptor b)
		{
			UInt16 cf = pFormatEtc.Format;
			if (cf == multiSelect)
			{
				ContainerBrowser.ImageBuffer ms = new ContainerBrowser.ImageBuffer();
				ms.Length = 1;
				ms.Data = ClassidArray;
				b.Size = Marshal.AllocHGlobal(Marshal.SizeOf(ms));
				Marshal.StructureToPtr(ms, b.Size, false);
				return 0;
			}
			else
			{
				return 1;
			}
		}

		/// <summary>
		/// Each handled format writes one precomputed array in full and asks for no written-byte
		/// count. An unrecognised format returns the fixed code without writing.
		/// </summary>
		public int GetDataHere(ref ContainerBrowser.DataDescriptor pFormatEtc, ref ContainerBrowser.FormatDescriptor b)
		{
			System.Runtime.InteropServices.ComTypes.IStream stream = null;
			E.NativeInput.A(b.Size, 0, out stream);
			UInt16 cf = pFormatEtc.Format;
			if (cf == nodeType)
			{
				stream.Write(ClassidArray, ClassidArray.Length, IntPtr.Zero);
				return 0;
			}
			else if (cf == snapinClsid)
			{
				stream.Write(snapinClassidArray, snapinClassidArray.Length, IntPtr.Zero);
				return 0;
			}
			else if (cf == sznodeType)
			{
				stream.Write(classidStrArray, classidStrArray.Length, IntPtr.Zero);
				return 0;
			}
			else if (cf == displayName)
			{
				stream.Write(displayNameStrArray, displayNameStrArray.Length, IntPtr.Zero);
				return 0;
			}
			else
			{
				return -2147221404;
			}
		}

		public int QueryGetData(IntPtr a)
		{
			return -2147467263;
		}

		public int GetCanonicalFormatEtc(IntPtr a, IntPtr b)
		{
			return -2147467263;
		}

		public int SetData(IntPtr a, IntPtr b, int c)
		{
			return -2147467263;
		}

		/// <summary>
		/// Always returns the same code. The only side effect comes when a is 1, the zero-pointer
		/// check fails and a component is attached.
		/// </summary>
		public int EnumFormatEtc(uint a, out ContainerBrowser.IDispatchHost enumFormatEtc)
		{
			enumFormatEtc = null;
			if (a == 1)
			{
				if (E.NativeInput.c(IntPtr.Zero))
				{
					E.NativeInput.A();
					return -2147467263;
				}
				else
				{
					if (Component != null)
					{
						IList<IDataNode> multiNodes;
						// With no explicit multi-selection, the node this object was built for
						// counts as a one-item selection.
						if (MultiSelectedNodes == null)
						{
							multiNodes = new List<IDataNode> {DataNode};
						}
						else
						{
							multiNodes = MultiSelectedNodes;
						}

						bool hasExtension = false;

						// If even one selected node has a default-view-extension value, Copy is
						// skipped for the whole selection.
						foreach (IDataNode multiNode in multiNodes)
						{
							if (multiNode.GetValue("default-view-extension") != null)
							{
								hasExtension = true;
							}
						}

						if (!hasExtension)
						{
							Component.Copy(multiNodes);
						}
					}
				}
				return -2147467263;
			}
			return -2147467263;
		}

		public int DAdvise(IntPtr a, uint b, IntPtr c, ref uint d)
		{
			return -2147467263;
		}

		public int DUnadvise(uint a)
		{
			return -2147467263;
		}

		public int EnumDAdvise(IntPtr a)
		{
			return -2147467263;
		}

	}

    [ComVisible(true)]
    [Guid("AC71B82F-8E7C-0001-0001-000000000004")]
    public class RxInventoryExternal 
    {

	/// <summary>
	/// Set only by the one-argument constructor and stays null after the default one.
	/// </summary>
	private RxInventoryComponentData componentData;

        // C# reflection based development can fail if this class does not 
        // have a public default constructor.
        public RxInventoryExternal()
        {
        }

        public RxInventoryExternal(RxInventoryComponentData componentdata)
        {
            componentData = componentdata;
        }

        public string Something(string str)
        {
            return Resources.ar() + str;
        }
    } 
}
