/*
 * Implements the COM-visible data object of a console snap-in: it runs one-time startup, hands out
 * per-view components, maps data nodes onto console scope items and animates busy icons for hooked
 * items. Only the first constructed instance runs startup; the static counter decides this and
 * lets the last Destroy stop the animation thread and shut services down. Initialize has to run
 * before Notify or anything reaching RefreshNameSpace or SetScopeItemImage, because it stores the
 * console interfaces and the scope image list. Notify routes console events to RefreshNameSpace,
 * which merges a node's descendants into its child scope items, and to Rename and Group actions.
 * Icons are cached by name in scopeItemIconList, command ids in actionToCommandIdMap, and views in
 * componentList keyed by child frame handle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App.Bootstrap;
using App.Catalog;
using App.Filtering;
using App.Import;
using App.Storage.Xml;
using b;
using c;
using d;
using DataAccess;
using DirectoryBrowsing;
using E;
using Microsoft.Win32;
using Reporting;
using Renlaza.FXWF;
using Renlaza.Inventory.Native;
using Sql;
using ActionKind = App.Import.TreeIconKind;
using CacheService = Reporting.ImageStore;
using CancelledException = Reporting.StopRequestedException;
using ConfigService = Reporting.NodeService;
using ConnectionConfiguration = DataAccess.ConnectionSettings;
using ConnectionStore = b.DataStore;
using DatabaseCopier = DataAccess.DatabaseManager;
using DataNodeManager = App.Bootstrap.TemplateProcessor;
using DbConnection = DataAccess.DbSession;
using IAction = App.Import.RuleNode;
using IconProvider = Reporting.ImageStore;
using IDataNode = App.Bootstrap.INode;
using IRuleResult = App.Import.ItemHolder;
using LicenseInfo = App.Import.LicenseException;
using RequirementException = App.Bootstrap.SerializableException;
using ResourceStrings = App.Bootstrap.AppBootstrap;
using SchemaService = Expressions.StringLocalizer;
using ServiceStatus = b.LicenseList;
using UpdateRequiredException = App.Bootstrap.InvariantFormatException;

namespace Renlaza.Inventory
{
	/// <summary>
	/// Marshal.GenerateGuidForType returns the Guid given here, so RegisterSnapIn and
	/// UnregisterSnapIn build their registry key names from it; changing it moves the registration
	/// to a different key.
	/// </summary>
	[ProgId("Renlaza.Inventory.RxInventoryComponentData")]
	[Guid("AC71B82F-8E7C-0001-0001-000000000001")]
	[ComVisible(true)]
	public class RxInventoryComponentData : ContainerBrowser.IContextMenuHost, ContainerBrowser.ISnapinHost, ContainerBrowser.IMenuExtension
	{
		/// <summary>
		/// Set to true only at the end of the first instance's constructor setup; later instances
		/// return before reaching it and leave it false.
		/// </summary>
		internal bool Init { get; set; }
		/// <summary>
		/// Chosen once in the first constructor: 8 when the color depth is above 8 and theming is
		/// active, otherwise -1, and then passed to every ToIconFrame call in this class.
		/// </summary>
		internal int IconBitcount { get; private set; }

		/// <summary>
		/// Shared by all instances: the constructor increments it and only the instance that raises
		/// it to 1 initializes; Destroy decrements it and the call that brings it back to 0 stops
		/// the animation thread.
		/// </summary>
		private static int numberOfInstances = 0;
		/// <summary>
		/// Created only by the first instance and handed out unchanged by GetExternal; later
		/// instances keep null here.
		/// </summary>
		private RxInventoryExternal external;
		/// <summary>
		/// Both console fields are casts of the same object passed to Initialize and stay null
		/// until Initialize has run.
		/// </summary>
		private ContainerBrowser.IPropertyHost console;
		private ContainerBrowser.IColumnSettings consoleNameSpace;

		/// <summary>
		/// Shows the exception message as a Yes/No question; on Yes it checks for an update against
		/// the assembly of ResourceStrings and either patches or reports that no newer update
		/// exists. Only WebException is caught here; any other failure from the checker goes back
		/// to the caller.
		/// </summary>
		private static void handleUpdateRequired(UpdateRequiredException e)
		{
			try
			{
				LicenseChecker deployeupdate = new LicenseChecker(Resources.UpdatePackageName());

				if (Singleton<global::b.ErrorReporter>.GetInstance().ShowMessage(e.Message, Resources.UpdateCaption(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					if (deployeupdate.CheckForUpdateAvailable(typeof(ResourceStrings).Assembly))
					{
						deployeupdate.DoPatch();
					}
					else
					{
						Singleton<global::b.ErrorReporter>.GetInstance().ShowMessage(ResourceStrings.FormatText(Resources.NoNewerUpdate()), ResourceStrings.FormatText(Resources.UpdateCaption()), MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
			}
			catch (System.Net.WebException ex)
			{
				ErrorDialog.ShowErrorWithSource(ex, ResourceStrings.FormatText(Resources.UpdateCaption()), null);
			}
		}

		/// <summary>
		/// Calling GetInstance forces each singleton to be constructed, so construction errors such
		/// as a DbException surface at this call; callers run it at startup and again after
		/// RegisterServices to rebuild the set against the current settings.
		/// </summary>
		private static void createRequiredSingletons()
		{
			Singleton<SchemaService>.GetInstance();
			Singleton<MetadataSchema>.GetInstance();
			Singleton<ConfigService>.GetInstance();
			Singleton<CacheService>.GetInstance();
		}

		public static bool SelectDatabaseDialog()
		{
			// The setting is read twice: one result is edited by the dialog and saved on OK, the
			// other is kept as the previous configuration, used as the copy source and written
			// back on failure.
			ConnectionConfiguration connectionconfiguration =
				(ConnectionConfiguration)Singleton<ConnectionStore>.GetInstance().GetSetting(StringTable.J(), typeof(ConnectionConfiguration));
			ConnectionConfiguration oldconnectionconfiguration =
				(ConnectionConfiguration)Singleton<ConnectionStore>.GetInstance().GetSetting(StringTable.J(), typeof(ConnectionConfiguration));
			ConnectionDialog dialog = new ConnectionDialog();
			dialog.SetConnectionConfiguration(connectionconfiguration);
			// The validator accepts a connection by returning true. If either required table is
			// missing the user chooses: Cancel rejects the connection, No accepts it unchanged,
			// and Yes copies tables from the previous database into the new one before accepting.
			dialog.SetValidating(delegate(DbConnection dbConnection)
			{
				if (
					!dbConnection.TableMap.Tables.Contains(
						Resources.AssetInfoTable())
					||
					!dbConnection.TableMap.Tables.Contains(
						Resources.SoftwareTable())
				)
				{
					DialogResult dr = MessageBox.Show(
						ResourceStrings.FormatText(
							Resources.CreateDatabaseQuestion()
							),
						ResourceStrings.FormatText(Resources.CreateDatabaseCaption()),
						MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1
						);
					if (dr == DialogResult.Cancel)
						return false;
					if (dr == DialogResult.Yes)
					{
						ProgressDialog progress = new ProgressDialog(null);
						progress.BackColor = SystemColors.Window;
						// The exception returned by RunWithProgress is the outcome of the copy:
						// null means success, a CancelledException means the user stopped it.
						Exception error = progress.RunWithProgress
							(
								delegate
								{
									using (
										DatabaseCopier dataProvider =
										new DatabaseCopier(oldconnectionconfiguration)
										)
									{
										using (
											DatabaseCopier dataProviderNew =
												new DatabaseCopier(connectionconfiguration)
										)
										{
											DatabaseSchema schema = dataProvider.Schema;
											// The source schema is refreshed just before
											// CopyTables so the copy works from the current table
											// list of the old database.
											dataProvider.RefreshSchema();
											DatabaseCopier.CopyTables(dataProvider,
											                                 dataProviderNew,
											                                 progress.GetProgressScope());
										}
									}
								}
						);
						// A cancelled copy rejects the connection without a message; any other
						// error is shown and also rejects it, keeping the dialog open for another
						// choice.
						if (error is CancelledException)
							return false;
						if (error != null)
						{
							ErrorDialog.ShowFatalError(error, false, null);
							return false;
						}
					}
				}
				return true;
			});

			DialogResult dlgresult = dialog.ShowDialog();
			// On OK the new configuration is saved first so that constructing DatabaseManager and
			// MetadataSchema below uses it; any failure writes the old configuration back and
			// returns false.
			if (dlgresult == DialogResult.OK)
			{
				Singleton<ConnectionStore>.GetInstance().SetSetting(StringTable.J(), connectionconfiguration);
				try
				{
					using (Singleton<global::b.ErrorReporter>.GetInstance().CreateBusyCursor())
					{
						Singleton<DatabaseManager>.GetInstance();
						Singleton<MetadataSchema>.GetInstance();
					}
				}
				catch (UpdateRequiredException e)
				{
					handleUpdateRequired(e);
					Singleton<ConnectionStore>.GetInstance().SetSetting(StringTable.J(), oldconnectionconfiguration);
					return false;
				}
				catch (Exception e)
				{
					Singleton<ConnectionStore>.GetInstance().SetSetting(StringTable.J(), oldconnectionconfiguration);
					Singleton<global::b.ErrorReporter>.GetInstance().ShowErrorDetails(e, false);
					try
					{
						ResourceStrings.RegisterServices();
						createRequiredSingletons();
						return false;
					}
					catch (Exception e2)
					{
						Singleton<global::b.ErrorReporter>.GetInstance().ShowErrorDetails(e2, true);
						return false;
					}
				}
				Singleton<ConnectionStore>.GetInstance().SetSetting(StringTable.J(), connectionconfiguration);
				return true;
			}
			return false;
		}

		public void TotalRestart(RxInventoryComponent rxInventoryComponent)
		{
			// The root's console item id is saved before re-registration and written back onto the
			// root returned afterwards, since RefreshNameSpace returns early for nodes without
			// this tag.
			object classdef = Singleton<DataNodeManager>.GetInstance().GetRoot().GetValue(Resources.ConsoleItemTag());
			ResourceStrings.RegisterServices();
			createRequiredSingletons();
			Singleton<DataNodeManager>.GetInstance().GetRoot().SetValue(Resources.ConsoleItemTag(), classdef);
			rxInventoryComponent.Refresh(Singleton<DataNodeManager>.GetInstance().GetRoot());

			// The license message appears only when options exist and either the store is not
			// fully updated or ServiceStatus holds at least one entry; the same test runs in the
			// constructor.
			LicenseInfo license = Singleton<DataNodeManager>.GetInstance().GetOptions();
			if (license != null)
			{
				// MessageBoxOptions.ServiceNotification needs the null owner passed here; Windows
				// Forms rejects it together with an owner window.
				if (!Singleton<ConnectionStore>.GetInstance().FullyUpdated() || Singleton<ServiceStatus>.GetInstance().Count() > 0)
					MessageBox.Show
						(null,
						 ResourceStrings.FormatText(license.GetMessage()),
						 ResourceStrings.FormatText(Resources.LicenseCaption()),
						 MessageBoxButtons.OK,
						 MessageBoxIcon.Exclamation,
						 MessageBoxDefaultButton.Button1,
						 MessageBoxOptions.ServiceNotification);
			}
		}

		public RxInventoryComponentData()
		{
			// MMC instantiates this class several times, only the first instance is initialized;
			// every instance is counted, since each one is destroyed
			numberOfInstances++;
			if (numberOfInstances > 1)
				return;
			// For example, a 32-bit display with theming active gives IconBitcount 8, and an 8-bit
			// display gives -1 whatever the theming state.
			if (GuiAbstractionWF.GetColorDepth() > 8 && NativeInput.IsXpThemingActive())
				IconBitcount = 8;
			else
				IconBitcount = -1;
			// Visual styles are enabled before any form of this process is created, including the
			// splash and the requirement message box below.
			Application.EnableVisualStyles();
			ResourceStrings.RunWithMode(false);
			GuiAbstractionWF.Register();

			// check console requirements
			try
			{
				ContainerBrowser.IBrowseResult mmc = (ContainerBrowser.IBrowseResult)new ContainerBrowser.ContainerBrowserClass();
				int major, minor;
				// When the reported major version is 2 the user is told and the process is killed
				// at once; any exception from the query is swallowed, so startup continues if the
				// version cannot be read.
				mmc.Query(out major, out minor);
				if (major == 2)
				{
					MessageBox.Show(ResourceStrings.FormatText(
						"«Microsoft Management Console Version 3.0 is required! You can download it separately from Microsoft or install Windows XP SP3 resp. Windows 2003 Server SP2.»"),
						ResourceStrings.FormatText("«Requirements»"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					Process.GetCurrentProcess().Kill();
				}
			}
			catch (Exception)
			{
				// do not stop execution here
			}

			// make sure the needed ie-classes are registered
			fixIeRegistrations();

			// From here on, unhandled errors are routed to ShowErrorDetails with the flag set to
			// true.
			Singleton<global::b.ErrorReporter>.GetInstance().SetUnhandledErrorHandler(delegate(Exception e) { Singleton<global::b.ErrorReporter>.GetInstance().ShowErrorDetails(e, true); });
			ConnectionStore.Prepare();
			Init = true;
			// These collections exist only in the first instance; the methods that use them expect
			// this instance to be the initialized one.
			scopeItemIconList = new List<string>();
			componentList = new Dictionary<IntPtr, RxInventoryComponent>();
			external = new RxInventoryExternal(this);
			actionToCommandIdMap = new Dictionary<string, int>();

			// create splash window in its own thread
			SplashForm splashWindow = null;
			try
			{
				// The splash form is created and run on its own thread so that it keeps its own
				// message loop while the constructor continues setting up on the calling thread.
				Thread thread = new Thread(() =>
					{
						try
						{
							splashWindow = new SplashForm(Resources.SplashLogo(), typeof(RxInventoryComponentData).Assembly, 500, -1, 1000);
							Application.Run(splashWindow);
						}
						catch (Exception e) { ErrorDialog.ShowFatalError(e, true, null); }
					});
				thread.Start();

				// Busy-waits until the splash thread has assigned the form, or has ended after
				// failing to make it; then the form stays null and the calls below skip it.
				while (splashWindow == null && thread.IsAlive)
				{
					Thread.Sleep(10);
				}

				// needed to register the used object factory
				try { createRequiredSingletons(); }
				catch (System.Data.Common.DbException e)
				{
					splashWindow?.SetDisplayDuration(0);
					ErrorDialog.ShowErrorWithSource(e, ResourceStrings.FormatText("«rxInventory»"), null);
					SelectDatabaseDialog();
					ResourceStrings.RegisterServices();
					createRequiredSingletons();
				}
				catch (UpdateRequiredException e)
				{
					splashWindow?.SetDisplayDuration(0);
					handleUpdateRequired(e);
					Process.GetCurrentProcess().Kill();
				}
				catch (RequirementException e)
				{
					ErrorDialog.ShowErrorWithSource(e, ResourceStrings.FormatText("«rxInventory»"), null);
					Process.GetCurrentProcess().Kill();
				}
				catch (Exception e)
				{
					ErrorDialog.ShowFatalError(e, true, null);
				}
				LicenseInfo cln = Singleton<DataNodeManager>.GetInstance().GetOptions();
				if (cln != null)
				{
					if (!Singleton<ConnectionStore>.GetInstance().FullyUpdated() || Singleton<ServiceStatus>.GetInstance().Count() > 0)
					{
						splashWindow?.SetDisplayDuration(0);
						MessageBox.Show(null,
						           ResourceStrings.FormatText(cln.GetMessage()),
						           ResourceStrings.FormatText("«License»"),
						           MessageBoxButtons.OK,
						           MessageBoxIcon.Exclamation,
						           MessageBoxDefaultButton.Button1,
						           MessageBoxOptions.ServiceNotification);
					}
				}
				// When an update is available the splash duration drops to 0 and the patch starts;
				// otherwise the duration is set to 2000.
				LicenseChecker deploy = new LicenseChecker("inventory");
				if (deploy.CheckForUpdateAvailable(typeof(DataNodeManager).Assembly))
				{
					splashWindow?.SetDisplayDuration(0);
					deploy.DoPatch();
				}
				else
				{
					splashWindow?.SetDisplayDuration(2000);
				}
			}
			catch (Exception e)
			{
				splashWindow?.SetDisplayDuration(0);
				ErrorDialog.ShowFatalError(e, true, null);
			}
		}

		internal void ReloadAnimatedItems()
		{
			// Signals the event the animation thread waits on, so that a thread blocked after an
			// empty rule query resumes producing frames.
			animationThreadRunEvent.Set();
		}

		private void animationThread()
		{
			// The invoker is built on the first pass and reused for every frame; each pass runs it
			// on the UI thread through InvokeOnUi, sleeps 24 ms and then waits on the event. The
			// loop ends when Destroy sets leaveAnimationThread, and any exception also ends the
			// thread without a message.
			MethodInvoker method = null;
			try
			{
				do
				{
					if (method == null) method = new MethodInvoker(delegate()
					{
						// The hooked items are re-queried at most about every 250 ms, even though
						// frames run far more often.
						if ((DateTime.Now - lastQueryOfAnimatedItems).TotalMilliseconds > 250)
						{
							queryAnimatedItems();
						}

						// show busy animation for the items who need it
						bool alternateAnimatedItem = DateTime.Now.Millisecond % 800 > 400;
						foreach (ListViewPaintHook.HookEntry ai in ListViewPaintHook.Entries())
						{
							// Every hooked entry first gets the current busy frame as both normal
							// and selected image.
							var resultItem = new NativeInput.ItemInfo();
							resultItem.Mask = 34;
							resultItem.Image = animationImageIndexList[animationImageIndex];
							resultItem.SelectedImage = resultItem.Image;
							resultItem.Item = ai.Key;
							// Only entries whose mode is selected swap, and only during the true
							// window, to their own primary and secondary images; all others always
							// show the busy frame.
							if (ai.Mode.isSelected)
							{
								// alternate between its configured icon and busy icon
								if (alternateAnimatedItem)
								{
									resultItem.Image = ai.PrimaryValue;
									resultItem.SelectedImage = ai.SecondaryValue;
								}
							}
							NativeInput.UpdateTree(ai.ParentHandle, ref resultItem);
						}
						// The frame index wraps to 0 at the list length; with all 31 frames loaded
						// it cycles 0 to 30.
						animationImageIndex++;
						if (animationImageIndex == animationImageIndexList.Count) animationImageIndex = 0;
					});
					Singleton<global::b.ErrorReporter>.GetInstance().InvokeOnUi(method);

					Thread.Sleep(24);
					animationThreadRunEvent.WaitOne();
				} while (!leaveAnimationThread);
			}
			catch
			{
				// ignore
			}
		}

		internal void queryAnimatedItems()
		{
			lastQueryOfAnimatedItems = DateTime.Now;
			// The rule list is replaced as a whole here; GetDisplayInfo reads the same field from
			// the console thread.
			animationRuleList = Singleton<DataNodeManager>.GetInstance().GetProviderPairs();
			// remove from list
			foreach (ListViewPaintHook.HookEntry ai in new List<ListViewPaintHook.HookEntry>(ListViewPaintHook.Entries()))
			{
				bool found = false;
				// Entries whose node has lost its console item tag skip the rules entirely and are
				// detached.
				if (ai.Mode.item.GetValue(Resources.ConsoleItemTag()) != null)
				{
					foreach (App.Storage.Xml.Converter<IDataNode, IRuleResult> rule in animationRuleList)
					{
						// Each rule is applied to the entry's node, and every non-null result
						// attaches the entry; an entry that no rule matches is detached below.
						IRuleResult frameInterface = rule(ai.Mode.item);
						if (frameInterface != null)
						{
							ListViewPaintHook.Attach(ai, frameInterface);
							found = true;
						}
					}
				}
				if (!found)
				{
					ListViewPaintHook.Detach(ai);
				}
			}
			foreach (RxInventoryComponent comp in componentList.Values)
			{
				// force redraw of tree
				NativeInput.RedrawWindow(comp.TreeWindow.Handle, IntPtr.Zero, IntPtr.Zero, 1);
			}

			// With no rules the event is reset, so the animation thread blocks at WaitOne until
			// ReloadAnimatedItems or a later query sets it again.
			if (animationRuleList.Count > 0)
				animationThreadRunEvent.Set();
			else
			{
				animationThreadRunEvent.Reset();
			}
		}

		internal void RefreshNameSpace(IDataNode iface)
		{
			// The console tag holds the node's scope item id; nodes without it have no item to
			// refresh.
			if (iface.GetValue(Resources.ConsoleItemTag()) == null)
			{
				// this dataNode is not shown in the console
				return;
			}

			uint hParent = (uint)iface.GetValue(Resources.ConsoleItemTag());

			ContainerBrowser.ColumnInfo ScopeDataItem;
			ScopeDataItem = new ContainerBrowser.ColumnInfo();
			ScopeDataItem.Flags = 16;
			ScopeDataItem.Reserved = hParent;
			consoleNameSpace.GetColumnInfo(ref ScopeDataItem);
			// The refresh stops here when neither of the two low Style bits of the parent item is
			// set.
			if ((ScopeDataItem.Style & 3) == 0)
				return;

			using (Singleton<global::b.ErrorReporter>.GetInstance().CreateBusyCursor())
			{
				RxInventoryComponent activecomp;
				activecomp = GetActiveComponent();
				if (activecomp != null)
					activecomp.Console.Configure(ResourceStrings.FormatText(Resources.ReloadingNamespaceText()));

				uint child = 0;
				uint previous_child = 0;
				int coObject = 0;
				// The scope children are walked with a cursor next to the node enumeration: child
				// is the current item id (0 when none is left) and coObject its cookie handle.
				consoleNameSpace.QueryColumns(hParent, ref child, ref coObject);

				ScopeDataItem = new ContainerBrowser.ColumnInfo();
				ScopeDataItem.Handle = (IntPtr)(-1);
				ScopeDataItem.Format = hParent;
				// MASK_INSERT and MASK_UPDATE are the two flag sets used for creating and for
				// rewriting an item.
				const uint MASK_INSERT = 0x6E;
				const uint MASK_UPDATE = 0x1000006E;
				ContainerBrowser.ColumnInfo scMaskForExpand = new ContainerBrowser.ColumnInfo();
				scMaskForExpand.Flags = 48;

				bool dataAdded = false;
				try
				{
					// Each node that ends up with an item is stored with its item id; the tags are
					// written only after the walk.
					List<KeyValuePair<IDataNode, uint>> frameInterfaceList = new List<KeyValuePair<IDataNode, uint>>(128);
					using (IEnumerator<IDataNode> en = iface.EnumerateDescendants(false))
					{
						bool wasDataNodeAvailable;
						// Nodes and existing items are paired by position, not identity: while
						// both remain the item is rewritten, extra nodes are appended, and extra
						// items are deleted. For example, items A, B, C and nodes X, Y give X into
						// A, Y into B and C deleted, while items A, B and nodes X, Y, Z give Z
						// appended.
						while ((wasDataNodeAvailable = en.MoveNext()) || child != 0)
						{
							if (wasDataNodeAvailable)
							{
								IDataNode current = en.Current;

								// DataNodes marked as orphaned are skipped
								if (Helpers.ToBoolean(current.GetValue(Resources.OrphanedTag())))
									continue;
								if (child != 0)
								{
									// Only nodes where IsLeaf returns true and that have a display
									// name take an item; a leaf without a display name neither
									// takes one nor moves the cursor.
									if (current.IsLeaf())
									{
										if (current.GetValue(Resources.DisplayNameTag()) != null)
										{
											// this dataNode is already present in the console, so it has to be updated to the current data
											scMaskForExpand.Reserved = child;
											consoleNameSpace.GetColumnInfo(ref scMaskForExpand);

											ScopeDataItem.Flags = MASK_UPDATE;
											ScopeDataItem.Format = child;
											ScopeDataItem.Order = Helpers.ToBoolean(current.GetValue(Resources.ChildrenTag())) ? 1 : 0;
											// The existing item's cookie handle is kept and
											// retargeted to the current node, so no new handle is
											// made when an item is reused.
											ComObjectHandle itemHandle = ComObjectHandle.FromHandle((int)scMaskForExpand.Cookie);
											string previousdisplayimage = DataNodeManager.GetIconName(itemHandle.Target());
											string displayimage = DataNodeManager.GetIconName(current);
											// HasValue with the console tag is called on the node
											// the handle pointed to before retargeting; the same
											// call is used wherever a node leaves the console.
											itemHandle.Target().HasValue(Resources.ConsoleItemTag());
											itemHandle.SetTarget(current);
											ScopeDataItem.Cookie = scMaskForExpand.Cookie;
											SetScopeItemImage(displayimage, ref ScopeDataItem);

											bool expand = false;
											// When Style equals 3 the item is replaced: a new item
											// is created from ScopeDataItem, the old item's
											// subtree is released and the old item is removed with
											// the same SetColumnOrder call the delete branch uses,
											// and the cursor continues from the new item.
											if (scMaskForExpand.Style == 3)
											{
												consoleNameSpace.GetColumn(ref ScopeDataItem);
												recursivelyReleaseDataNodeContainers(child);
												consoleNameSpace.SetColumnOrder(child, 1);
												child = ScopeDataItem.Reserved;
												dataAdded = true;
												expand = true;
											}
											else if (displayimage != previousdisplayimage)
											{
												ScopeDataItem.Reserved = child;
												consoleNameSpace.SetColumn(ref ScopeDataItem);
											}

											frameInterfaceList.Add(new KeyValuePair<IDataNode, uint>(current, child));

											// move to the next node
											uint previous = child;
											try
											{
												// EnumColumns moves the cursor to the next sibling
												// and its cookie and leaves child at 0 after the
												// last one; an ArgumentException is rethrown with
												// the previous id, the expand flag and the parent
												// fingerprint, marked as external in Data.
												consoleNameSpace.EnumColumns(child, ref child, ref coObject);
											}
											catch (ArgumentException)
											{
												Exception ex = new Exception(string.Format(Resources.NextItemErrorFormat(), previous, expand, iface.GetValue(Resources.FingerprintTag())));
												ex.Data[Resources.ExternalErrorKey()] = true;
												throw ex;
											}
										}
									}
									else
									{
										// a DataNode which is no longer present loses its console tag
										current.HasValue(Resources.ConsoleItemTag());
									}
								}
								else
								{
									// insert element after the last child
									if (current.IsLeaf())
									{
										if (current.GetValue(Resources.DisplayNameTag()) != null)
										{
											// New items get a fresh cookie handle for the node and
											// are placed under hParent; the id the console returns
											// in Reserved is recorded for the node.
											ScopeDataItem.Flags = MASK_INSERT;
											ScopeDataItem.Format = hParent;
											ScopeDataItem.Order = Helpers.ToBoolean(current.GetValue(Resources.ChildrenTag())) ? 1 : 0;
											int itemCookie = ComObjectHandle.ToHandle(new ComObjectHandle(current));
											ScopeDataItem.Cookie = (IntPtr)itemCookie;

											SetScopeItemImage(DataNodeManager.GetIconName(current), ref ScopeDataItem);
											consoleNameSpace.GetColumn(ref ScopeDataItem);
											frameInterfaceList.Add(new KeyValuePair<IDataNode, uint>(current, ScopeDataItem.Reserved));
											dataAdded = true;
										}
									}
									else
									{
										// a DataNode which is no longer present loses its console tag
										current.HasValue(Resources.ConsoleItemTag());
									}
								}
							}
							else
							{
								// after the last sibling, delete the remaining NamespaceItems of this branch
								previous_child = child;
								// The cookie handle of the item being deleted is released before
								// the cursor moves on; each scope item owns exactly the one handle
								// made when it was inserted.
								uint p_obj_uint = child;
								ComObjectHandle.ReleaseHandle(coObject);
								try
								{
									consoleNameSpace.EnumColumns(child, ref child, ref coObject);
								}
								catch (ArgumentException)
								{
									Exception ex = new Exception(string.Format(Resources.LastItemErrorFormat(), p_obj_uint, iface.GetValue(Resources.FingerprintTag())));
									ex.Data[Resources.ExternalErrorKey()] = true;
									throw ex;
								}
								// The subtree of the deleted item is released before the item
								// itself is removed.
								recursivelyReleaseDataNodeContainers(previous_child);
								consoleNameSpace.SetColumnOrder(previous_child, 1);
							}
						}
					}
					// associate DataNode with its new ID in the console
					// this is done after all the namespace-rebuilding is finished
					foreach (KeyValuePair<IDataNode, uint> cd in frameInterfaceList)
					{
						cd.Key.SetValue(Resources.ConsoleItemTag(), cd.Value);
					}
					// Animated items are re-queried here only when the animation worker exists and
					// no item was added or replaced.
					if (ListViewPaintHook.Worker() != null && !dataAdded)
						queryAnimatedItems();
				}
				finally
				{
					// The status text set at the start is cleared even when the rebuild throws.
					if (activecomp != null)
						activecomp.Console.Configure(Resources.EmptyStatusText());
				}
			}
		}

		/// <summary>
		/// Walks the subtree below hItem depth first: for each child it calls HasValue on the
		/// child's node, releases its cookie handle and recurses before moving to the next sibling.
		/// It deletes no items and leaves hItem's own handle to the caller.
		/// </summary>
		private void recursivelyReleaseDataNodeContainers(uint hItem)
		{
			uint child = 0;
			int coObject = 0;
			consoleNameSpace.QueryColumns(hItem, ref child, ref coObject);
			while (child != 0)
			{
				IDataNode current = ComObjectHandle.FromHandle(coObject).Target();
				current.HasValue(Resources.ConsoleItemTag());
				ComObjectHandle.ReleaseHandle(coObject);
				recursivelyReleaseDataNodeContainers(child);
				consoleNameSpace.EnumColumns(child, ref child, ref coObject);
			}
		}

		internal void RemoveComponent(RxInventoryComponent component)
		{
			// Uses the same ChildFrame key that CreateComponent added.
			componentList.Remove(component.ChildFrame);
		}

		[ComRegisterFunction]
		static void RegisterSnapIn(Type t)
		{
			// The snap-in key name is the class GUID between the prefix and suffix resources;
			// NameString comes from the first AssemblyProductAttribute, which the assembly must
			// carry, and About points at the GUID of RxInventoryAbout.
			RegistryKey key = Registry.LocalMachine.OpenSubKey(Resources.SnapInsKey(), true);
			key = key.CreateSubKey(Resources.GuidPrefix() + Marshal.GenerateGuidForType(typeof(RxInventoryComponentData)).ToString() + Resources.GuidSuffix());
			object[] aptitle =
						t.Assembly.GetCustomAttributes(
						typeof(AssemblyProductAttribute), false);
			key.SetValue(Resources.NameStringValue(), ((AssemblyProductAttribute)aptitle[0]).Product);
			key.SetValue(Resources.AboutValue(), Resources.GuidPrefix() + Marshal.GenerateGuidForType(typeof(RxInventoryAbout)).ToString() + Resources.GuidSuffix());
			key.CreateSubKey(Resources.StandAloneKey());
		}

		[ComUnregisterFunction]
		static void UnregisterSnapIn(Type t)
		{
			try
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(Resources.UninstallSnapInsKey(), true);
				// DeleteSubKeyTree throws ArgumentException when the subkey does not exist, which
				// the catch below absorbs.
				key.DeleteSubKeyTree(Resources.GuidPrefix() + Marshal.GenerateGuidForType(typeof(RxInventoryComponentData)).ToString() + Resources.GuidSuffix());
			}
			catch (ArgumentException)
			{
				// missing key is handled gracefully
			}
			catch (System.Security.SecurityException)
			{
				// denied access to uninstall
			}
		}

		/// <summary>
		/// registers the open commands of the IE protocol classes where they are missing
		/// </summary>
		private void fixIeRegistrations()
		{
			// Keys must be distinct: the dictionary initializer throws ArgumentException on a
			// duplicate, and it runs outside the per-class try, so the error would leave the
			// constructor.
			Dictionary<string, string> requiredClasses = new Dictionary<string, string>
				{
					{Resources.HttpProtocol(), Resources.ProtocolOpenCommand()},
					{Resources.HttpsProtocol(), Resources.ProtocolOpenCommand()},
					{Resources.RloginProtocol(), Resources.ProtocolOpenCommand()},
					{Resources.RshProtocol(), Resources.AlternateProtocolOpenCommand()},
					{Resources.TelnetProtocol(), Resources.AlternateProtocolOpenCommand()},
					{Resources.Tn3270Protocol(), Resources.AlternateProtocolOpenCommand()},
					{Resources.ViewSourceProtocol(), Resources.AlternateProtocolOpenCommand()},
					{Resources.ViewSourceLowerProtocol(), Resources.AlternateProtocolOpenCommand()}
				};

			foreach (KeyValuePair<string, string> requiredClass in requiredClasses)
			{
				try
				{
					using (RegistryKey rk = Registry.ClassesRoot.OpenSubKey(Resources.ProtocolKeyPrefix() + requiredClass.Key + Resources.ProtocolKeySuffix(), false))
					{
						// A value is written only when the class key exists and has no default
						// value; absent keys stay absent, and any failure, such as no write
						// access, skips that one class.
						if (rk != null && rk.GetValue(null) == null)	// not defined
						{
							using (RegistryKey rkWritable = Registry.ClassesRoot.OpenSubKey(Resources.ProtocolKeyPrefix() + requiredClass.Key + Resources.ProtocolKeySuffix(), true))
							{
								rkWritable.SetValue(null, requiredClass.Value, RegistryValueKind.ExpandString);
								rkWritable.SetValue(Resources.DelegateExecuteValueName(), Resources.DelegateExecuteClsid(), RegistryValueKind.String);
							}
						}
					}
				}
				catch (Exception)
				{
					// exception means the key does not exist
				}
			}
		}

		public void QueryDataObject(int cookie, uint type, out ContainerBrowser.IDataTransfer ppDataObject)
		{
			// Without a DataNodeManager instance the user is told and the call fails with an
			// exception.
			if (Singleton<DataNodeManager>.GetInstance() == null)
			{
				MessageBox.Show(ResourceStrings.FormatText(Resources.NoDataModelMessage()), ResourceStrings.FormatText(Resources.ErrorCaption()), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				throw new Exception();
			}
			// Cookie 0 stands for the root; any other cookie is a handle created in
			// RefreshNameSpace and is resolved to its node.
			if (cookie == 0)
			{
				ppDataObject = new RxInventoryDataObject(Singleton<DataNodeManager>.GetInstance().GetRoot(), GetActiveComponent());
				return;
			}
			ppDataObject = new RxInventoryDataObject(ComObjectHandle.FromHandle(cookie).Target(), GetActiveComponent());
		}

		public void GetDisplayInfo(ref ContainerBrowser.ColumnInfo ScopeDataItem)
		{
			IDataNode activeIFace = ComObjectHandle.FromHandle((int)ScopeDataItem.Cookie).Target();
			if (ChildFrameNotifyHook.lastNotifyHandle != IntPtr.Zero)
			{
				// The field is read once into a local because queryAnimatedItems replaces the
				// list, so the loop keeps one consistent list.
				IList<App.Storage.Xml.Converter<IDataNode, IRuleResult>> localAnimationRuleList = animationRuleList;
				if (localAnimationRuleList != null)
				{
					foreach (App.Storage.Xml.Converter<IDataNode, IRuleResult> rule in localAnimationRuleList)
					{
						IRuleResult frameInterface = rule(activeIFace);
						if (frameInterface != null)
						{
							// A new entry is attached for the last notified handle, or the
							// existing entry for that handle gets the new mode.
							if (!ListViewPaintHook.Entries().Contains(ChildFrameNotifyHook.lastNotifyHandle))
								ListViewPaintHook.Attach(ChildFrameNotifyHook.lastNotifyHandle, ChildFrameNotifyHook.lastNotifyParent, frameInterface);
							else
								ListViewPaintHook.Entries()[ChildFrameNotifyHook.lastNotifyHandle].Mode = frameInterface;
						}
					}
				}
			}
			string formattedElement = DataNodeManager.FormatValue(activeIFace.GetValue(Resources.ListingTextAttribute()), null);
			if (formattedElement != null)
			{
				// The text is placed in COM task memory and handed over through the item; it is
				// not freed here. A null formatted value leaves Handle unchanged.
				ScopeDataItem.Handle = Marshal.StringToCoTaskMemAuto(formattedElement);
			}
		}

		internal enum AllViewsCommand
		{
			REFRESH,
			EXPAND
		}

		public int CompareObjects(ContainerBrowser.IDataTransfer lpDataObjectA, ContainerBrowser.IDataTransfer lpDataObjectB)
		{
			// Returns the same negative constant for every pair without looking at either object.
			return unchecked((int)0x80004001);
		}

		public void AddMenuItems(IntPtr piDataObject, ContainerBrowser.IStatusBarHost piCallback, ref int pInsertionAllowed)
		{
			// Menu and command calls go to the component of the active child window and do nothing
			// when none is registered for it.
			RxInventoryComponent activecomp = GetActiveComponent();
			if (activecomp != null)
				activecomp.AddMenuItems(piDataObject, piCallback, ref pInsertionAllowed);
		}

		public void Command(int lCommandID, IntPtr piDataObject)
		{
			RxInventoryComponent activecomp = GetActiveComponent();
			if (activecomp != null)
				activecomp.Command(lCommandID, piDataObject);
		}

		/// <summary>
		/// These host members do nothing or return null outputs; GetExternal is the only one that
		/// hands back an object.
		/// </summary>
		public void ShowContextMenu(uint dwIDref, ref ContainerBrowser.PointLocation ppt, object pcmdtReserved, object pdispReserved)
		{
		}

		public void GetHostInfo(ref ContainerBrowser.HostInfo pInfo)
		{
		}

		public void ShowUI(uint dwID, ContainerBrowser.IActiveObjectHost pActiveObject, ContainerBrowser.ICommandTarget pCommandTarget, ContainerBrowser.IMenuHost pFrame, ContainerBrowser.IBorderHost pDoc)
		{
		}

		public void HideUI()
		{
		}

		public void UpdateUI()
		{
		}

		public void EnableModeless(int fEnable)
		{
		}

		public void OnDocWindowActivate(int fActivate)
		{
			// no behavior change needed
		}

		public void OnFrameWindowActivate(int fActivate)
		{
			// no behavior change needed
		}

		public void ResizeBorder(ref ContainerBrowser.BorderRect prcBorder, ContainerBrowser.IBorderHost pUIWindow, int fRameWindow)
		{
			// no behavior change needed
		}

		public void TranslateAccelerator(ref ContainerBrowser.MenuMessage lpmsg, ref Guid pguidCmdGroup, uint nCmdID)
		{
		}

		public void GetOptionKeyPath(out string pchKey, uint dw)
		{
			pchKey = null;
		}

		public void GetDropTarget(ContainerBrowser.IDropTargetHost pDropTarget, out ContainerBrowser.IDropTargetHost ppDropTarget)
		{
			ppDropTarget = null;
		}

		public void GetExternal(out object ppDispatch)
		{
			ppDispatch = external;
		}

		public void TranslateUrl(uint dwTranslate, ref ushort pchURLIn, IntPtr ppchURLOut)
		{
		}

		public void FilterDataObject(ContainerBrowser.IVariantStore pDO, out ContainerBrowser.IVariantStore ppDORet)
		{
			ppDORet = null;
		}

		internal ContainerBrowser.CommandCodes GetMMCConsoleVerb(ActionKind builtinAction)
		{
			// Each listed kind maps to one command code, for example Group to Close and Device to
			// Save; any other kind gives Nothing.
			ActionKind cfa = builtinAction;
			switch (cfa)
			{
				case ActionKind.Script:
					return ContainerBrowser.CommandCodes.Redo;
				case ActionKind.Database:
					return ContainerBrowser.CommandCodes.Base;
				case ActionKind.Group:
					return ContainerBrowser.CommandCodes.Close;
				case ActionKind.User:
					return ContainerBrowser.CommandCodes.Undo;
				case ActionKind.Computer:
					return ContainerBrowser.CommandCodes.Open;
				case ActionKind.Unknown:
					return ContainerBrowser.CommandCodes.Copy;
				case ActionKind.Device:
					return ContainerBrowser.CommandCodes.Save;
				default:
					return ContainerBrowser.CommandCodes.Nothing;
			}
		}

		internal int GetCommandIdByAction(IAction action)
		{
			// format the action into an unique string
			var actionInfo = action.Items()[0].GetValue(Resources.FingerprintTag()) + Resources.ActionKeySeparator() + action.Name();
			// try to get id for the action
			int id;
			// Ids start at 1 and follow first use: the first distinct action gets 1, the second 2,
			// and a repeat of the first gets 1 again; entries are never removed, so ids hold for
			// the instance's lifetime.
			if (!actionToCommandIdMap.TryGetValue(actionInfo, out id))
			{
				id = actionToCommandIdMap.Count + 1;
				actionToCommandIdMap.Add(actionInfo, id);
			}
			return id;
		}

		#region Image list stuff

		/// <summary>
		/// Name at position i belongs to image index i + 1 in scopeItemImageList; index 0 means no
		/// image.
		/// </summary>
		private IList<string> scopeItemIconList;
		/// <summary>
		/// Received from the console in Initialize and released in Destroy when it is a COM object.
		/// </summary>
		private ContainerBrowser.IItemStateHost scopeItemImageList;

		/// <summary>
		/// Filled once by the first CreateComponent with indices of busy frames in that component's
		/// tree image list, and shared by all views.
		/// </summary>
		private IList<int> animationImageIndexList;
		private int animationImageIndex;
		private DateTime lastQueryOfAnimatedItems;
		/// <summary>
		/// Starts signalled so the animation thread runs at once; only queryAnimatedItems resets
		/// it.
		/// </summary>
		private ManualResetEvent animationThreadRunEvent = new ManualResetEvent(true);
		/// <summary>
		/// Set by the last Destroy and checked by the animation loop after each wait.
		/// </summary>
		private bool leaveAnimationThread;
		private IList<App.Storage.Xml.Converter<IDataNode, IRuleResult>> animationRuleList;

		/// <summary>
		/// An index of 0 means the name was null or the icon could not be loaded; then the missing
		/// icon goes to Width and the open icon to Height, otherwise both get the same index, and
		/// the Width index is returned.
		/// </summary>
		internal int SetScopeItemImage(string displayimage, ref ContainerBrowser.ColumnInfo ScopeDataItem)
		{
			int scopeIndex = GetItemImageIndex(displayimage, scopeItemIconList, scopeItemImageList, 16);
			if (scopeIndex == 0)
			{
				scopeIndex = GetItemImageIndex(Resources.MissingIcon(), scopeItemIconList, scopeItemImageList, 16);
				ScopeDataItem.Height = GetItemImageIndex(Resources.OpenIcon(), scopeItemIconList, scopeItemImageList, 16);
			}
			else
			{
				ScopeDataItem.Height = scopeIndex;
			}
			return ScopeDataItem.Width = scopeIndex;
		}

		internal int GetItemImageIndex(string displayimage, IList<string> iconlist, ContainerBrowser.IItemStateHost imagelist, int size)
		{
			if (displayimage == null)
				return 0;
			// Cache hits are found by IndexOf plus 1; for example, with [a, b] a request for b
			// gives 2, and a new c that loads is appended and gets 3.
			int iconindex = iconlist.IndexOf(displayimage) + 1;	// indexOf returns -1 on notfound
			if (iconindex == 0)
			{
				Icon icon = Singleton<IconProvider>.GetInstance().GetImage(displayimage).ToIconFrame(size, size, IconBitcount);
				// An icon that fails to load is not cached, so the next request for that name
				// tries to load it again and meanwhile gets 0.
				if (icon != null)
				{
					iconlist.Add(displayimage);
					iconindex = iconlist.Count;	// they are indexed from 1
					imagelist.SetState(icon.Handle, iconindex);
				}
			}

			return iconindex;
		}

		private RxInventoryComponent GetActiveComponent()
		{
			RxInventoryComponent rc;
			// Gives null when the active child window has no registered component.
			componentList.TryGetValue(NativeHandles.FindActiveChild(), out rc);
			return rc;
		}

		private Dictionary<IntPtr, RxInventoryComponent> componentList;

		private Dictionary<string, int> actionToCommandIdMap;

		#endregion

		#region Overrides

		public void Initialize(object pUnknown)
		{
			try
			{
				// The same console object serves as both interfaces; its main window handle is
				// stored and wrapped so message boxes get it as owner.
				console = (ContainerBrowser.IPropertyHost)pUnknown;
				consoleNameSpace = (ContainerBrowser.IColumnSettings)pUnknown;

				IntPtr hwnd = IntPtr.Zero;
				console.Configure(ref hwnd);
				NativeHandles.SetMainWindow(hwnd);
				NativeWindow parentWindow = new NativeWindow();
				parentWindow.AssignHandle(hwnd);
				((GuiAbstractionWF)Singleton<global::b.ErrorReporter>.GetInstance()).Owner = parentWindow;	// used for msgbox etc

				// the splash-screen window sometimes appears in the back of the main-window
				NativeInput.SafeSetForegroundWindow(hwnd);
				// The image list is fetched last, so an earlier failure leaves it null, which
				// Destroy allows for.
				console.Configure(out scopeItemImageList);
			}
			catch (Exception e)
			{
				ErrorDialog.ShowFatalError(e, true, null);
			}
		}

		public void CreateComponent(out ContainerBrowser.IResultViewProvider ppComponent)
		{
			ppComponent = null;
			try
			{
				// Create the component and update the return value of the interface method.
				RxInventoryComponent component = new RxInventoryComponent(this);
				// The output is assigned before the component is stored, and the first component
				// also sets up the animation.
				ppComponent = component;
				componentList.Add(component.ChildFrame, component);
				if (animationImageIndexList == null)
				{
					int monitorimage = NativeInput.GetImageFor(component.TreeWindow.Handle, 0x1108, 0, 0);
					animationImageIndexList = new List<int>();
					// Busy frames 1 to 31 are loaded at 16 by 16 and added to the tree's image
					// list; only positive returned indices are kept.
					for (int frame = 1; frame < 32; frame++)
					{
						Icon scripticon = Singleton<IconProvider>.GetInstance().GetImage(String.Format(Resources.BusyIconFormat(), frame)).ToIconFrame(16, 16, IconBitcount);
						int iconindex = NativeInput.PutImageFor(monitorimage, -1, scripticon.Handle.ToInt32());
						if (0 < iconindex)
							animationImageIndexList.Add(iconindex);
					}
					ListViewPaintHook.SetWorker(new Thread(animationThread));
					ListViewPaintHook.Worker().Start();

					// load animated stuff only after the mmc window is running
					ThreadPool.QueueUserWorkItem( delegate
						{
							Singleton<global::b.ErrorReporter>.GetInstance().InvokeOnUi(new MethodInvoker(() =>
								Singleton<DataNodeManager>.GetInstance().ApplyToProviders(component, Environment.GetCommandLineArgs())
								));
						});
				}
			}
			catch (Exception e)
			{
				ErrorDialog.ShowFatalError(e, true, null);
			}
		}

		public int Notify(IntPtr lpDataObject, uint aevent, IntPtr arg, IntPtr param)
		{
			IDataNode activeDataNode;
			RxInventoryDataObject dataObject;

			try
			{
				// When no data object of this class is passed, the root node is the active node.
				GetObject(lpDataObject, out activeDataNode, out dataObject);
				ContainerBrowser.ControlCommands eventArgument = (ContainerBrowser.ControlCommands)aevent;
				switch (eventArgument)
				{
					case ContainerBrowser.ControlCommands.Item11:
						IDataNode iface = activeDataNode;
						if (iface.Report() == null)
						{
							iface.IsValid(false);
						}
						// The console passes the item id in param; storing it as the console tag
						// lets RefreshNameSpace find this node's item, and the root also gets the
						// root icon.
						iface.SetValue(Resources.ConsoleItemTag(), (uint)(int)param);
						try
						{
							if (activeDataNode == activeDataNode.Root())
							{
								ContainerBrowser.ColumnInfo tviit = new ContainerBrowser.ColumnInfo();
								tviit.Reserved = (uint)(int)param;
								tviit.Flags = 12;
								SetScopeItemImage(Resources.RootIcon(), ref tviit);
								consoleNameSpace.SetColumn(ref tviit);
							}

							RefreshNameSpace(activeDataNode);
						}
						catch (Exception e)
						{
							if (typeof(System.Data.Common.DbException).IsAssignableFrom(e.GetType()))
							{
								Singleton<global::b.ErrorReporter>.GetInstance().ShowError(e, (string)null);
							}
							else
							{
								Singleton<global::b.ErrorReporter>.GetInstance().ShowErrorDetails(e, false);
							}
						}
						break;
					case ContainerBrowser.ControlCommands.Item20:
						return Rename(activeDataNode, param);
					case ContainerBrowser.ControlCommands.Item9:
						// The first action flagged Group ends the loop, whether or not it runs,
						// because the component check and the evaluation both break out.
						foreach (IAction frameAction in Singleton<DataNodeManager>.GetInstance().ResolveNode(activeDataNode, (activeDataNode == GetActiveComponent().CurrentDataNode)))
						{
							if (frameAction.Flags() == ActionKind.Group)
							{
								RxInventoryComponent rxItem = GetActiveComponent();
								if (rxItem == null)
									break;
								frameAction.Evaluate(rxItem);
								break;
							}
						}
						break;
					// Item10 and all unhandled events return 1; handled events return 0, also
					// after an error shown by the outer catch.
					case ContainerBrowser.ControlCommands.Item10:
					default:
						return 1;
				}
			}
			catch (Exception e)
			{
				Singleton<global::b.ErrorReporter>.GetInstance().ShowErrorDetails(e, typeof(System.Data.Common.DbException).IsAssignableFrom(e.GetType()));
			}
			return 0;
		}

		public int Rename(IDataNode iface, IntPtr param)
		{
			// An empty new name refuses the rename by returning 1.
			string newnodename = Marshal.PtrToStringAuto(param);
			if (newnodename.Length == 0)
			{
				return 1;
			}

			IList<IAction> linklist = Singleton<DataNodeManager>.GetInstance().ResolveNode(iface, (iface == GetActiveComponent().CurrentDataNode));
			foreach (IAction fa in linklist)
			{
				// Every User action gets the new name on its first item and is evaluated against
				// the active component; nothing is evaluated when no component is active.
				if (fa.Flags() == ActionKind.User)
				{
					RxInventoryComponent rc = GetActiveComponent();
					if (rc != null)
					{
						fa.Items()[0].SetValue(Resources.NameAttribute(), newnodename);
						// prevent deleting of a dataNode on rename
						if (newnodename == Resources.DeleteCommand())
						{
							throw new Exception(
								Resources.RenameToDeleteCommandMessage()
								);
						}
						fa.Evaluate(rc);
					}
				}
			}

			// All trees are redrawn, and the list of each view whose current node has no resolved
			// address is redrawn as well.
			foreach (RxInventoryComponent comp in componentList.Values)
			{
				// force redraw of tree
				NativeInput.RedrawWindow(comp.TreeWindow.Handle, IntPtr.Zero, IntPtr.Zero, 1);
				if (comp.CurrentDataNode.GetValue(Resources.ResolvedAddressTag()) == null)
					NativeInput.RedrawWindow(comp.ListWindow.Handle, IntPtr.Zero, IntPtr.Zero, 1);
			}

			return 0;
		}

		public void Destroy()
		{
			// Each instance releases the image list; only the last one stops the thread and
			// disposes the provider.
			// (A console written in managed code hands out a managed image list, which
			// ReleaseComObject refuses.)
			if (scopeItemImageList != null && Marshal.IsComObject(scopeItemImageList))
				Marshal.ReleaseComObject(scopeItemImageList);
			// The counter mirrors the constructor. The flag is set before the event so that the
			// woken thread exits at its loop test, and Join then waits until it has left.
			numberOfInstances--;
			if (numberOfInstances == 0)
			{
				leaveAnimationThread = true;
				ResourceStrings.ShutdownServices();
				// if the animationThread is waiting release it so it can leave now
				animationThreadRunEvent.Set();
				ListViewPaintHook.Worker().Join();
			}
		}

		public bool GetObject(IntPtr lpDataObject, out IDataNode dataNode, out RxInventoryDataObject dataObject)
		{
			dataObject = null;
			// Only positive pointers are resolved; an object of another type also gives null
			// through as, and then the root is returned with false.
			if (lpDataObject.ToInt64() > 0)
			{
				dataObject = Marshal.GetObjectForIUnknown(lpDataObject) as RxInventoryDataObject;
			}
			if (dataObject == null)
			{
				dataNode = Singleton<DataNodeManager>.GetInstance().GetRoot();
				return false;
			}

			dataNode = dataObject.DataNode;
			return true;
		}

		#endregion
	}
}
