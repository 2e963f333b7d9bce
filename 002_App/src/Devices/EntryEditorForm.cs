/*
 * Edits one command menu entry in a modal WinForms dialog built from Krypton controls. OnFormLoad
 * copies the label, command, arguments, icon key and separator flag of Entry into the controls, so
 * Entry must be assigned before the form is shown. Edits to the path box drive the browse button
 * state, whether arguments may be typed, and an automatic icon. The iconName field is shared by
 * the icon handlers and TryApply. TryApply validates the controls and writes them into a
 * CommandItem. Accept applies it to Entry and closes with OK; the create and save links apply it
 * to a fresh item and hand that, with Scope, to EntryService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

using App.Bootstrap;
using App.Catalog;
using App.DeviceTree;
using App.Filtering;
using App.Storage.Xml;
using b;
using Expressions;
using Mapping;
using Reporting;
using Sql;
using CatalogItem = App.Catalog.ColumnDefinition;
using CommandContext = App.Import.RuleNode;
using CommandItem = App.DeviceTree.ActionItem;
using EntryService = App.DeviceTree.DeviceTreeCommands;
using GuiHost = b.ErrorReporter;
using ImageOpenDialog = App.Filtering.ShellPathDialog;
using ItemInfo = App.Catalog.GroupDefinition;
using ItemTree = App.Filtering.TreeDropDown;
using LayoutPanel = App.Filtering.BufferedTableLayoutPanel;

namespace App.Devices
{
    /// <summary>
    /// Diálogo de configuración de menús.
    /// </summary>
    public class EntryEditorForm : Form
    {
        /// <summary>
        /// Nombre del icono.
        /// </summary>
        private string iconName;

        /// <summary>
        /// Contenedor de componentes.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Holds three rows in order: the content panel, a 2-pixel separator panel and the footer
        /// with the accept and cancel buttons.
        /// </summary>
        private LayoutPanel mainLayout;
        private KryptonPanel contentPanel;
        private LayoutPanel groupsLayout;
        private KryptonHeaderGroup commandGroup;
        private ButtonSpecHeaderGroup commandGroupButton;
        private KryptonPanel separatorPanel;
        private KryptonPanel footerPanel;
        private LayoutPanel footerLayout;
        private KryptonButton acceptButton;
        private KryptonButton cancelButton;
        private LayoutPanel commandLayout;
        /// <summary>
        /// Its text becomes Label on apply; an empty box makes TryApply refuse.
        /// </summary>
        private KryptonTextBox nameTextBox;
        private KryptonLabel nameLabel;
        private KryptonLabel pathLabel;
        /// <summary>
        /// Its TextChanged handler reacts to every change, including the one made by OnFormLoad.
        /// </summary>
        private KryptonTextBox pathTextBox;
        private ButtonSpecAny browseButton;
        /// <summary>
        /// Disabled and cleared by OnPathTextChanged when the path matches the GetString91 glob
        /// pattern; OnAddItemClick inserts column names into it.
        /// </summary>
        private KryptonTextBox argumentsTextBox;
        private KryptonLabel argumentsLabel;
        private KryptonPanel auxPanel;
        private LayoutPanel auxLayout;
        private KryptonHeaderGroup parentGroup;
        private ButtonSpecHeaderGroup parentGroupButton;
        private LayoutPanel parentLayout;
        private KryptonTextBox parentPathTextBox;
        private ButtonSpecAny parentPathButton;
        private KryptonTextBox parentNameTextBox;
        private KryptonLabel parentNameLabel;
        private KryptonLabel parentPathLabel;
        private KryptonTextBox parentDescriptionTextBox;
        private KryptonLabel parentDescriptionLabel;
        private KryptonHeaderGroup infoGroup;
        private ButtonSpecHeaderGroup infoGroupButton;
        private LayoutPanel infoLayout;
        private KryptonLabel originalNameCaption;
        private KryptonLabel pathCaption;
        private KryptonLabel originalNameValue;
        private KryptonLabel pathValue;

        /// <summary>
        /// Diálogo de archivos.
        /// </summary>
        private OpenFileDialog openFileDialog;

        /// <summary>
        /// Diálogo de icono.
        /// </summary>
        private ImageOpenDialog iconDialog;

        /// <summary>
        /// Lays out the icon preview and the change-icon link side by side in the command group.
        /// </summary>
        private FlowLayoutPanel iconPanel;

        /// <summary>
        /// Imagen seleccionada.
        /// </summary>
        private PictureBox iconPictureBox;

        private KryptonLabel iconLabel;
        private KryptonLabel diskSizeCaption;
        private KryptonLabel versionCaption;
        private KryptonLabel sizeCaption;
        private KryptonLabel createdCaption;
        private KryptonLabel accessedCaption;
        private KryptonLabel writtenCaption;
        private KryptonLabel versionValue;
        private KryptonLabel sizeValue;
        private KryptonLabel createdValue;
        private KryptonLabel accessedValue;
        private KryptonLabel writtenValue;
        private KryptonLabel diskSizeValue;
        private KryptonLinkLabel changeIconLink;
        /// <summary>
        /// Maps to IsSeparator on the edited item, both when loading and when applying.
        /// </summary>
        private KryptonCheckBox interfaceCheckBox;
        private KryptonLinkLabel addItemLink;
        private KryptonLabel actionsLabel;
        private FlowLayoutPanel actionsPanel;
        private KryptonLinkLabel createLink;
        private KryptonLinkLabel saveLink;
        /// <summary>
        /// Backing field for Entry. OnFormLoad reads it without a null check, and OnAcceptClick
        /// writes the dialog values into it only after TryApply succeeds.
        /// </summary>
        private CommandItem entry;
        /// <summary>
        /// Backing field for Scope, which the create and save links pass to
        /// EntryService.ResolveCommandLines together with a newly built item.
        /// </summary>
        private CommandContext scope;

        /// <summary>
        /// Constructor.
        /// </summary>
        public EntryEditorForm()
        {
            // Inicializar los componentes.
            this.InitializeComponent();
            // Agregar componentes de diseño al contenedor.
            ((Renlaza.FXWF.GuiAbstractionWF)Singleton<GuiHost>.GetInstance()).LocalizeComponent((Component)this);
        }

        /// <summary>
        /// Configuración actual.
        /// </summary>
        public CommandItem Entry
        {
            get { return entry; }
            set { entry = value; }
        }

        /// <summary>
        /// Contexto del comando.
        /// </summary>
        public CommandContext Scope
        {
            get { return scope; }
            set { scope = value; }
        }

        /// <summary>
        /// Evento de abrir el diálogo.
        /// </summary>
        private void OnFormLoad(object f, System.EventArgs g)
        {
            // Mostrar los datos.
            this.nameTextBox.Text = this.Entry.Label;
            // Setting the path fires OnPathTextChanged, which may pick an automatic icon and may
            // clear the arguments box, so the next two lines must run after this one.
            this.pathTextBox.Text = this.Entry.Command;
            // Refills the arguments even if OnPathTextChanged just cleared and disabled the box;
            // the box stays disabled.
            this.argumentsTextBox.Text = this.Entry.Arguments;
            // Runs after the path is set so that the stored icon key overrides any automatic icon
            // chosen by OnPathTextChanged.
            this.SetIconKey(this.Entry.Icon);

            // Si el icono es un recurso personalizado impedir cambiar.
            if (this.Entry.Icon != null && !this.Entry.Icon.StartsWith(StringTable.GetString83()))
            {
                // Only keys carrying the GetString83 prefix are in the file-plus-index form that
                // ParseIconKey reads, so other keys cannot be edited through the icon dialog.
                this.changeIconLink.Enabled = false;
            }

            // Mostrar si es un componente de interfaz.
            this.interfaceCheckBox.Checked = this.Entry.IsSeparator;
        }

        /// <summary>
        /// Evento de aceptar.
        /// </summary>
        private void OnAcceptClick(object f, System.EventArgs g)
        {
            // Validarlo y Crear el archivo.
            if (TryApply(this.Entry))
            {
                // Cerrar.
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Evento de cancelar.
        /// </summary>
        private void OnCancelClick(object f, System.EventArgs g)
        {
            // Cerrar.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Evento de buscar ruta de ejecutable.
        /// </summary>
        private void OnBrowseClick(object f, System.EventArgs g)
        {
            try
            {
                // Picks the dialog's starting file name: the typed path if that file exists, else
                // its directory; an empty box falls back to GetString16.
                if (this.pathTextBox.Text.Length > 0)
                {
                    if (File.Exists(this.pathTextBox.Text.Trim()))
                    {
                        this.openFileDialog.FileName = this.pathTextBox.Text.Trim();
                    }
                    else
                    {
                        // Path.GetDirectoryName throws on some malformed paths; the catch below
                        // reports that through GuiHost.
                        this.openFileDialog.FileName = Path.GetDirectoryName(this.pathTextBox.Text.Trim());
                    }
                }
                else
                {
                    this.openFileDialog.FileName = StringTable.GetString16();
                }
                // Mostrar sólo los archivos con soporte.
                this.openFileDialog.Filter = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString84(), new object[0]);
                // The filter is translated by StringLocalizer before it is shown.
                if (this.openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string arg = this.openFileDialog.FileName;
                    // Reemplazar variables.
                    if (Path.IsPathRooted(arg))
                    {
                        // Archivos comunes.
                        foreach (string commonPath in DataStore.GetProgramFolders())
                        {
                            // Replaces only the first matching program folder prefix. For example,
                            // a 40-character path under a folder of 16 characters keeps its last
                            // 24 characters after the GetString85 text.
                            if (arg.StartsWith(commonPath))
                            {
                                arg = StringTable.GetString85() + arg.Substring(commonPath.Length);
                                break;
                            }
                        }
                        // A second replacement checks the environment variable named by
                        // GetString86 and swaps a matching prefix for GetString87; it is skipped
                        // when the variable is unset or empty.
                        string fileName = Environment.GetEnvironmentVariable(StringTable.GetString86());
                        if (!string.IsNullOrEmpty(fileName) && arg.StartsWith(fileName))
                        {
                            arg = StringTable.GetString87() + arg.Substring(fileName.Length);
                        }
                    }
                    // Assigning the text raises OnPathTextChanged, which refreshes the buttons,
                    // the arguments box and the icon.
                    this.pathTextBox.Text = arg;
                }
            }
            catch (Exception e)
            {
                // Any failure in the browse flow is reported and leaves the path box unchanged.
                Singleton<GuiHost>.GetInstance().A(e, StringTable.GetString88());
            }
        }

        /// <summary>
        /// Cambió de ruta de ejecutable.
        /// </summary>
        private void OnPathTextChanged(object f, System.EventArgs g)
        {
            string value = this.pathTextBox.Text.Trim();
            // Container makes the browse button follow the text box's own enabled state; any other
            // path turns it off.
            if (value.StartsWith(StringTable.GetString89()) && value.EndsWith(StringTable.GetString90()))
            {
                this.browseButton.Enabled = ButtonEnabled.Container;
            }
            else
            {
                this.browseButton.Enabled = ButtonEnabled.False;
            }
            // Permitir escribir únicamente si no es ejecutable.
            if (Helpers.MatchGlobPattern(value, StringTable.GetString91()))
            {
                // A path matching the GetString91 pattern takes no arguments, so the box is
                // cleared and locked. The early return also skips the automatic icon.
                this.argumentsTextBox.Text = StringTable.GetString16();
                this.argumentsTextBox.Enabled = false;
                return;
            }
            this.argumentsTextBox.Enabled = true;
            // Asignar el icono del archivo.
            if (this.iconName == null || this.iconName == StringTable.GetString92())
            {
                // The icon follows the path only while no icon is chosen or the current key equals
                // GetString92, so an icon picked by hand is not replaced by typing.
                this.SetIcon(this.pathTextBox.Text.Trim(), 0);
            }
        }

        /// <summary>
        /// Evento de cambiar icono.
        /// </summary>
        private void OnChangeIconClick(object f, System.EventArgs g)
        {
            int offset;
            // A key that ParseIconKey cannot read, including a null key, opens the dialog at
            // GetString93 with index 0.
            string text = EntryEditorForm.ParseIconKey(this.iconName, out offset);
            // Inicial.
            if (text == null)
            {
                text = StringTable.GetString93();
                offset = 0;
            }
            // Cambiar icono.
            this.iconDialog.SelectedPath = text;
            this.iconDialog.SelectedIconIndex = offset;
            // On OK the choice goes through SetIcon, which ignores it unless ImageStore holds that
            // file and index.
            if (this.iconDialog.ShowDialog() == DialogResult.OK)
            {
                // Asignar el icono del archivo.
                this.SetIcon(this.iconDialog.SelectedPath, this.iconDialog.SelectedIconIndex);
            }
        }

        /// <summary>
        /// Asignar el icono de un archivo.
        /// </summary>
        private void SetIcon(string value, int icon)
        {
            // A null or empty path shows the GetString94 image and clears iconName, so TryApply
            // stores a null Icon.
            if (value == null || value.Length == 0)
            {
                this.iconPictureBox.Image = Singleton<ImageStore>.GetInstance().GetImage(StringTable.GetString94()).ToBitmap2(32, 32);
                this.iconName = null;
            }
            else
            {
                // The key is the GetString83 prefix, the path, the GetString95 separator and the
                // index. If ImageStore lacks that key, both the picture and iconName keep their
                // previous values.
                if (Singleton<ImageStore>.GetInstance().ContainsImage(StringTable.GetString83() + value + StringTable.GetString95() + icon))
                {
                    this.iconName = StringTable.GetString83() + value + StringTable.GetString95() + icon;
                    this.iconPictureBox.Image = Singleton<ImageStore>.GetInstance().GetImage(this.iconName).ToBitmap2(32, 32);
                }
            }
        }

        /// <summary>
        /// Asignar el icono.
        /// </summary>
        private void SetIconKey(string icon)
        {
            this.iconName = icon;
            // Unlike SetIcon, this assigns the key without a ContainsImage check.
            this.iconPictureBox.Image = Singleton<ImageStore>.GetInstance().GetImage(icon).ToBitmap2(32, 32);
        }

        /// <summary>
        /// Crear el comando con sus parametros.
        /// </summary>
        private bool TryApply(CommandItem config)
        {
            // Validar valores ingresados.
            if (this.nameTextBox.Text.Length == 0 || this.pathTextBox.Text.Trim().Length == 0 || ((!this.pathTextBox.Text.StartsWith(StringTable.GetString89()) || !this.pathTextBox.Text.EndsWith(StringTable.GetString90())) && this.argumentsTextBox.Text.Length == 0))
            {
                // Mostrar mensaje.
                Singleton<GuiHost>.GetInstance().A(StringTable.GetString96(), StringTable.GetString88(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Reached when the name is empty, the trimmed path is empty, or arguments are
                // empty while the untrimmed path is not wrapped in the GetString89 and GetString90
                // markers. Nothing is written to config in that case.
                return false;
            }
            // Validar valores ingresados.
            string path = this.pathTextBox.Text.Trim();
            // Every occurrence of GetString97 is replaced before the path is checked and stored.
            path = path.Replace(StringTable.GetString97(), StringTable.GetString16());
            // Paths that begin with the GetString89 marker skip the DataStore.CheckPath check.
            if (!path.StartsWith(StringTable.GetString89()))
            {
                try
                {
                    DataStore.CheckPath(path);
                }
                catch (Exception e)
                {
                    Singleton<GuiHost>.GetInstance().A(e, StringTable.GetString88());
                    // An exception from CheckPath is reported and the apply is refused, so config
                    // stays unchanged.
                    return false;
                }
            }
            // Editar configuración.
            config.Label = this.nameTextBox.Text.Trim();
            // Fields are written only after every check has passed. A failed accept therefore
            // leaves Entry untouched and the dialog open, since DialogResult is not set.
            config.Command = path;
            config.Arguments = this.argumentsTextBox.Text.Trim();
            config.Icon = this.iconName;
            config.IsSeparator = this.interfaceCheckBox.Checked;
            return true;
        }

        /// <summary>
        /// Obtener el archivo y el índice del icono.
        /// </summary>
        private static string ParseIconKey(string icon, out int offset)
        {
            offset = 0;
            // Only keys with the GetString83 prefix are parsed; anything else returns null with
            // offset 0.
            if (!string.IsNullOrEmpty(icon) && icon.StartsWith(StringTable.GetString83()))
            {
                int index = icon.LastIndexOf(',');
                if (index >= 0)
                {
                    // int.Parse throws FormatException if the text after the last comma is not an
                    // integer.
                    offset = int.Parse(icon.Substring(index + 1));
                    // Drops the first character and stops before the last comma. For example, a
                    // 10-character key with its last comma at index 7 gives offset from characters
                    // 8 and 9, and returns characters 1 through 6.
                    return icon.Substring(1, index - 1);
                }
            }
            return null;
        }

        /// <summary>
        /// Evento de elección de componente.
        /// </summary>
        private void OnAddItemClick(object f, System.EventArgs g)
        {
            // Crear lista sencilla.
            ItemTree candidates = new ItemTree(this.addItemLink);
            // The popup tree is anchored to the add-item link and sized 250 by 250 pixels.
            candidates.Width = 250;
            candidates.Height = 250;
            // Al menos 20 de alto.
            if (candidates.ItemHeight < 20)
            {
                // Row height is raised to at least 20 pixels and never lowered.
                candidates.ItemHeight = 20;
            }
            // Evento.
            candidates.DoubleClick += new EventHandler(this.OnItemTreeDoubleClick);
            // Names of the groups allowed in the tree, split on the GetString95 characters.
            List<string> groups = new List<string>(StringTable.GetString98().Split(StringTable.GetString95().ToCharArray()));
            // Names of the columns left out of the tree even when their group is allowed.
            List<string> items = new List<string>(StringTable.GetString99().Split(StringTable.GetString95().ToCharArray()));
            // Item de la lista.
            candidates.Nodes.Clear();
            // A position in this list is the image index used by the tree nodes. Each image
            // appears only once, and the ImageList built from it at the end keeps the same order.
            List<string> icons = new List<string>();
            // Groups and columns both come from the MetadataSchema entry found with GetString0.
            foreach (ItemInfo category in (DataViewCollection<string, ItemInfo>)Singleton<MetadataSchema>.GetInstance().Find(StringTable.GetString0()).GetGroups())
            {
                // Sólo categorías disponibles.
                if (!groups.Contains(category.Name))
                {
                    continue;
                }
                // Añadir nodo.
                TreeNodeCollection nodes;
                // Columns of the GetString100 group are added at the root of the tree; every other
                // allowed group gets its own category node.
                if (category.Name != StringTable.GetString100())
                {
                    // Añadir categoria.
                    int num = icons.IndexOf(category.DisplayImage);
                    if (num < 0)
                    {
                        icons.Add(category.DisplayImage);
                        num = icons.Count - 1;
                    }
                    // Nodo de la categoría.
                    TreeNode treeNode = candidates.Nodes.Add(category.Name, AppBootstrap.FormatText(category.DisplayName, new object[0]), num, num);
                    // Child nodes of this category are added under it.
                    nodes = treeNode.Nodes;
                }
                else
                {
                    // The GetString100 group has no category node, so its columns go straight into
                    // the root collection.
                    nodes = candidates.Nodes;
                }
                // Listado de componentes.
                foreach (CatalogItem current in (DataViewCollection<string, CatalogItem>)Singleton<MetadataSchema>.GetInstance().Find(StringTable.GetString0()).GetColumns())
                {
                    // Sólo categorías disponibles.
                    if (current.PropertyGroup != category.Name || items.Contains(current.Name))
                    {
                        // All columns are scanned again for each group, keeping only those of the
                        // current group that are not excluded.
                        continue;
                    }
                    // Añadir nodo.
                    int num = icons.IndexOf(category.DisplayImage);
                    // Column nodes use the image of their category, not an image of their own.
                    if (num < 0)
                    {
                        icons.Add(category.DisplayImage);
                        num = icons.Count - 1;
                    }
                    // Nodo del componente.
                    TreeNode treeNode = nodes.Add(current.Name, AppBootstrap.FormatText(current.DisplayName, new object[0]), num);
                    // The Tag lets the double-click handler tell column nodes from category nodes.
                    treeNode.Tag = current;
                }
            }
            // Lista de iconos.
            candidates.ImageList = (ImageList)Singleton<GuiHost>.GetInstance().A(Singleton<ImageStore>.GetInstance(), icons, 16, 16);
        }

        /// <summary>
        /// Evento de elección activo.
        /// </summary>
        private void OnItemTreeDoubleClick(object f, System.EventArgs g)
        {
            ItemTree nodeControl = (ItemTree)f;
            // Occurió al dar doble-click estando seleccionado un activo.
            TreeNode selectedNode = nodeControl.SelectedNode;
            if (selectedNode != null)
            {
                // Category nodes carry no column in Tag, so double-clicking them does nothing.
                CatalogItem component = selectedNode.Tag as CatalogItem;
                if (component != null)
                {
                    // SelectedText replaces the current selection or inserts at the caret. The
                    // column name is wrapped in GetString101 on both sides.
                    this.argumentsTextBox.SelectedText = StringTable.GetString101() + component.Name + StringTable.GetString101();
                    // Cerrar diálogo.
                    nodeControl.Dispose();
                }
            }
        }

        /// <summary>
        /// Evento de crear.
        /// </summary>
        private void OnCreateClick(object f, System.EventArgs g)
        {
            // Crear menú.
            CommandItem config = new CommandItem();
            // Applies the dialog to a new item, so Entry is not changed by this link.
            if (TryApply(config))
            {
                // Crear menú.
                IList<string> list = EntryService.ResolveCommandLines(this.Scope, config);
                // Mensajes de error.
                if (list != null && list.Count > 0)
                {
                    // Only the first returned line is shown, after the GetString102 text.
                    MessageBox.Show(AppBootstrap.FormatText(StringTable.GetString102(), new object[0]) + Environment.NewLine + list[0], AppBootstrap.FormatText(StringTable.GetString88(), new object[0]), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        /// <summary>
        /// Evento de guardar.
        /// </summary>
        private void OnSaveClick(object f, System.EventArgs g)
        {
            // Crear menú.
            CommandItem config = new CommandItem();
            // Builds a new item like the create link; nothing happens if validation fails.
            if (TryApply(config))
            {
                // Crear menú.
                IList<string> list = EntryService.ResolveCommandLines(this.Scope, config);
                // Guardar menú creado.
                if (list != null && list.Count > 0)
                {
                    // Runs only when ResolveCommandLines returned at least one line.
                    EntryService.RunCustomCommands(config, list);
                }
            }
        }

        /// <summary>
        /// Liberar los recursos del formulario.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose and when it exists.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inicializar los componentes.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntryEditorForm));
            this.auxPanel = new KryptonPanel();
            this.parentGroup = new KryptonHeaderGroup();
            this.parentGroupButton = new ButtonSpecHeaderGroup();
            this.parentLayout = new LayoutPanel();
            this.parentPathTextBox = new KryptonTextBox();
            this.parentPathButton = new ButtonSpecAny();
            this.parentNameTextBox = new KryptonTextBox();
            this.parentNameLabel = new KryptonLabel();
            this.parentPathLabel = new KryptonLabel();
            this.parentDescriptionTextBox = new KryptonTextBox();
            this.parentDescriptionLabel = new KryptonLabel();
            this.openFileDialog = new OpenFileDialog();
            this.acceptButton = new KryptonButton();
            this.cancelButton = new KryptonButton();
            this.mainLayout = new LayoutPanel();
            this.contentPanel = new KryptonPanel();
            this.groupsLayout = new LayoutPanel();
            this.infoGroup = new KryptonHeaderGroup();
            this.infoGroupButton = new ButtonSpecHeaderGroup();
            this.infoLayout = new LayoutPanel();
            this.diskSizeCaption = new KryptonLabel();
            this.originalNameCaption = new KryptonLabel();
            this.pathCaption = new KryptonLabel();
            this.originalNameValue = new KryptonLabel();
            this.pathValue = new KryptonLabel();
            this.versionCaption = new KryptonLabel();
            this.sizeCaption = new KryptonLabel();
            this.createdCaption = new KryptonLabel();
            this.accessedCaption = new KryptonLabel();
            this.writtenCaption = new KryptonLabel();
            this.versionValue = new KryptonLabel();
            this.sizeValue = new KryptonLabel();
            this.createdValue = new KryptonLabel();
            this.accessedValue = new KryptonLabel();
            this.writtenValue = new KryptonLabel();
            this.diskSizeValue = new KryptonLabel();
            this.commandGroup = new KryptonHeaderGroup();
            this.commandGroupButton = new ButtonSpecHeaderGroup();
            this.commandLayout = new LayoutPanel();
            this.pathTextBox = new KryptonTextBox();
            this.browseButton = new ButtonSpecAny();
            this.nameTextBox = new KryptonTextBox();
            this.nameLabel = new KryptonLabel();
            this.pathLabel = new KryptonLabel();
            this.argumentsTextBox = new KryptonTextBox();
            this.argumentsLabel = new KryptonLabel();
            this.iconPanel = new FlowLayoutPanel();
            this.iconPictureBox = new PictureBox();
            this.changeIconLink = new KryptonLinkLabel();
            this.iconLabel = new KryptonLabel();
            this.interfaceCheckBox = new KryptonCheckBox();
            this.addItemLink = new KryptonLinkLabel();
            this.actionsLabel = new KryptonLabel();
            this.actionsPanel = new FlowLayoutPanel();
            this.createLink = new KryptonLinkLabel();
            this.saveLink = new KryptonLinkLabel();
            this.separatorPanel = new KryptonPanel();
            this.footerPanel = new KryptonPanel();
            this.footerLayout = new LayoutPanel();
            this.auxLayout = new LayoutPanel();
            this.iconDialog = new ImageOpenDialog();
            ((ISupportInitialize)this.auxPanel).BeginInit();
            ((ISupportInitialize)this.parentGroup).BeginInit();
            ((ISupportInitialize)this.parentGroup.Panel).BeginInit();
            this.parentGroup.Panel.SuspendLayout();
            this.parentGroup.SuspendLayout();
            this.parentLayout.SuspendLayout();
            this.mainLayout.SuspendLayout();
            ((ISupportInitialize)this.contentPanel).BeginInit();
            this.contentPanel.SuspendLayout();
            this.groupsLayout.SuspendLayout();
            ((ISupportInitialize)this.infoGroup).BeginInit();
            ((ISupportInitialize)this.infoGroup.Panel).BeginInit();
            this.infoGroup.Panel.SuspendLayout();
            this.infoGroup.SuspendLayout();
            this.infoLayout.SuspendLayout();
            ((ISupportInitialize)this.commandGroup).BeginInit();
            ((ISupportInitialize)this.commandGroup.Panel).BeginInit();
            this.commandGroup.Panel.SuspendLayout();
            this.commandGroup.SuspendLayout();
            this.commandLayout.SuspendLayout();
            this.iconPanel.SuspendLayout();
            ((ISupportInitialize)this.iconPictureBox).BeginInit();
            this.actionsPanel.SuspendLayout();
            ((ISupportInitialize)this.separatorPanel).BeginInit();
            ((ISupportInitialize)this.footerPanel).BeginInit();
            this.footerPanel.SuspendLayout();
            this.footerLayout.SuspendLayout();
            this.SuspendLayout();
            // auxPanel
            this.auxPanel.AutoSize = true;
            this.auxPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.auxPanel.Location = new System.Drawing.Point(0, 0);
            this.auxPanel.Name = StringTable.GetString103();
            this.auxPanel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.auxPanel.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelClient;
            this.auxPanel.Size = new System.Drawing.Size(100, 100);
            this.auxPanel.TabIndex = 0;
            // parentGroup
            this.parentGroup.AllowButtonSpecToolTips = true;
            this.parentGroup.AutoSize = true;
            this.parentGroup.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup[] {
            this.parentGroupButton});
            this.parentGroup.CollapseTarget = ComponentFactory.Krypton.Toolkit.HeaderGroupCollapsedTarget.CollapsedToPrimary;
            this.parentGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parentGroup.GroupBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.ControlClient;
            this.parentGroup.GroupBorderStyle = ComponentFactory.Krypton.Toolkit.PaletteBorderStyle.ControlClient;
            this.parentGroup.HeaderStylePrimary = ComponentFactory.Krypton.Toolkit.HeaderStyle.Secondary;
            this.parentGroup.HeaderStyleSecondary = ComponentFactory.Krypton.Toolkit.HeaderStyle.Secondary;
            this.parentGroup.HeaderVisibleSecondary = false;
            this.parentGroup.Location = new System.Drawing.Point(0, 0);
            this.parentGroup.Margin = new System.Windows.Forms.Padding(0);
            this.parentGroup.Name = StringTable.GetString104();
            this.parentGroup.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.parentGroup.Panel.Controls.Add(this.parentLayout);
            this.parentGroup.Size = new System.Drawing.Size(352, 224);
            this.parentGroup.TabIndex = 5;
            this.parentGroup.Text = StringTable.GetString105();
            this.parentGroup.ValuesPrimary.Description = StringTable.GetString16();
            this.parentGroup.ValuesPrimary.Heading = StringTable.GetString105();
            this.parentGroup.ValuesPrimary.Image = null;
            this.parentGroup.ValuesSecondary.Description = StringTable.GetString16();
            this.parentGroup.ValuesSecondary.Heading = StringTable.GetString106();
            this.parentGroup.ValuesSecondary.Image = null;
            // parentGroupButton
            this.parentGroupButton.Edge = ComponentFactory.Krypton.Toolkit.PaletteRelativeEdgeAlign.Inherit;
            this.parentGroupButton.ExtraText = StringTable.GetString16();
            this.parentGroupButton.Image = null;
            this.parentGroupButton.Orientation = ComponentFactory.Krypton.Toolkit.PaletteButtonOrientation.Inherit;
            this.parentGroupButton.Text = StringTable.GetString16();
            this.parentGroupButton.Type = ComponentFactory.Krypton.Toolkit.PaletteButtonSpecStyle.ArrowUp;
            this.parentGroupButton.UniqueName = StringTable.GetString107();
            this.parentGroupButton.Visible = false;
            // parentLayout
            this.parentLayout.AutoSize = true;
            this.parentLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.parentLayout.BackColor = System.Drawing.Color.Transparent;
            this.parentLayout.ColumnCount = 2;
            this.parentLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.parentLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.parentLayout.Controls.Add(this.parentPathTextBox, 1, 2);
            this.parentLayout.Controls.Add(this.parentNameTextBox, 1, 0);
            this.parentLayout.Controls.Add(this.parentNameLabel, 0, 0);
            this.parentLayout.Controls.Add(this.parentPathLabel, 0, 2);
            this.parentLayout.Controls.Add(this.parentDescriptionTextBox, 1, 3);
            this.parentLayout.Controls.Add(this.parentDescriptionLabel, 0, 3);
            this.parentLayout.Location = new System.Drawing.Point(0, 0);
            this.parentLayout.Margin = new System.Windows.Forms.Padding(0);
            this.parentLayout.Name = StringTable.GetString108();
            this.parentLayout.Padding = new System.Windows.Forms.Padding(5);
            this.parentLayout.RowCount = 4;
            this.parentLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.parentLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.parentLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.parentLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.parentLayout.Size = new System.Drawing.Size(352, 202);
            this.parentLayout.TabIndex = 3;
            // parentPathTextBox
            this.parentPathTextBox.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Toolkit.ButtonSpecAny[] {
            this.parentPathButton});
            this.parentPathTextBox.InputControlStyle = ComponentFactory.Krypton.Toolkit.InputControlStyle.Standalone;
            this.parentPathTextBox.Location = new System.Drawing.Point(115, 54);
            this.parentPathTextBox.Name = StringTable.GetString109();
            this.parentPathTextBox.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.parentPathTextBox.Size = new System.Drawing.Size(229, 20);
            this.parentPathTextBox.TabIndex = 4;
            // parentPathButton
            this.parentPathButton.Edge = ComponentFactory.Krypton.Toolkit.PaletteRelativeEdgeAlign.Inherit;
            this.parentPathButton.ExtraText = StringTable.GetString16();
            this.parentPathButton.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.GetString110())));
            this.parentPathButton.Orientation = ComponentFactory.Krypton.Toolkit.PaletteButtonOrientation.Inherit;
            this.parentPathButton.Style = ComponentFactory.Krypton.Toolkit.PaletteButtonStyle.Standalone;
            this.parentPathButton.Text = StringTable.GetString16();
            this.parentPathButton.UniqueName = StringTable.GetString111();
            // parentNameTextBox
            this.parentNameTextBox.InputControlStyle = ComponentFactory.Krypton.Toolkit.InputControlStyle.Standalone;
            this.parentNameTextBox.Location = new System.Drawing.Point(115, 8);
            this.parentNameTextBox.Name = StringTable.GetString112();
            this.parentNameTextBox.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.parentNameTextBox.Size = new System.Drawing.Size(229, 20);
            this.parentNameTextBox.TabIndex = 2;
            this.parentNameTextBox.Text = StringTable.GetString113();
            // parentNameLabel
            this.parentNameLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.parentNameLabel.Location = new System.Drawing.Point(8, 8);
            this.parentNameLabel.Name = StringTable.GetString114();
            this.parentNameLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.parentNameLabel.Size = new System.Drawing.Size(101, 20);
            this.parentNameLabel.TabIndex = 0;
            this.parentNameLabel.Text = StringTable.GetString115();
            this.parentNameLabel.Values.ExtraText = StringTable.GetString16();
            this.parentNameLabel.Values.Image = null;
            this.parentNameLabel.Values.Text = StringTable.GetString115();
            // parentPathLabel
            this.parentPathLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.parentPathLabel.Location = new System.Drawing.Point(8, 54);
            this.parentPathLabel.Name = StringTable.GetString116();
            this.parentPathLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.parentPathLabel.Size = new System.Drawing.Size(84, 20);
            this.parentPathLabel.TabIndex = 3;
            this.parentPathLabel.Text = StringTable.GetString117();
            this.parentPathLabel.Values.ExtraText = StringTable.GetString16();
            this.parentPathLabel.Values.Image = null;
            this.parentPathLabel.Values.Text = StringTable.GetString117();
            // parentDescriptionTextBox
            this.parentDescriptionTextBox.InputControlStyle = ComponentFactory.Krypton.Toolkit.InputControlStyle.Standalone;
            this.parentDescriptionTextBox.Location = new System.Drawing.Point(115, 80);
            this.parentDescriptionTextBox.Name = StringTable.GetString118();
            this.parentDescriptionTextBox.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.parentDescriptionTextBox.Size = new System.Drawing.Size(229, 20);
            this.parentDescriptionTextBox.TabIndex = 6;
            this.parentDescriptionTextBox.Text = StringTable.GetString118();
            // parentDescriptionLabel
            this.parentDescriptionLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.parentDescriptionLabel.Location = new System.Drawing.Point(8, 80);
            this.parentDescriptionLabel.Name = StringTable.GetString119();
            this.parentDescriptionLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.parentDescriptionLabel.Size = new System.Drawing.Size(86, 20);
            this.parentDescriptionLabel.TabIndex = 5;
            this.parentDescriptionLabel.Text = StringTable.GetString120();
            this.parentDescriptionLabel.Values.ExtraText = StringTable.GetString16();
            this.parentDescriptionLabel.Values.Image = null;
            this.parentDescriptionLabel.Values.Text = StringTable.GetString120();
            // openFileDialog
            this.openFileDialog.FileName = StringTable.GetString121();
            // acceptButton
            this.acceptButton.AutoSize = true;
            this.acceptButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.acceptButton.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Standalone;
            this.acceptButton.Location = new System.Drawing.Point(393, 3);
            this.acceptButton.MinimumSize = new System.Drawing.Size(80, 24);
            this.acceptButton.Name = StringTable.GetString78();
            this.acceptButton.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.acceptButton.Size = new System.Drawing.Size(80, 24);
            this.acceptButton.TabIndex = 0;
            this.acceptButton.Text = StringTable.GetString23();
            this.acceptButton.Values.ExtraText = StringTable.GetString16();
            this.acceptButton.Values.Image = null;
            this.acceptButton.Values.ImageStates.ImageCheckedNormal = null;
            this.acceptButton.Values.ImageStates.ImageCheckedPressed = null;
            this.acceptButton.Values.ImageStates.ImageCheckedTracking = null;
            this.acceptButton.Values.Text = StringTable.GetString23();
            this.acceptButton.Click += new System.EventHandler(this.OnAcceptClick);
            // cancelButton
            this.cancelButton.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Standalone;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(479, 3);
            this.cancelButton.MinimumSize = new System.Drawing.Size(80, 24);
            this.cancelButton.Name = StringTable.GetString79();
            this.cancelButton.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.cancelButton.Size = new System.Drawing.Size(80, 24);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = StringTable.GetString80();
            this.cancelButton.Values.ExtraText = StringTable.GetString16();
            this.cancelButton.Values.Image = null;
            this.cancelButton.Values.ImageStates.ImageCheckedNormal = null;
            this.cancelButton.Values.ImageStates.ImageCheckedPressed = null;
            this.cancelButton.Values.ImageStates.ImageCheckedTracking = null;
            this.cancelButton.Values.Text = StringTable.GetString80();
            this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
            // mainLayout
            this.mainLayout.AutoSize = true;
            this.mainLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mainLayout.BackColor = System.Drawing.Color.Transparent;
            this.mainLayout.ColumnCount = 1;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.Controls.Add(this.contentPanel, 0, 0);
            this.mainLayout.Controls.Add(this.separatorPanel, 0, 1);
            this.mainLayout.Controls.Add(this.footerPanel, 0, 2);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Name = StringTable.GetString70();
            this.mainLayout.RowCount = 3;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.mainLayout.Size = new System.Drawing.Size(582, 588);
            this.mainLayout.TabIndex = 6;
            // contentPanel
            this.contentPanel.AutoSize = true;
            this.contentPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.contentPanel.Controls.Add(this.groupsLayout);
            this.contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentPanel.Location = new System.Drawing.Point(0, 0);
            this.contentPanel.Margin = new System.Windows.Forms.Padding(0);
            this.contentPanel.Name = StringTable.GetString71();
            this.contentPanel.Padding = new System.Windows.Forms.Padding(10);
            this.contentPanel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.contentPanel.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelClient;
            this.contentPanel.Size = new System.Drawing.Size(582, 536);
            this.contentPanel.TabIndex = 0;
            // groupsLayout
            this.groupsLayout.AutoSize = true;
            this.groupsLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupsLayout.BackColor = System.Drawing.Color.Transparent;
            this.groupsLayout.ColumnCount = 1;
            this.groupsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.groupsLayout.Controls.Add(this.infoGroup, 0, 3);
            this.groupsLayout.Controls.Add(this.commandGroup, 0, 0);
            this.groupsLayout.Location = new System.Drawing.Point(10, 10);
            this.groupsLayout.Margin = new System.Windows.Forms.Padding(0);
            this.groupsLayout.Name = StringTable.GetString49();
            this.groupsLayout.RowCount = 4;
            this.groupsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.groupsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.groupsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.groupsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.groupsLayout.Size = new System.Drawing.Size(473, 509);
            this.groupsLayout.TabIndex = 1;
            // infoGroup
            this.infoGroup.AllowButtonSpecToolTips = true;
            this.infoGroup.AutoSize = true;
            this.infoGroup.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup[] {
            this.infoGroupButton});
            this.infoGroup.CollapseTarget = ComponentFactory.Krypton.Toolkit.HeaderGroupCollapsedTarget.CollapsedToPrimary;
            this.infoGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoGroup.GroupBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.ControlClient;
            this.infoGroup.GroupBorderStyle = ComponentFactory.Krypton.Toolkit.PaletteBorderStyle.ControlClient;
            this.infoGroup.HeaderStylePrimary = ComponentFactory.Krypton.Toolkit.HeaderStyle.Secondary;
            this.infoGroup.HeaderStyleSecondary = ComponentFactory.Krypton.Toolkit.HeaderStyle.Secondary;
            this.infoGroup.HeaderVisibleSecondary = false;
            this.infoGroup.Location = new System.Drawing.Point(0, 285);
            this.infoGroup.Margin = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.infoGroup.Name = StringTable.GetString122();
            this.infoGroup.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.infoGroup.Panel.Controls.Add(this.infoLayout);
            this.infoGroup.Size = new System.Drawing.Size(473, 224);
            this.infoGroup.TabIndex = 6;
            this.infoGroup.Text = StringTable.GetString123();
            this.infoGroup.ValuesPrimary.Description = StringTable.GetString16();
            this.infoGroup.ValuesPrimary.Heading = StringTable.GetString123();
            this.infoGroup.ValuesPrimary.Image = null;
            this.infoGroup.ValuesSecondary.Description = StringTable.GetString16();
            this.infoGroup.ValuesSecondary.Heading = StringTable.GetString106();
            this.infoGroup.ValuesSecondary.Image = null;
            // infoGroupButton
            this.infoGroupButton.Edge = ComponentFactory.Krypton.Toolkit.PaletteRelativeEdgeAlign.Inherit;
            this.infoGroupButton.ExtraText = StringTable.GetString16();
            this.infoGroupButton.Image = null;
            this.infoGroupButton.Orientation = ComponentFactory.Krypton.Toolkit.PaletteButtonOrientation.Inherit;
            this.infoGroupButton.Text = StringTable.GetString16();
            this.infoGroupButton.Type = ComponentFactory.Krypton.Toolkit.PaletteButtonSpecStyle.ArrowUp;
            this.infoGroupButton.UniqueName = StringTable.GetString107();
            this.infoGroupButton.Visible = false;
            // infoLayout
            this.infoLayout.AutoSize = true;
            this.infoLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.infoLayout.BackColor = System.Drawing.Color.Transparent;
            this.infoLayout.ColumnCount = 2;
            this.infoLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.infoLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.infoLayout.Controls.Add(this.diskSizeCaption, 0, 7);
            this.infoLayout.Controls.Add(this.originalNameCaption, 0, 0);
            this.infoLayout.Controls.Add(this.pathCaption, 0, 1);
            this.infoLayout.Controls.Add(this.originalNameValue, 1, 0);
            this.infoLayout.Controls.Add(this.pathValue, 1, 1);
            this.infoLayout.Controls.Add(this.versionCaption, 0, 2);
            this.infoLayout.Controls.Add(this.sizeCaption, 0, 3);
            this.infoLayout.Controls.Add(this.createdCaption, 0, 4);
            this.infoLayout.Controls.Add(this.accessedCaption, 0, 5);
            this.infoLayout.Controls.Add(this.writtenCaption, 0, 6);
            this.infoLayout.Controls.Add(this.versionValue, 1, 2);
            this.infoLayout.Controls.Add(this.sizeValue, 1, 3);
            this.infoLayout.Controls.Add(this.createdValue, 1, 4);
            this.infoLayout.Controls.Add(this.accessedValue, 1, 5);
            this.infoLayout.Controls.Add(this.writtenValue, 1, 6);
            this.infoLayout.Controls.Add(this.diskSizeValue, 1, 7);
            this.infoLayout.Location = new System.Drawing.Point(0, 0);
            this.infoLayout.Margin = new System.Windows.Forms.Padding(0);
            this.infoLayout.Name = StringTable.GetString124();
            this.infoLayout.Padding = new System.Windows.Forms.Padding(5);
            this.infoLayout.RowCount = 8;
            this.infoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.infoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.infoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.infoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.infoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.infoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.infoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.infoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.infoLayout.Size = new System.Drawing.Size(391, 202);
            this.infoLayout.TabIndex = 3;
            // diskSizeCaption
            this.diskSizeCaption.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.diskSizeCaption.Location = new System.Drawing.Point(7, 175);
            this.diskSizeCaption.Margin = new System.Windows.Forms.Padding(2);
            this.diskSizeCaption.Name = StringTable.GetString125();
            this.diskSizeCaption.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.diskSizeCaption.Size = new System.Drawing.Size(75, 20);
            this.diskSizeCaption.TabIndex = 10;
            this.diskSizeCaption.Text = StringTable.GetString126();
            this.diskSizeCaption.Values.ExtraText = StringTable.GetString16();
            this.diskSizeCaption.Values.Image = null;
            this.diskSizeCaption.Values.Text = StringTable.GetString126();
            // originalNameCaption
            this.originalNameCaption.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.originalNameCaption.Location = new System.Drawing.Point(7, 7);
            this.originalNameCaption.Margin = new System.Windows.Forms.Padding(2);
            this.originalNameCaption.Name = StringTable.GetString127();
            this.originalNameCaption.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.originalNameCaption.Size = new System.Drawing.Size(114, 20);
            this.originalNameCaption.TabIndex = 1;
            this.originalNameCaption.Text = StringTable.GetString128();
            this.originalNameCaption.Values.ExtraText = StringTable.GetString16();
            this.originalNameCaption.Values.Image = null;
            this.originalNameCaption.Values.Text = StringTable.GetString128();
            // pathCaption
            this.pathCaption.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.pathCaption.Location = new System.Drawing.Point(7, 31);
            this.pathCaption.Margin = new System.Windows.Forms.Padding(2);
            this.pathCaption.Name = StringTable.GetString129();
            this.pathCaption.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.pathCaption.Size = new System.Drawing.Size(94, 20);
            this.pathCaption.TabIndex = 2;
            this.pathCaption.Text = StringTable.GetString130();
            this.pathCaption.Values.ExtraText = StringTable.GetString16();
            this.pathCaption.Values.Image = null;
            this.pathCaption.Values.Text = StringTable.GetString130();
            // originalNameValue
            this.originalNameValue.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.originalNameValue.Location = new System.Drawing.Point(125, 7);
            this.originalNameValue.Margin = new System.Windows.Forms.Padding(2);
            this.originalNameValue.Name = StringTable.GetString131();
            this.originalNameValue.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.originalNameValue.Size = new System.Drawing.Size(196, 20);
            this.originalNameValue.TabIndex = 3;
            this.originalNameValue.Text = StringTable.GetString132();
            this.originalNameValue.Values.ExtraText = StringTable.GetString16();
            this.originalNameValue.Values.Image = null;
            this.originalNameValue.Values.Text = StringTable.GetString132();
            // pathValue
            this.pathValue.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.pathValue.Location = new System.Drawing.Point(125, 31);
            this.pathValue.Margin = new System.Windows.Forms.Padding(2);
            this.pathValue.Name = StringTable.GetString133();
            this.pathValue.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.pathValue.Size = new System.Drawing.Size(259, 20);
            this.pathValue.TabIndex = 4;
            this.pathValue.Text = StringTable.GetString134();
            this.pathValue.Values.ExtraText = StringTable.GetString16();
            this.pathValue.Values.Image = null;
            this.pathValue.Values.Text = StringTable.GetString134();
            // versionCaption
            this.versionCaption.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.versionCaption.Location = new System.Drawing.Point(7, 55);
            this.versionCaption.Margin = new System.Windows.Forms.Padding(2);
            this.versionCaption.Name = StringTable.GetString135();
            this.versionCaption.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.versionCaption.Size = new System.Drawing.Size(89, 20);
            this.versionCaption.TabIndex = 5;
            this.versionCaption.Text = StringTable.GetString136();
            this.versionCaption.Values.ExtraText = StringTable.GetString16();
            this.versionCaption.Values.Image = null;
            this.versionCaption.Values.Text = StringTable.GetString136();
            // sizeCaption
            this.sizeCaption.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.sizeCaption.Location = new System.Drawing.Point(7, 79);
            this.sizeCaption.Margin = new System.Windows.Forms.Padding(2);
            this.sizeCaption.Name = StringTable.GetString137();
            this.sizeCaption.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.sizeCaption.Size = new System.Drawing.Size(83, 20);
            this.sizeCaption.TabIndex = 6;
            this.sizeCaption.Text = StringTable.GetString138();
            this.sizeCaption.Values.ExtraText = StringTable.GetString16();
            this.sizeCaption.Values.Image = null;
            this.sizeCaption.Values.Text = StringTable.GetString138();
            // createdCaption
            this.createdCaption.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.createdCaption.Location = new System.Drawing.Point(7, 103);
            this.createdCaption.Margin = new System.Windows.Forms.Padding(2);
            this.createdCaption.Name = StringTable.GetString139();
            this.createdCaption.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.createdCaption.Size = new System.Drawing.Size(95, 20);
            this.createdCaption.TabIndex = 7;
            this.createdCaption.Text = StringTable.GetString140();
            this.createdCaption.Values.ExtraText = StringTable.GetString16();
            this.createdCaption.Values.Image = null;
            this.createdCaption.Values.Text = StringTable.GetString140();
            // accessedCaption
            this.accessedCaption.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.accessedCaption.Location = new System.Drawing.Point(7, 127);
            this.accessedCaption.Margin = new System.Windows.Forms.Padding(2);
            this.accessedCaption.Name = StringTable.GetString141();
            this.accessedCaption.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.accessedCaption.Size = new System.Drawing.Size(96, 20);
            this.accessedCaption.TabIndex = 8;
            this.accessedCaption.Text = StringTable.GetString142();
            this.accessedCaption.Values.ExtraText = StringTable.GetString16();
            this.accessedCaption.Values.Image = null;
            this.accessedCaption.Values.Text = StringTable.GetString142();
            // writtenCaption
            this.writtenCaption.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.writtenCaption.Location = new System.Drawing.Point(7, 151);
            this.writtenCaption.Margin = new System.Windows.Forms.Padding(2);
            this.writtenCaption.Name = StringTable.GetString143();
            this.writtenCaption.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.writtenCaption.Size = new System.Drawing.Size(85, 20);
            this.writtenCaption.TabIndex = 9;
            this.writtenCaption.Text = StringTable.GetString144();
            this.writtenCaption.Values.ExtraText = StringTable.GetString16();
            this.writtenCaption.Values.Image = null;
            this.writtenCaption.Values.Text = StringTable.GetString144();
            // versionValue
            this.versionValue.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.versionValue.Location = new System.Drawing.Point(125, 55);
            this.versionValue.Margin = new System.Windows.Forms.Padding(2);
            this.versionValue.Name = StringTable.GetString145();
            this.versionValue.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.versionValue.Size = new System.Drawing.Size(220, 20);
            this.versionValue.TabIndex = 11;
            this.versionValue.Text = StringTable.GetString146();
            this.versionValue.Values.ExtraText = StringTable.GetString16();
            this.versionValue.Values.Image = null;
            this.versionValue.Values.Text = StringTable.GetString146();
            // sizeValue
            this.sizeValue.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.sizeValue.Location = new System.Drawing.Point(125, 79);
            this.sizeValue.Margin = new System.Windows.Forms.Padding(2);
            this.sizeValue.Name = StringTable.GetString147();
            this.sizeValue.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.sizeValue.Size = new System.Drawing.Size(152, 20);
            this.sizeValue.TabIndex = 12;
            this.sizeValue.Text = StringTable.GetString148();
            this.sizeValue.Values.ExtraText = StringTable.GetString16();
            this.sizeValue.Values.Image = null;
            this.sizeValue.Values.Text = StringTable.GetString148();
            // createdValue
            this.createdValue.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.createdValue.Location = new System.Drawing.Point(125, 103);
            this.createdValue.Margin = new System.Windows.Forms.Padding(2);
            this.createdValue.Name = StringTable.GetString149();
            this.createdValue.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.createdValue.Size = new System.Drawing.Size(218, 20);
            this.createdValue.TabIndex = 13;
            this.createdValue.Text = StringTable.GetString150();
            this.createdValue.Values.ExtraText = StringTable.GetString16();
            this.createdValue.Values.Image = null;
            this.createdValue.Values.Text = StringTable.GetString150();
            // accessedValue
            this.accessedValue.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.accessedValue.Location = new System.Drawing.Point(125, 127);
            this.accessedValue.Margin = new System.Windows.Forms.Padding(2);
            this.accessedValue.Name = StringTable.GetString151();
            this.accessedValue.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.accessedValue.Size = new System.Drawing.Size(201, 20);
            this.accessedValue.TabIndex = 14;
            this.accessedValue.Text = StringTable.GetString152();
            this.accessedValue.Values.ExtraText = StringTable.GetString16();
            this.accessedValue.Values.Image = null;
            this.accessedValue.Values.Text = StringTable.GetString152();
            // writtenValue
            this.writtenValue.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.writtenValue.Location = new System.Drawing.Point(125, 151);
            this.writtenValue.Margin = new System.Windows.Forms.Padding(2);
            this.writtenValue.Name = StringTable.GetString153();
            this.writtenValue.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.writtenValue.Size = new System.Drawing.Size(230, 20);
            this.writtenValue.TabIndex = 15;
            this.writtenValue.Text = StringTable.GetString154();
            this.writtenValue.Values.ExtraText = StringTable.GetString16();
            this.writtenValue.Values.Image = null;
            this.writtenValue.Values.Text = StringTable.GetString154();
            // diskSizeValue
            this.diskSizeValue.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.diskSizeValue.Location = new System.Drawing.Point(125, 175);
            this.diskSizeValue.Margin = new System.Windows.Forms.Padding(2);
            this.diskSizeValue.Name = StringTable.GetString155();
            this.diskSizeValue.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.diskSizeValue.Size = new System.Drawing.Size(182, 20);
            this.diskSizeValue.TabIndex = 16;
            this.diskSizeValue.Text = StringTable.GetString156();
            this.diskSizeValue.Values.ExtraText = StringTable.GetString16();
            this.diskSizeValue.Values.Image = null;
            this.diskSizeValue.Values.Text = StringTable.GetString156();
            // commandGroup
            this.commandGroup.AllowButtonSpecToolTips = true;
            this.commandGroup.AutoSize = true;
            this.commandGroup.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Toolkit.ButtonSpecHeaderGroup[] {
            this.commandGroupButton});
            this.commandGroup.CollapseTarget = ComponentFactory.Krypton.Toolkit.HeaderGroupCollapsedTarget.CollapsedToPrimary;
            this.commandGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commandGroup.GroupBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.ControlClient;
            this.commandGroup.GroupBorderStyle = ComponentFactory.Krypton.Toolkit.PaletteBorderStyle.ControlClient;
            this.commandGroup.HeaderStylePrimary = ComponentFactory.Krypton.Toolkit.HeaderStyle.Secondary;
            this.commandGroup.HeaderStyleSecondary = ComponentFactory.Krypton.Toolkit.HeaderStyle.Secondary;
            this.commandGroup.HeaderVisibleSecondary = false;
            this.commandGroup.Location = new System.Drawing.Point(0, 0);
            this.commandGroup.Margin = new System.Windows.Forms.Padding(0);
            this.commandGroup.Name = StringTable.GetString157();
            this.commandGroup.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.commandGroup.Panel.Controls.Add(this.commandLayout);
            this.commandGroup.Size = new System.Drawing.Size(473, 270);
            this.commandGroup.TabIndex = 5;
            this.commandGroup.Text = StringTable.GetString105();
            this.commandGroup.ValuesPrimary.Description = StringTable.GetString16();
            this.commandGroup.ValuesPrimary.Heading = StringTable.GetString105();
            this.commandGroup.ValuesPrimary.Image = null;
            this.commandGroup.ValuesSecondary.Description = StringTable.GetString16();
            this.commandGroup.ValuesSecondary.Heading = StringTable.GetString106();
            this.commandGroup.ValuesSecondary.Image = null;
            // commandGroupButton
            this.commandGroupButton.Edge = ComponentFactory.Krypton.Toolkit.PaletteRelativeEdgeAlign.Inherit;
            this.commandGroupButton.ExtraText = StringTable.GetString16();
            this.commandGroupButton.Image = null;
            this.commandGroupButton.Orientation = ComponentFactory.Krypton.Toolkit.PaletteButtonOrientation.Inherit;
            this.commandGroupButton.Text = StringTable.GetString16();
            this.commandGroupButton.Type = ComponentFactory.Krypton.Toolkit.PaletteButtonSpecStyle.ArrowUp;
            this.commandGroupButton.UniqueName = StringTable.GetString107();
            this.commandGroupButton.Visible = false;
            // commandLayout
            this.commandLayout.AutoSize = true;
            this.commandLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.commandLayout.BackColor = System.Drawing.Color.Transparent;
            this.commandLayout.ColumnCount = 2;
            this.commandLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.commandLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.commandLayout.Controls.Add(this.pathTextBox, 1, 2);
            this.commandLayout.Controls.Add(this.nameTextBox, 1, 0);
            this.commandLayout.Controls.Add(this.nameLabel, 0, 0);
            this.commandLayout.Controls.Add(this.pathLabel, 0, 2);
            this.commandLayout.Controls.Add(this.argumentsTextBox, 1, 3);
            this.commandLayout.Controls.Add(this.argumentsLabel, 0, 3);
            this.commandLayout.Controls.Add(this.iconPanel, 1, 5);
            this.commandLayout.Controls.Add(this.iconLabel, 0, 5);
            this.commandLayout.Controls.Add(this.interfaceCheckBox, 1, 6);
            this.commandLayout.Controls.Add(this.addItemLink, 1, 4);
            this.commandLayout.Controls.Add(this.actionsLabel, 0, 7);
            this.commandLayout.Controls.Add(this.actionsPanel, 1, 7);
            this.commandLayout.Location = new System.Drawing.Point(0, 0);
            this.commandLayout.Margin = new System.Windows.Forms.Padding(0);
            this.commandLayout.Name = StringTable.GetString158();
            this.commandLayout.Padding = new System.Windows.Forms.Padding(5);
            this.commandLayout.RowCount = 9;
            this.commandLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.commandLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.commandLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.commandLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.commandLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.commandLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.commandLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.commandLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.commandLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.commandLayout.Size = new System.Drawing.Size(473, 248);
            this.commandLayout.TabIndex = 3;
            // pathTextBox
            this.pathTextBox.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Toolkit.ButtonSpecAny[] {
            this.browseButton});
            this.pathTextBox.InputControlStyle = ComponentFactory.Krypton.Toolkit.InputControlStyle.Standalone;
            this.pathTextBox.Location = new System.Drawing.Point(115, 54);
            this.pathTextBox.Name = StringTable.GetString159();
            this.pathTextBox.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.pathTextBox.Size = new System.Drawing.Size(350, 20);
            this.pathTextBox.TabIndex = 3;
            this.pathTextBox.TextChanged += new System.EventHandler(this.OnPathTextChanged);
            // browseButton
            this.browseButton.Edge = ComponentFactory.Krypton.Toolkit.PaletteRelativeEdgeAlign.Inherit;
            this.browseButton.ExtraText = StringTable.GetString16();
            this.browseButton.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.GetString160())));
            this.browseButton.Orientation = ComponentFactory.Krypton.Toolkit.PaletteButtonOrientation.Inherit;
            this.browseButton.Style = ComponentFactory.Krypton.Toolkit.PaletteButtonStyle.Standalone;
            this.browseButton.Text = StringTable.GetString16();
            this.browseButton.UniqueName = StringTable.GetString111();
            this.browseButton.Click += new System.EventHandler(this.OnBrowseClick);
            // nameTextBox
            this.nameTextBox.InputControlStyle = ComponentFactory.Krypton.Toolkit.InputControlStyle.Standalone;
            this.nameTextBox.Location = new System.Drawing.Point(115, 8);
            this.nameTextBox.Name = StringTable.GetString161();
            this.nameTextBox.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.nameTextBox.Size = new System.Drawing.Size(350, 20);
            this.nameTextBox.TabIndex = 1;
            this.nameTextBox.Text = StringTable.GetString113();
            // nameLabel
            this.nameLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.nameLabel.Location = new System.Drawing.Point(8, 8);
            this.nameLabel.Name = StringTable.GetString162();
            this.nameLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.nameLabel.Size = new System.Drawing.Size(101, 20);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = StringTable.GetString115();
            this.nameLabel.Values.ExtraText = StringTable.GetString16();
            this.nameLabel.Values.Image = null;
            this.nameLabel.Values.Text = StringTable.GetString115();
            // pathLabel
            this.pathLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.pathLabel.Location = new System.Drawing.Point(8, 54);
            this.pathLabel.Name = StringTable.GetString163();
            this.pathLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.pathLabel.Size = new System.Drawing.Size(84, 20);
            this.pathLabel.TabIndex = 2;
            this.pathLabel.Text = StringTable.GetString117();
            this.pathLabel.Values.ExtraText = StringTable.GetString16();
            this.pathLabel.Values.Image = null;
            this.pathLabel.Values.Text = StringTable.GetString117();
            // argumentsTextBox
            this.argumentsTextBox.InputControlStyle = ComponentFactory.Krypton.Toolkit.InputControlStyle.Standalone;
            this.argumentsTextBox.Location = new System.Drawing.Point(115, 80);
            this.argumentsTextBox.Name = StringTable.GetString164();
            this.argumentsTextBox.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.argumentsTextBox.Size = new System.Drawing.Size(350, 20);
            this.argumentsTextBox.TabIndex = 5;
            this.argumentsTextBox.Text = StringTable.GetString113();
            // argumentsLabel
            this.argumentsLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.argumentsLabel.Location = new System.Drawing.Point(8, 80);
            this.argumentsLabel.Name = StringTable.GetString165();
            this.argumentsLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.argumentsLabel.Size = new System.Drawing.Size(86, 20);
            this.argumentsLabel.TabIndex = 4;
            this.argumentsLabel.Text = StringTable.GetString120();
            this.argumentsLabel.Values.ExtraText = StringTable.GetString16();
            this.argumentsLabel.Values.Image = null;
            this.argumentsLabel.Values.Text = StringTable.GetString120();
            // iconPanel
            this.iconPanel.AutoSize = true;
            this.iconPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.iconPanel.Controls.Add(this.iconPictureBox);
            this.iconPanel.Controls.Add(this.changeIconLink);
            this.iconPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.iconPanel.Location = new System.Drawing.Point(115, 132);
            this.iconPanel.Name = StringTable.GetString62();
            this.iconPanel.Size = new System.Drawing.Size(126, 30);
            this.iconPanel.TabIndex = 9;
            // iconPictureBox
            this.iconPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.iconPictureBox.Location = new System.Drawing.Point(3, 3);
            this.iconPictureBox.Name = StringTable.GetString166();
            this.iconPictureBox.Size = new System.Drawing.Size(32, 24);
            this.iconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.iconPictureBox.TabIndex = 8;
            this.iconPictureBox.TabStop = false;
            // changeIconLink
            this.changeIconLink.Dock = System.Windows.Forms.DockStyle.Left;
            this.changeIconLink.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.changeIconLink.LinkBehavior = ComponentFactory.Krypton.Toolkit.KryptonLinkBehavior.AlwaysUnderline;
            this.changeIconLink.Location = new System.Drawing.Point(41, 3);
            this.changeIconLink.Name = StringTable.GetString167();
            this.changeIconLink.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.changeIconLink.Size = new System.Drawing.Size(82, 24);
            this.changeIconLink.TabIndex = 8;
            this.changeIconLink.Text = StringTable.GetString168();
            this.changeIconLink.Values.ExtraText = StringTable.GetString16();
            this.changeIconLink.Values.Image = null;
            this.changeIconLink.Values.Text = StringTable.GetString168();
            this.changeIconLink.LinkClicked += new System.EventHandler(this.OnChangeIconClick);
            // iconLabel
            this.iconLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.iconLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.iconLabel.Location = new System.Drawing.Point(8, 132);
            this.iconLabel.Name = StringTable.GetString169();
            this.iconLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.iconLabel.Size = new System.Drawing.Size(49, 30);
            this.iconLabel.TabIndex = 7;
            this.iconLabel.Text = StringTable.GetString170();
            this.iconLabel.Values.ExtraText = StringTable.GetString16();
            this.iconLabel.Values.Image = null;
            this.iconLabel.Values.Text = StringTable.GetString170();
            // interfaceCheckBox
            this.interfaceCheckBox.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.interfaceCheckBox.Location = new System.Drawing.Point(115, 168);
            this.interfaceCheckBox.Name = StringTable.GetString171();
            this.interfaceCheckBox.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.interfaceCheckBox.Size = new System.Drawing.Size(237, 20);
            this.interfaceCheckBox.TabIndex = 9;
            this.interfaceCheckBox.Text = StringTable.GetString172();
            this.interfaceCheckBox.Values.ExtraText = StringTable.GetString16();
            this.interfaceCheckBox.Values.Image = null;
            this.interfaceCheckBox.Values.Text = StringTable.GetString172();
            // addItemLink
            this.addItemLink.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.addItemLink.LinkBehavior = ComponentFactory.Krypton.Toolkit.KryptonLinkBehavior.AlwaysUnderline;
            this.addItemLink.Location = new System.Drawing.Point(115, 106);
            this.addItemLink.Name = StringTable.GetString173();
            this.addItemLink.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.addItemLink.Size = new System.Drawing.Size(101, 20);
            this.addItemLink.TabIndex = 6;
            this.addItemLink.Text = StringTable.GetString174();
            this.addItemLink.Values.ExtraText = StringTable.GetString16();
            this.addItemLink.Values.Image = null;
            this.addItemLink.Values.Text = StringTable.GetString174();
            this.addItemLink.LinkClicked += new System.EventHandler(this.OnAddItemClick);
            // actionsLabel
            this.actionsLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.actionsLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.actionsLabel.Location = new System.Drawing.Point(8, 194);
            this.actionsLabel.Name = StringTable.GetString175();
            this.actionsLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.actionsLabel.Size = new System.Drawing.Size(48, 26);
            this.actionsLabel.TabIndex = 10;
            this.actionsLabel.Text = StringTable.GetString176();
            this.actionsLabel.Values.ExtraText = StringTable.GetString16();
            this.actionsLabel.Values.Image = null;
            this.actionsLabel.Values.Text = StringTable.GetString176();
            // actionsPanel
            this.actionsPanel.AutoSize = true;
            this.actionsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.actionsPanel.Controls.Add(this.createLink);
            this.actionsPanel.Controls.Add(this.saveLink);
            this.actionsPanel.Location = new System.Drawing.Point(115, 194);
            this.actionsPanel.Name = StringTable.GetString177();
            this.actionsPanel.Size = new System.Drawing.Size(241, 26);
            this.actionsPanel.TabIndex = 11;
            // createLink
            this.createLink.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.createLink.LinkBehavior = ComponentFactory.Krypton.Toolkit.KryptonLinkBehavior.AlwaysUnderline;
            this.createLink.Location = new System.Drawing.Point(3, 3);
            this.createLink.Name = StringTable.GetString178();
            this.createLink.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.createLink.Size = new System.Drawing.Size(164, 20);
            this.createLink.TabIndex = 0;
            this.createLink.Text = StringTable.GetString179();
            this.createLink.Values.ExtraText = StringTable.GetString16();
            this.createLink.Values.Image = null;
            this.createLink.Values.Text = StringTable.GetString179();
            this.createLink.LinkClicked += new System.EventHandler(this.OnCreateClick);
            // saveLink
            this.saveLink.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
            this.saveLink.LinkBehavior = ComponentFactory.Krypton.Toolkit.KryptonLinkBehavior.AlwaysUnderline;
            this.saveLink.Location = new System.Drawing.Point(173, 3);
            this.saveLink.Name = StringTable.GetString180();
            this.saveLink.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.saveLink.Size = new System.Drawing.Size(65, 20);
            this.saveLink.TabIndex = 1;
            this.saveLink.Text = StringTable.GetString181();
            this.saveLink.Values.ExtraText = StringTable.GetString16();
            this.saveLink.Values.Image = null;
            this.saveLink.Values.Text = StringTable.GetString181();
            this.saveLink.LinkClicked += new System.EventHandler(this.OnSaveClick);
            // separatorPanel
            this.separatorPanel.AutoSize = true;
            this.separatorPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.separatorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.separatorPanel.Location = new System.Drawing.Point(0, 536);
            this.separatorPanel.Margin = new System.Windows.Forms.Padding(0);
            this.separatorPanel.Name = StringTable.GetString75();
            this.separatorPanel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.separatorPanel.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.GridHeaderColumnSheet;
            this.separatorPanel.Size = new System.Drawing.Size(582, 2);
            this.separatorPanel.TabIndex = 1;
            // footerPanel
            this.footerPanel.AutoSize = true;
            this.footerPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.footerPanel.Controls.Add(this.footerLayout);
            this.footerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.footerPanel.Location = new System.Drawing.Point(0, 538);
            this.footerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.footerPanel.Name = StringTable.GetString76();
            this.footerPanel.Padding = new System.Windows.Forms.Padding(10);
            this.footerPanel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
            this.footerPanel.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelAlternate;
            this.footerPanel.Size = new System.Drawing.Size(582, 50);
            this.footerPanel.TabIndex = 2;
            // footerLayout
            this.footerLayout.AutoSize = true;
            this.footerLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.footerLayout.BackColor = System.Drawing.Color.Transparent;
            this.footerLayout.ColumnCount = 3;
            this.footerLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.footerLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.footerLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.footerLayout.Controls.Add(this.acceptButton, 1, 0);
            this.footerLayout.Controls.Add(this.cancelButton, 2, 0);
            this.footerLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.footerLayout.Location = new System.Drawing.Point(10, 10);
            this.footerLayout.Margin = new System.Windows.Forms.Padding(0);
            this.footerLayout.Name = StringTable.GetString77();
            this.footerLayout.RowCount = 1;
            this.footerLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.footerLayout.Size = new System.Drawing.Size(562, 30);
            this.footerLayout.TabIndex = 0;
            // auxLayout
            this.auxLayout.AutoSize = true;
            this.auxLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.auxLayout.BackColor = System.Drawing.Color.Transparent;
            this.auxLayout.ColumnCount = 1;
            this.auxLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.auxLayout.Location = new System.Drawing.Point(0, 0);
            this.auxLayout.Margin = new System.Windows.Forms.Padding(0);
            this.auxLayout.Name = StringTable.GetString182();
            this.auxLayout.RowCount = 4;
            this.auxLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.auxLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.auxLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.auxLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.auxLayout.Size = new System.Drawing.Size(200, 100);
            this.auxLayout.TabIndex = 0;
            // EntryEditorForm
            this.AcceptButton = this.acceptButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(582, 588);
            this.Controls.Add(this.mainLayout);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetString183();
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = StringTable.GetString88();
            this.Load += new System.EventHandler(this.OnFormLoad);
            ((ISupportInitialize)this.auxPanel).EndInit();
            ((ISupportInitialize)this.parentGroup.Panel).EndInit();
            this.parentGroup.Panel.ResumeLayout(false);
            this.parentGroup.Panel.PerformLayout();
            ((ISupportInitialize)this.parentGroup).EndInit();
            this.parentGroup.ResumeLayout(false);
            this.parentLayout.ResumeLayout(false);
            this.parentLayout.PerformLayout();
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            ((ISupportInitialize)this.contentPanel).EndInit();
            this.contentPanel.ResumeLayout(false);
            this.contentPanel.PerformLayout();
            this.groupsLayout.ResumeLayout(false);
            this.groupsLayout.PerformLayout();
            ((ISupportInitialize)this.infoGroup.Panel).EndInit();
            this.infoGroup.Panel.ResumeLayout(false);
            this.infoGroup.Panel.PerformLayout();
            ((ISupportInitialize)this.infoGroup).EndInit();
            this.infoGroup.ResumeLayout(false);
            this.infoLayout.ResumeLayout(false);
            this.infoLayout.PerformLayout();
            ((ISupportInitialize)this.commandGroup.Panel).EndInit();
            this.commandGroup.Panel.ResumeLayout(false);
            this.commandGroup.Panel.PerformLayout();
            ((ISupportInitialize)this.commandGroup).EndInit();
            this.commandGroup.ResumeLayout(false);
            this.commandLayout.ResumeLayout(false);
            this.commandLayout.PerformLayout();
            this.iconPanel.ResumeLayout(false);
            this.iconPanel.PerformLayout();
            ((ISupportInitialize)this.iconPictureBox).EndInit();
            this.actionsPanel.ResumeLayout(false);
            this.actionsPanel.PerformLayout();
            ((ISupportInitialize)this.separatorPanel).EndInit();
            ((ISupportInitialize)this.footerPanel).EndInit();
            this.footerPanel.ResumeLayout(false);
            this.footerPanel.PerformLayout();
            this.footerLayout.ResumeLayout(false);
            this.footerLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
