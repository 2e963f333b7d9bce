/*
 * Implements the ErrorReporter service for Windows Forms, covering dialogs, messages, file
 * pickers, image lists, clipboard, UI-thread marshalling, unhandled-exception hooks and the
 * localizing of control trees. Register builds one instance and installs it as the
 * Singleton<ErrorReporter> factory. The hidden invoker control is created by the constructor on
 * the constructing thread, and InvokeOnUi posts work through it. Shutdown clears the invoker and
 * then pumps messages until the pending-invoke counter falls to zero. Translate passes text
 * through the StringLocalizer singleton, and Owner, when set, parents the form dialogs, file
 * dialogs and message boxes shown here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using App.Filtering;
using App.Grid;
using b;
using DataAccess;
using Sql;
using Reporting;
using ComponentFactory.Krypton.Toolkit;
using Expressions;
using App.Storage.Xml;

namespace Renlaza.FXWF
{
	public class GuiAbstractionWF : ErrorReporter
	{
		#region Fields

		/// <summary>
		/// Hidden control whose handle binds BeginInvoke calls to the thread that created it; once
		/// Shutdown sets it to null, InvokeOnUi does nothing.
		/// </summary>
		private Control invoker;
		/// <summary>
		/// Count of BeginInvoke calls in progress, changed only through Interlocked; Shutdown waits
		/// for it to reach zero.
		/// </summary>
		private int pendingInvokes;
		/// <summary>
		/// The two handlers are kept so that a later SetUnhandledErrorHandler call can unsubscribe
		/// the exact delegates it added.
		/// </summary>
		private UnhandledExceptionEventHandler domainExceptionHandler;
		private ThreadExceptionEventHandler threadExceptionHandler;
		private PaletteSelector viewState;
		private IWin32Window owner;

		#endregion Fields

		#region Constructors

		public GuiAbstractionWF()
		{
			if (invoker == null)
			{
				// CreateControl forces the window handle into being on the calling thread, so
				// every delegate later posted through InvokeOnUi runs on that thread.
				invoker = new Control();
				invoker.CreateControl(); // handle is required for Invoke( to work right!
			}
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Created on first read, and the same instance is returned from then on.
		/// </summary>
		public PaletteSelector ViewState
		{
			get
			{
				if (this.viewState == null)
				{
					this.viewState = new PaletteSelector();
				}
				return this.viewState;
			}
		}

		/// <summary>
		/// When null, the dialogs below are shown without an explicit owner window.
		/// </summary>
		public IWin32Window Owner
		{
			get
			{
				return this.owner;
			}
			set
			{
				this.owner = value;
			}
		}
		#endregion Properties
		#region Methods

		public override IDialogHost CreateProgress()
		{
			return new ProgressDialog(null);
		}

		public override void ShowError(Exception exception, string source)
		{
			ErrorDialog.ShowErrorWithSource(exception, source, null);
		}

		public override void ShowErrorDetails(Exception exception, bool fatal)
		{
			ErrorDialog.ShowFatalError(exception, fatal, null);
		}

		public override object CreateWindow(string name)
		{
			Type formType = null;
			// Scans the types of every loaded assembly for a RegisteredNameAttribute for which
			// NameComparer.A(attribute value, name) is true; break leaves only the inner loop, so
			// a match in a later assembly replaces an earlier one.
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types = assembly.GetTypes();
				foreach (Type type in types) {
					RegisteredNameAttribute formattributeAttribute = (RegisteredNameAttribute)Attribute.GetCustomAttribute(type, typeof(RegisteredNameAttribute));
					if (formattributeAttribute != null && NameComparer.A(formattributeAttribute.A(), name)) {
						formType = type;
						break;
					}
				}
			}
			// Throws when no loaded type carries a matching registered name; the type found must
			// have a parameterless constructor. It was cast to Form here, which refused the
			// registered panels (user controls) the snap-in's container control asks for by name.
			if (formType == null)
				throw new Exception(string.Format(StringTable.GetString140(), name));
			// The result is returned as object; ShowFormDialog casts it to Form, so a registered
			// user control cannot be passed there.
			var form = Activator.CreateInstance(formType);
			return form;
		}

		public override DialogResult ShowFormDialog(object window)
		{
			// Throws InvalidCastException when window is not a Form.
			var form = (Form)window;
			return form.ShowDialog(this.Owner);
		}

		public override void InvokeOnUi(Delegate method, params object[] args)
		{
			// Posts asynchronously and returns at once; the call is dropped without error when the
			// invoker is gone or has no handle.
			if (this.invoker != null && this.invoker.IsHandleCreated)
			{
				// The counter covers only the BeginInvoke call itself, not the later run of the
				// delegate on the UI thread.
				Interlocked.Increment(ref this.pendingInvokes);
				try
				{
					this.invoker.BeginInvoke(method, args);
				}
				catch { throw; }
				finally
				{
					Interlocked.Decrement(ref this.pendingInvokes);
				}
			}
		}

		public override void Shutdown()
		{
			// Clearing the invoker first makes any new InvokeOnUi call return at once; the loop
			// then pumps the calling thread's message queue until every BeginInvoke still in
			// progress has finished.
			this.invoker = null;
			while (this.pendingInvokes > 0)
			{
				Application.DoEvents();
			}
		}

		public void LocalizeComponent(Component component)
		{
			// Chooses a branch by the short type name; any Form or RowDragGrid is first given the
			// name that the Form branch or the grid branch tests, so subclasses of those types
			// still get translated.
			string fqtn = component.GetType().Name;
			if (component is Form) {
				fqtn = StringTable.GetString141();
			} else if (component is RowDragGrid)
				fqtn = StringTable.GetString142();
			if (fqtn == StringTable.GetString143())
			{
				var dt = (KryptonDateTimePicker)(object)component;
				dt.CalendarTodayText = Translate(dt.CalendarTodayText);
			}
			else if (fqtn == StringTable.GetString144())
			{
				var header = (KryptonHeader)(object)component;
				header.Text = Translate(((Control)(KryptonHeader)(object)component).Text);
				header.Values.Description = Translate(((KryptonHeader)(object)component).Values.Description);
				// Button specs are not in Controls, so the header recurses into them explicitly,
				// and they reach the ButtonSpecAny branch below.
				foreach (var btn in (ButtonSpecCollection<ButtonSpecAny>)header.ButtonSpecs)
				{
					LocalizeComponent(btn);
				}
			}
			else if (fqtn == StringTable.GetString145())
			{
				((KryptonHeaderGroup)(object)component).ValuesPrimary.Heading = Translate(((KryptonHeaderGroup)(object)component).ValuesPrimary.Heading);
				((KryptonHeaderGroup)(object)component).ValuesPrimary.Description = Translate(((KryptonHeaderGroup)(object)component).ValuesPrimary.Description);
				((KryptonHeaderGroup)(object)component).ValuesSecondary.Heading = Translate(((KryptonHeaderGroup)(object)component).ValuesSecondary.Heading);
				((KryptonHeaderGroup)(object)component).ValuesSecondary.Description = Translate(((KryptonHeaderGroup)(object)component).ValuesSecondary.Description);
			}
			else if (fqtn == StringTable.GetString146() || fqtn == StringTable.GetString147())
			{
				((KryptonLabel)(object)component).Text = Translate(((KryptonLabel)(object)component).Text);
			}
			else if (fqtn == StringTable.GetString148() || fqtn == StringTable.GetString149())
			{
				((Label)(object)component).Text = Translate(((Label)(object)component).Text);
			}
			else if (fqtn == StringTable.GetString142() || fqtn == StringTable.GetString150() || fqtn == StringTable.GetString151())
			{
				// Only column header texts and tooltips are translated, not cell contents.
				DataGridView gridView = (DataGridView)(object)component;
				foreach (DataGridViewColumn column in gridView.Columns)
				{
					column.HeaderText = Translate(column.HeaderText);
					column.ToolTipText = Translate(column.ToolTipText);
				}
			}
			else if (fqtn == StringTable.GetString152())
			{
				var toolStrip = (ToolStrip)(object)component;
				// Only the strip's direct items are translated, so the items of nested drop-downs
				// keep their text.
				foreach (ToolStripItem sui in toolStrip.Items)
				{
					sui.Text = Translate(sui.Text);
					sui.ToolTipText = Translate(sui.ToolTipText);
				}
			}
			else if (fqtn == StringTable.GetString153())
			{
				((KryptonCheckBox)(object)component).Text = Translate(((KryptonCheckBox)(object)component).Text);
			}
			else if (fqtn == StringTable.GetString154())
			{
				((CheckBox)(object)component).Text = Translate(((CheckBox)(object)component).Text);
			}
			else if (fqtn == StringTable.GetString155())
			{
				var groupBox = (GroupBox)(object)component;
				groupBox.Text = Translate(groupBox.Text);
			}
			else if (fqtn == StringTable.GetString141())
			{
				var form = (Form)(object)component;
				form.Text = Translate(form.Text);
			}
			else if (fqtn == StringTable.GetString156())
			{
				((KryptonRadioButton)(object)component).Text = Translate(((KryptonRadioButton)(object)component).Text);
			}
			else if (fqtn == StringTable.GetString157() || fqtn == StringTable.GetString158())
			{
				((KryptonButton)(object)component).Text = Translate(((KryptonButton)(object)component).Text);
			}
			else if (fqtn == StringTable.GetString159() || fqtn == StringTable.GetString160())
			{
				var button = (ButtonBase)(object)component;
				button.Text = Translate(button.Text);
			}
			else if (fqtn == StringTable.GetString161() || fqtn == StringTable.GetString162())
			{
				var fileDialog = (FileDialog)(object)component;
				fileDialog.Title = Translate(fileDialog.Title);
				// The whole filter string goes through Translate, including its pattern parts.
				fileDialog.Filter = Translate(fileDialog.Filter);
			}
			else if (fqtn == StringTable.GetString163())
			{
				var tab = (TabPage)(object)component;
				tab.Text = Translate(tab.Text);
			}
			else if (fqtn == StringTable.GetString164())
			{
				var btnSpec = (ButtonSpecAny)(object)component;
				btnSpec.Text = Translate(btnSpec.Text);
				btnSpec.ToolTipBody = Translate(btnSpec.ToolTipBody);
			}
			// This runs whichever branch matched or even if none did: a control's context menu
			// item texts (not tooltips) are translated, and each child is localized recursively.
			var control = component as Control;
			if (control != null)
			{
				if (control.ContextMenuStrip != null)
					foreach (ToolStripItem sui in control.ContextMenuStrip.Items)
					{
						sui.Text = Translate(sui.Text);
					}
				foreach (Control child in control.Controls)
				{
					LocalizeComponent(child);
				}
			}
		}

		public override object CreateImageList(ImageStore options, IEnumerable<string> keys, int width, int height)
		{
			var list = new ImageList();
			list.ImageSize = new Size(width, height);
				// GetColorDepth returns only 4, 8, 16, 24 or 32, which match the numeric values of
				// the ColorDepth members, so the cast is direct.
				list.ColorDepth = (ColorDepth)GetColorDepth();
			foreach (string key in keys)
				list.Images.Add(key, options.GetImage(key).ToBitmap2(width, height));
			// Reading Handle makes the native image list get created now, on the calling thread;
			// the value itself is not used.
			IntPtr intPtr = list.Handle;
			return list;
		}

		public override DialogResult ShowFileDialog(ref string fileName, string filter, string defaultExtension, bool save)
		{
			// The scope is disposed in finally, whichever branch returns or throws.
			var cursor = new WaitCursorScope(Cursors.Default);
			try	{
				if (save) {
					SaveFileDialog saveFileDialog = new SaveFileDialog();
					saveFileDialog.AddExtension = true;
					saveFileDialog.CheckPathExists = true;
					saveFileDialog.DefaultExt = defaultExtension;
					// Only the save dialog is seeded with the incoming fileName; the open dialog
					// takes its DefaultExt from StringTable rather than from defaultExtension.
					saveFileDialog.FileName = fileName;
					saveFileDialog.Filter = filter;
					saveFileDialog.OverwritePrompt = true;
					var result = saveFileDialog.ShowDialog(this.Owner);
					// fileName is overwritten with the dialog's value even when the user cancels,
					// so callers should check the result first.
					fileName = saveFileDialog.FileName;
					return result;
				} else {
					OpenFileDialog openFileDialog = new OpenFileDialog();
					openFileDialog.AddExtension = true;
					openFileDialog.CheckFileExists = true;
					openFileDialog.DefaultExt = StringTable.GetString165();
					openFileDialog.Filter = filter;
					var result = openFileDialog.ShowDialog(this.Owner);
					fileName = openFileDialog.FileName;
					return result;
				}
			} finally {
				if (cursor != null) {
					((IDisposable)cursor).Dispose();
				}
			}
		}

		public override IDisposable CreateBusyCursor()
		{
			return new WaitCursorScope();
		}

		public override DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return this.ShowMessage(text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
		}

		public override DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton options)
		{
			// Only the text and caption are translated; the default button defaults to Button1 in
			// the shorter overload.
			return MessageBox.Show(this.Owner, Translate(text), Translate(caption), buttons, icon, options);
		}

		public override void SetClipboardText(string text)
		{
			Clipboard.SetText(text);
		}

		public override Keys GetModifierKeys()
		{
			return Control.ModifierKeys;
		}

		[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
		public override void SetUnhandledErrorHandler(Action<Exception> handler)
		{
			// Removing the previous pair first means repeated calls replace the handlers rather
			// than stacking them, and a null handler just uninstalls them.
			if (this.domainExceptionHandler != null)
			{
				AppDomain.CurrentDomain.UnhandledException -= this.domainExceptionHandler;
				this.domainExceptionHandler = null;
			}
			if (this.threadExceptionHandler != null)
			{
				Application.ThreadException -= this.threadExceptionHandler;
				this.threadExceptionHandler = null;
			}
			if (handler != null)
			{
				this.domainExceptionHandler = delegate(object o, UnhandledExceptionEventArgs e)
				{
					// ExceptionObject is cast to Exception, so a thrown object that is not an
					// Exception throws InvalidCastException inside this handler.
					handler((Exception)e.ExceptionObject);
				};
				AppDomain.CurrentDomain.UnhandledException += this.domainExceptionHandler;
				// Application.ThreadException reports exceptions from Windows Forms message loops,
				// while the AppDomain event covers exceptions left unhandled on other threads.
				this.threadExceptionHandler = delegate(object o, ThreadExceptionEventArgs e)
				{
					handler(e.Exception);
				};
				Application.ThreadException += this.threadExceptionHandler;
			}
		}

		public static void ConfigureLookup(LookupColumn column, Type type)
		{
			if (column == null)
			{
				throw new ArgumentNullException(StringTable.GetString166());
			}
			// Fills the lookup column from EnumOption.GetOptions for the given type, using
			// EnumOption's value and display property names as the member bindings.
			column.DataSource = EnumOption.GetOptions(type, null);
			column.ValueMember = EnumOption.ValuePropertyName;
			column.DisplayMember = EnumOption.DisplayStringPropertyName;
		}

		private static string Translate(string text, params object[] args)
		{
			// Callers in this class pass no args, so text goes to the localizer as it stands.
			return Singleton<StringLocalizer>.GetInstance().Translate(text, args);
		}

		public static int GetColorDepth()
		{
			// Takes the highest BitsPerPixel over all screens, and 32 when none report a depth,
			// then moves it to the next step strictly above: 15 becomes 16, 16 becomes 24, and 24
			// or 32 becomes 32.
			int depth = 0;
			Screen[] allScreens = Screen.AllScreens;
			int i = 0;
			while (i < allScreens.Length)
			{
				Screen screen = allScreens[i];
				depth = Math.Max(depth, screen.BitsPerPixel);
				i++;
			}
			if (depth == 0)
			{
				depth = 32;
			}
			if (depth < 4)
			{
				depth = 4;
			}
			else if (depth < 8)
			{
				depth = 8;
			}
			else if (depth < 16)
			{
				depth = 16;
			}
			else if (depth < 24)
			{
				depth = 24;
			}
			else
			{
				depth = 32;
			}
			return depth;
		}

		public override string GetAppName()
		{
			return NativeMethods.A(NativeMethods.ResourceKey.tc);
		}
		public override string GetCompanyName()
		{
			return NativeMethods.A(NativeMethods.ResourceKey.tD);
		}

		/// <summary>
		/// Makes a GuiAbstractionWF the program's UI service (Singleton&lt;ErrorReporter&gt;), together
		/// with the user settings its palette selector keeps. Call it once at start-up on the UI
		/// thread: the service's invoker control is created on the thread that constructs it.
		/// </summary>
		public static GuiAbstractionWF Register()
		{
			// Each call makes a new service, and the factory closes over that one instance, so the
			// factory returns it every time it runs.
			GuiAbstractionWF service = new GuiAbstractionWF();
			Singleton<ErrorReporter>.Reset();
			Singleton<ErrorReporter>.SetFactory(() => service);
			// This factory builds a new SettingsKeys each time it is invoked.
			Singleton<SettingsKeys>.SetFactory(() => new SettingsKeys());
			return service;
		}
		#endregion Methods
	}
}
