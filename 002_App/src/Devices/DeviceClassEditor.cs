  /*
   * Edits one device class node from the tree: its type name, list name, two icons and the set of
   * report columns shown for it. PrepareView configures the column editor, locks names and icons
   * for classes whose formatted id starts with a fixed prefix, and calls ReinitializeData to copy
   * the node's values into the controls. Edits to the boxes, icons or columns set a shared
   * modified flag through SetModified, which ConfirmSave checks to offer applying before leaving.
   * _btnApply_Click validates the input, writes the column set and the class record in one
   * session, then synchronizes and refreshes the tree.
   */
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Drawing;
  using System.Windows.Forms;
  using ComponentFactory.Krypton.Toolkit;
  using Renlaza.FXWF;
  using A;
  using App.Bootstrap;
  using App.Catalog;
  using App.DeviceTree;
  using App.Filtering;
  using App.Import;
  using b;
  using DataAccess;
  using Reporting;
  using Sql;

  namespace App.Devices
  {
    /// <summary>
    /// Designer view for the node held in base.C; every value it shows or saves is read from or
    /// written to that node by key.
    /// </summary>
    [RegisteredName( "Tree.DeviceClassEditor" )]
    public class DeviceClassEditor : DesignerFormBase
    {
    #region Private Variables
    /// <summary>
    /// Set by SetModified; cleared by ReinitializeData and by ConfirmSave before it asks, so the
    /// prompt appears at most once per batch of edits.
    /// </summary>
    private bool _modified;
    /// <summary>
    /// Holds either the value read from the node or a prefix plus Base64 icon bytes produced by the
    /// icon picker; both forms go through ImageStore.GetImage.
    /// </summary>
    private string _deviceClassIconFile;
    private string _listIconFile;
    #endregion

    #region Constructor
    /// <summary>
    /// The instance is passed to LocalizeComponent only after InitializeComponent has created its
    /// controls.
    /// </summary>
    public DeviceClassEditor()
    {
      InitializeComponent();

      ( (GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance() ).LocalizeComponent( this );
    }
    #endregion

    #region Private Properties
    private string DeviceClassIconFile
    {
      get { return _deviceClassIconFile; }
      set
      {
        _deviceClassIconFile = value;
        // Assigning the property also redraws the preview at 32 by 32, so ReinitializeData and the
        // icon picker both update the picture just by setting it.
        _picDeviceClass.Image = (Image)Singleton<ImageStore>.GetInstance().GetImage( value ).ToBitmap2( 32, 32 );
      }
    }
    private string ListIconFile
    {
      get { return _listIconFile; }
      set
      {
        _listIconFile = value;
        _picList.Image = (Image)Singleton<ImageStore>.GetInstance().GetImage( value ).ToBitmap2( 32, 32 );
      }
    }
    #endregion

    #region Overrides
    public override void LoadData()
    {
      base.LoadData();
    }

    public override void PrepareView()
    {
      // Initialize the column editor
      _wizColumns.Icons = (ImageList)DeviceTreeCommands.GetSharedState();
      _wizColumns.Preferences = Singleton<ImageStore>.GetInstance();
      _wizColumns.RootItems = ReportTreeForm.BuildReportItems( false );

      // Set title
      _header.Text = AppBootstrap.FormatText( StringTable.GetString206(), new object[] { AppBootstrap.FormatText( (string)base.C.GetValue( StringTable.GetString207() ), new object[0] ) } );
      // The same formatted-id prefix test is repeated in _btnApply_Click, where it makes the save
      // use the stored names instead of the box text; here it locks the boxes and icon links so
      // the two agree.
      if ( ( (Guid)base.C.GetValue( StringTable.GetString208() ) ).ToString( StringTable.GetString209() ).StartsWith( StringTable.GetString210() ) )
      {
        // Disable the device class type name and list name edit boxes
        _txtTypeName.Enabled = false;
        _txtListName.Enabled = false;

        // Disable links
        _lnkChangeTypeIcon.Enabled = false;
        _lnkChangeListIcon.Enabled = false;
      }

      // Re-initialize all the controls
      ReinitializeData();

      // Runs after ReinitializeData so the controls are filled before the preview grid and node
      // are handed to the base class.
      base.A( _dgvColumnPreview, base.C );
      base.PrepareView();
    }

    public override void ConfirmSave()
    {
      base.C.HasValue( StringTable.GetString11() );

      // Ask whether to apply the pending changes
      if ( _modified )
      {
        // Cleared before the prompt, so answering No drops the edits; Yes runs the Apply handler,
        // and if its validation fails base.ConfirmSave still runs afterwards.
        _modified = false;

        if ( MessageBox.Show( AppBootstrap.FormatText( StringTable.GetString211(), new object[0] ), AppBootstrap.FormatText( StringTable.GetString212(), new object[0] ), MessageBoxButtons.YesNo ) == DialogResult.Yes )
          _btnApply_Click( this, EventArgs.Empty );
      }

      base.ConfirmSave();
    }
    #endregion

    #region Private Methods
    private void ReinitializeData()
    {
      // Load all fields
      _txtTypeName.Text                      = AppBootstrap.FormatText( (string)base.C.GetValue( StringTable.GetString213() ), new object[0] );
      _txtListName.Text                      = AppBootstrap.FormatText( (string)base.C.GetValue( StringTable.GetString207() ), new object[0] );
      this.DeviceClassIconFile               = (string)base.C.GetValue( StringTable.GetString214() );
      this.ListIconFile                      = (string)base.C.GetValue( StringTable.GetString215() );
      // Each stored field becomes a select column named by its key; an expression equal to the
      // sentinel string becomes null, so a field with that value and key K yields a bare column K.
      SelectColumnCollection col = new SelectColumnCollection();
      foreach ( SortColumn duic in base.C.Report().Fields )
        col.Add( new SelectColumn( new ColumnRef( duic.Key() ), ( duic.Expression() != StringTable.GetString216() ) ? duic.Expression() : null ) );
      SelectStatement selection = new SelectStatement( col, new DerivedTable( StringTable.GetString0() ), (SqlCondition)null );
      // The column editor holds the selection as SQL text in Filter; _btnApply_Click parses this
      // text back into a SelectStatement.
      _wizColumns.Filter = ( (SqlNode)selection ).ToSql( SqlOptions.CreateDefault() );

      // Reset last because assigning the box texts above fires _txtName_TextChanged, which would
      // otherwise leave the view marked as modified.
      _btnRefresh.Enabled = false;
      _modified = false;
    }

    private void SetModified()
    {
      _modified = true;

      // Enable the Refresh button
      _btnRefresh.Enabled = true;
    }
    #endregion

    #region Event Handlers
    private void _lnkChangeTypeIcon_LinkClicked( object sender, EventArgs e )
    {
      if ( ( (CommonDialog)_wizIcon ).ShowDialog() == DialogResult.OK )
      {
        // Store the bitmap
        using ( IconFileLoader imageWriter = new IconFileLoader( _wizIcon.SelectedPath ) )
        {
          System.IO.MemoryStream ms = new System.IO.MemoryStream();
          imageWriter.Get( _wizIcon.SelectedIconIndex ).Save( ms );
          ms.Seek( 0, System.IO.SeekOrigin.Begin );
          // The prefix marks the value as inline icon data rather than a stored name; ToArray
          // returns the whole stream whatever its position.
          string imageData = StringTable.GetString217() + Convert.ToBase64String( ms.ToArray() );

          // Both links are wired to this handler, so the sender picks which icon property receives
          // the data.
          if ( ReferenceEquals( sender, _lnkChangeTypeIcon ) )
            this.DeviceClassIconFile = imageData;
          else
            this.ListIconFile = imageData;
        }

        SetModified();
      }
    }

    private void _btnRevert_Click( object sender, EventArgs e )
    {
      // Revert the changes by reselecting the node
      base.C.HasValue( StringTable.GetString11() );
      // Selecting the node again reloads the view from it, discarding unsaved edits.
      base.D().Select( base.C );
    }

    private void _btnRefresh_Click( object sender, EventArgs e )
    {
      // Reload the data
      ReinitializeData();
    }

    private void _btnApply_Click( object sender, EventArgs e )
    {
      // Error checking
      if ( _txtTypeName.Text.Length == 0 || _txtListName.Text.Length == 0 )
      {
        MessageBox.Show( AppBootstrap.FormatText( StringTable.GetString96(), new object[0] ), AppBootstrap.FormatText( StringTable.GetString218(), new object[0] ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
        return;
      }

      // Collect the selected columns
      SelectStatement selection = Expressions.SqlStatementParser.ParseAsNode( _wizColumns.Filter );

      // Check the column names for duplicates
      List<string> columnName = new List<string>();
      // Only plain column references are checked; expression columns are skipped. For columns A,
      // B, A the second A stops the loop, shows A's display name, and nothing is saved.
      foreach ( SelectColumn entry in selection.SelectColumnList )
      {
        ColumnRef duic = entry.Node as ColumnRef;
        if ( duic != null )
        {
          if ( columnName.Contains( duic.ColumnName ) )
          {
            string displayName = AppBootstrap.FormatText( Singleton<MetadataSchema>.GetInstance().Find( StringTable.GetString0() ).GetColumns().Find( duic.ColumnName ).DisplayName, new object[0] );
            MessageBox.Show( AppBootstrap.FormatText( StringTable.GetString219(), new object[] { displayName } ), AppBootstrap.FormatText( StringTable.GetString218(), new object[0] ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
            return;
          }
          columnName.Add( duic.ColumnName );
        }
      }

      Guid deviceClassTypeId = (Guid)base.C.GetValue( StringTable.GetString208() );
      using ( ScopedHandle session = new ScopedHandle( AppBootstrap.CurrentSession() ) )
      {
        string tableName = (string)base.C.GetValue( StringTable.GetString220() );
        ReportDefinition dataSource;
        // A table name without the prefix gets a new named report definition whose table is the
        // formatted class id, and that name is written back to the node.
        if ( !tableName.StartsWith( StringTable.GetString221() ) )
        {
          tableName  = deviceClassTypeId.ToString( StringTable.GetString209() );
          dataSource = ReportDefinition.CreateNamed( StringTable.GetString222(), tableName, session.GetInner() );
          base.C.SetValue( StringTable.GetString220(), tableName );
        }
        else
          dataSource = base.C.Report();

        // Replace the stored column set with the selected one
        List<SortColumn> columns = new List<SortColumn>( base.C.Details() );
        ( (Collection<SortColumn>)dataSource.Fields ).Clear();
        dataSource.Fields.Columns().Clear();
        QueryDesignerForm.CopyColumnSettings( dataSource.Fields, selection, columns, true );
        dataSource.SaveToDatabase( session.GetInner() );

        // Store the device class
        bool keepStoredNames = deviceClassTypeId.ToString( StringTable.GetString209() ).StartsWith( StringTable.GetString210() );
        string deviceClassTypeName = keepStoredNames ? (string)base.C.GetValue( StringTable.GetString213() ) : _txtTypeName.Text;
        string listName            = keepStoredNames ? (string)base.C.GetValue( StringTable.GetString207() ) : _txtListName.Text;
        ListGenRuleService deviceClass = new ListGenRuleService();
        // Icons are taken from the properties, so locked classes keep the icon values loaded from
        // the node.
        deviceClass.SaveListGenRule( session.GetInner(), deviceClassTypeId, tableName, deviceClassTypeName, listName, this.DeviceClassIconFile, this.ListIconFile, null );

        // Reached only when every step above succeeds; an exception leaves the block through
        // Dispose alone.
        session.Release();
      }

      base.C.IsValid( true );
      List<INode> selectedNodes = new List<INode>();
      selectedNodes.Add( base.C );
      // The node is marked valid and synchronized under a fixed key before the tree redraws it.
      EntitySynchronizer.Synchronize<Guid>( selectedNodes, StringTable.GetString48(), base.D() );

      // Refresh tree
      base.D().Refresh( base.C );
    }

    /// <summary>
    /// Shared by both name boxes.
    /// </summary>
    private void _txtName_TextChanged( object sender, EventArgs e )
    {
      SetModified();
    }

    /// <summary>
    /// Raised by the column editor whenever its content changes.
    /// </summary>
    private void _wizColumns_ColumnsChanged( object sender, EventArgs e )
    {
      SetModified();
    }
    #endregion

    #region Dispose
    protected override void Dispose( bool disposing )
    {
      // components is never assigned in InitializeComponent, so the null check is what keeps
      // disposal from failing.
      if ( disposing && ( components != null ) )
        components.Dispose();
      base.Dispose( disposing );
    }
    #endregion

    #region Visual Studio .NET Generated Code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._tlpMain = new BufferedTableLayoutPanel();
      this._header = new ComponentFactory.Krypton.Toolkit.KryptonHeader();
      this._grpDeviceHierarchyEditor = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
      this._tlpDeviceHierarchyEditor = new System.Windows.Forms.TableLayoutPanel();
      this._lblType = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
      this._txtTypeName = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
      this._lblListType = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
      this._lblList = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
      this._txtListName = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
      this._lblDevice = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
      this._picDeviceClass = new System.Windows.Forms.PictureBox();
      this._picList = new System.Windows.Forms.PictureBox();
      this._lnkChangeListIcon = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
      this._lnkChangeTypeIcon = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
      this._lblColumnSelect = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
      this._wizColumns = new DataTableGridControl();
      this._fpnButtons = new DoubleBufferedFlowPanel();
      this._btnApply = new ComponentFactory.Krypton.Toolkit.KryptonButton();
      this._btnRefresh = new ComponentFactory.Krypton.Toolkit.KryptonButton();
      this._btnRevert = new ComponentFactory.Krypton.Toolkit.KryptonButton();
      this._dgvColumnPreview = new BoundEntryGrid();
      this._wizIcon = new ShellPathDialog();
      this._splt = new ComponentFactory.Krypton.Toolkit.KryptonSplitContainer();
      this._tlpMain.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this._grpDeviceHierarchyEditor ) ).BeginInit();
      this._grpDeviceHierarchyEditor.Panel.SuspendLayout();
      this._grpDeviceHierarchyEditor.SuspendLayout();
      this._tlpDeviceHierarchyEditor.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this._picDeviceClass ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this._picList ) ).BeginInit();
      this._fpnButtons.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this._dgvColumnPreview ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this._splt ) ).BeginInit();
      this._splt.Panel1.SuspendLayout();
      this._splt.Panel2.SuspendLayout();
      this._splt.SuspendLayout();
      this.SuspendLayout();
      // 
      // _tlpMain
      // 
      this._tlpMain.AutoSize = true;
      this._tlpMain.BackColor = System.Drawing.SystemColors.Window;
      this._tlpMain.ColumnCount = 3;
      this._tlpMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 10F ) );
      this._tlpMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
      this._tlpMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 10F ) );
      this._tlpMain.Controls.Add( this._header, 0, 0 );
      this._tlpMain.Controls.Add( this._grpDeviceHierarchyEditor, 1, 1 );
      this._tlpMain.Controls.Add( this._lblColumnSelect, 1, 2 );
      this._tlpMain.Controls.Add( this._wizColumns, 1, 3 );
      this._tlpMain.Controls.Add( this._fpnButtons, 1, 4 );
      this._tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this._tlpMain.Location = new System.Drawing.Point( 0, 0 );
      this._tlpMain.Name = StringTable.GetString223();
      this._tlpMain.RowCount = 5;
      this._tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle() );
      this._tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle() );
      this._tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle() );
      this._tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
      this._tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle() );
      this._tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 20F ) );
      this._tlpMain.Size = new System.Drawing.Size( 746, 396 );
      this._tlpMain.TabIndex = 5;
      this._tlpMain.SetColumnSpan( this._header, 3 );
      // 
      // _header
      // 
      this._header.Dock = System.Windows.Forms.DockStyle.Fill;
      this._header.Location = new System.Drawing.Point( 0, 0 );
      this._header.Margin = new System.Windows.Forms.Padding( 0 );
      this._header.Name = StringTable.GetString224();
      this._header.Size = new System.Drawing.Size( 746, 31 );
      this._header.TabIndex = 32;
      this._header.Values.Description = StringTable.GetString16();
      this._header.Values.Heading = StringTable.GetString218();
      this._header.Values.Image = null;
      // 
      // _grpDeviceHierarchyEditor
      // 
      this._grpDeviceHierarchyEditor.AutoSize = true;
      this._grpDeviceHierarchyEditor.Dock = System.Windows.Forms.DockStyle.Fill;
      this._grpDeviceHierarchyEditor.GroupBorderStyle = ComponentFactory.Krypton.Toolkit.PaletteBorderStyle.HeaderSecondary;
      this._grpDeviceHierarchyEditor.Location = new System.Drawing.Point( 10, 41 );
      this._grpDeviceHierarchyEditor.Margin = new System.Windows.Forms.Padding( 0, 10, 0, 10 );
      this._grpDeviceHierarchyEditor.Name = StringTable.GetString54();
      // 
      // _grpDeviceHierarchyEditor.Panel
      // 
      this._grpDeviceHierarchyEditor.Panel.Controls.Add( this._tlpDeviceHierarchyEditor );
      this._grpDeviceHierarchyEditor.Size = new System.Drawing.Size( 726, 62 );
      this._grpDeviceHierarchyEditor.TabIndex = 36;
      // 
      // _tlpDeviceHierarchyEditor
      // 
      this._tlpDeviceHierarchyEditor.AutoSize = true;
      this._tlpDeviceHierarchyEditor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._tlpDeviceHierarchyEditor.ColumnCount = 6;
      this._tlpDeviceHierarchyEditor.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
      this._tlpDeviceHierarchyEditor.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
      this._tlpDeviceHierarchyEditor.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 10F ) );
      this._tlpDeviceHierarchyEditor.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
      this._tlpDeviceHierarchyEditor.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
      this._tlpDeviceHierarchyEditor.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
      this._tlpDeviceHierarchyEditor.Controls.Add( this._lblType, 0, 0 );
      this._tlpDeviceHierarchyEditor.Controls.Add( this._txtTypeName, 1, 0 );
      this._tlpDeviceHierarchyEditor.Controls.Add( this._lblListType, 3, 0 );
      this._tlpDeviceHierarchyEditor.Controls.Add( this._lblList, 0, 1 );
      this._tlpDeviceHierarchyEditor.Controls.Add( this._txtListName, 1, 1 );
      this._tlpDeviceHierarchyEditor.Controls.Add( this._lblDevice, 3, 1 );
      this._tlpDeviceHierarchyEditor.Controls.Add( this._picDeviceClass, 4, 0 );
      this._tlpDeviceHierarchyEditor.Controls.Add( this._picList, 4, 1 );
      this._tlpDeviceHierarchyEditor.Controls.Add( this._lnkChangeListIcon, 5, 1 );
      this._tlpDeviceHierarchyEditor.Controls.Add( this._lnkChangeTypeIcon, 5, 0 );
      this._tlpDeviceHierarchyEditor.Dock = System.Windows.Forms.DockStyle.Top;
      this._tlpDeviceHierarchyEditor.Location = new System.Drawing.Point( 0, 0 );
      this._tlpDeviceHierarchyEditor.Name = StringTable.GetString225();
      this._tlpDeviceHierarchyEditor.RowCount = 2;
      this._tlpDeviceHierarchyEditor.RowStyles.Add( new System.Windows.Forms.RowStyle() );
      this._tlpDeviceHierarchyEditor.RowStyles.Add( new System.Windows.Forms.RowStyle() );
      this._tlpDeviceHierarchyEditor.Size = new System.Drawing.Size( 724, 60 );
      this._tlpDeviceHierarchyEditor.TabIndex = 35;
      // 
      // _lblType
      // 
      this._lblType.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._lblType.Location = new System.Drawing.Point( 3, 5 );
      this._lblType.Name = StringTable.GetString226();
      this._lblType.Size = new System.Drawing.Size( 112, 20 );
      this._lblType.TabIndex = 2;
      this._lblType.Values.Text = StringTable.GetString227();
      // 
      // _txtTypeName
      // 
      this._txtTypeName.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._txtTypeName.Location = new System.Drawing.Point( 121, 5 );
      this._txtTypeName.Name = StringTable.GetString228();
      this._txtTypeName.Size = new System.Drawing.Size( 151, 20 );
      this._txtTypeName.TabIndex = 28;
      this._txtTypeName.TextChanged += new System.EventHandler( this._txtName_TextChanged );
      // 
      // _lblListType
      // 
      this._lblListType.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._lblListType.Location = new System.Drawing.Point( 288, 5 );
      this._lblListType.Name = StringTable.GetString229();
      this._lblListType.Size = new System.Drawing.Size( 114, 20 );
      this._lblListType.TabIndex = 31;
      this._lblListType.Values.Text = StringTable.GetString230();
      // 
      // _lblList
      // 
      this._lblList.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._lblList.Location = new System.Drawing.Point( 3, 35 );
      this._lblList.Name = StringTable.GetString231();
      this._lblList.Size = new System.Drawing.Size( 100, 20 );
      this._lblList.TabIndex = 29;
      this._lblList.Values.Text = StringTable.GetString232();
      // 
      // _txtListName
      // 
      this._txtListName.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._txtListName.Location = new System.Drawing.Point( 121, 35 );
      this._txtListName.Name = StringTable.GetString233();
      this._txtListName.Size = new System.Drawing.Size( 151, 20 );
      this._txtListName.TabIndex = 30;
      this._txtListName.TextChanged += new System.EventHandler( this._txtName_TextChanged );
      // 
      // _lblDevice
      // 
      this._lblDevice.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._lblDevice.Location = new System.Drawing.Point( 288, 35 );
      this._lblDevice.Name = StringTable.GetString234();
      this._lblDevice.Size = new System.Drawing.Size( 101, 20 );
      this._lblDevice.TabIndex = 33;
      this._lblDevice.Values.Text = StringTable.GetString235();
      // 
      // _picDeviceClass
      // 
      this._picDeviceClass.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._picDeviceClass.Location = new System.Drawing.Point( 408, 3 );
      this._picDeviceClass.Name = StringTable.GetString236();
      this._picDeviceClass.Size = new System.Drawing.Size( 32, 24 );
      this._picDeviceClass.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this._picDeviceClass.TabIndex = 36;
      this._picDeviceClass.TabStop = false;
      // 
      // _picList
      // 
      this._picList.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._picList.Location = new System.Drawing.Point( 408, 33 );
      this._picList.Name = StringTable.GetString237();
      this._picList.Size = new System.Drawing.Size( 32, 24 );
      this._picList.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this._picList.TabIndex = 8;
      this._picList.TabStop = false;
      // 
      // _lnkChangeListIcon
      // 
      this._lnkChangeListIcon.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._lnkChangeListIcon.Location = new System.Drawing.Point( 446, 35 );
      this._lnkChangeListIcon.Name = StringTable.GetString238();
      this._lnkChangeListIcon.Size = new System.Drawing.Size( 82, 20 );
      this._lnkChangeListIcon.TabIndex = 8;
      this._lnkChangeListIcon.Values.Text = StringTable.GetString168();
      this._lnkChangeListIcon.LinkClicked += new System.EventHandler( this._lnkChangeTypeIcon_LinkClicked );
      // 
      // _lnkChangeTypeIcon
      // 
      this._lnkChangeTypeIcon.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._lnkChangeTypeIcon.Location = new System.Drawing.Point( 446, 5 );
      this._lnkChangeTypeIcon.Name = StringTable.GetString239();
      this._lnkChangeTypeIcon.Size = new System.Drawing.Size( 82, 20 );
      this._lnkChangeTypeIcon.TabIndex = 8;
      this._lnkChangeTypeIcon.Values.Text = StringTable.GetString168();
      this._lnkChangeTypeIcon.LinkClicked += new System.EventHandler( this._lnkChangeTypeIcon_LinkClicked );
      // 
      // _lblColumnSelect
      // 
      this._lblColumnSelect.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._lblColumnSelect.Location = new System.Drawing.Point( 10, 116 );
      this._lblColumnSelect.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
      this._lblColumnSelect.Name = StringTable.GetString240();
      this._lblColumnSelect.Size = new System.Drawing.Size( 128, 20 );
      this._lblColumnSelect.TabIndex = 39;
      this._lblColumnSelect.Values.Text = StringTable.GetString241();
      // 
      // _wizColumns
      // 
      this._wizColumns.Dock = System.Windows.Forms.DockStyle.Fill;
      this._wizColumns.Icons = null;
      this._wizColumns.Location = new System.Drawing.Point( 10, 139 );
      this._wizColumns.Margin = new System.Windows.Forms.Padding( 0 );
      this._wizColumns.Name = StringTable.GetString242();
      this._wizColumns.Preferences = null;
      this._wizColumns.Size = new System.Drawing.Size( 726, 207 );
      this._wizColumns.Filter = null;
      this._wizColumns.TabIndex = 37;
      this._wizColumns.AdvancedColumns = false;
      this._wizColumns.ContentChanged += new System.EventHandler( this._wizColumns_ColumnsChanged );
      // 
      // _fpnButtons
      // 
      this._fpnButtons.AutoSize = true;
      this._fpnButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._fpnButtons.Controls.Add( this._btnApply );
      this._fpnButtons.Controls.Add( this._btnRefresh );
      this._fpnButtons.Controls.Add( this._btnRevert );
      this._fpnButtons.Dock = System.Windows.Forms.DockStyle.Right;
      this._fpnButtons.Location = new System.Drawing.Point( 478, 356 );
      this._fpnButtons.Margin = new System.Windows.Forms.Padding( 10, 10, 0, 10 );
      this._fpnButtons.Name = StringTable.GetString243();
      this._fpnButtons.Size = new System.Drawing.Size( 258, 30 );
      this._fpnButtons.TabIndex = 34;
      this._fpnButtons.WrapContents = false;
      // 
      // _btnApply
      // 
      this._btnApply.AutoSize = true;
      this._btnApply.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._btnApply.Location = new System.Drawing.Point( 3, 3 );
      this._btnApply.MinimumSize = new System.Drawing.Size( 80, 24 );
      this._btnApply.Name = StringTable.GetString63();
      this._btnApply.Size = new System.Drawing.Size( 80, 24 );
      this._btnApply.TabIndex = 0;
      this._btnApply.Values.Text = StringTable.GetString64();
      this._btnApply.Click += new System.EventHandler( this._btnApply_Click );
      // 
      // _btnRefresh
      // 
      this._btnRefresh.AutoSize = true;
      this._btnRefresh.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._btnRefresh.Location = new System.Drawing.Point( 89, 3 );
      this._btnRefresh.MinimumSize = new System.Drawing.Size( 80, 24 );
      this._btnRefresh.Name = StringTable.GetString65();
      this._btnRefresh.Size = new System.Drawing.Size( 80, 24 );
      this._btnRefresh.TabIndex = 1;
      this._btnRefresh.Values.Text = StringTable.GetString66();
      this._btnRefresh.Click += new System.EventHandler( this._btnRefresh_Click );
      // 
      // _btnRevert
      // 
      this._btnRevert.AutoSize = true;
      this._btnRevert.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._btnRevert.Location = new System.Drawing.Point( 175, 3 );
      this._btnRevert.MinimumSize = new System.Drawing.Size( 80, 24 );
      this._btnRevert.Name = StringTable.GetString67();
      this._btnRevert.Size = new System.Drawing.Size( 80, 24 );
      this._btnRevert.TabIndex = 2;
      this._btnRevert.Values.Text = StringTable.GetString68();
      this._btnRevert.Click += new System.EventHandler( this._btnRevert_Click );
      // 
      // _dgvColumnPreview
      // 
      this._dgvColumnPreview.AllowUserToAddRows = false;
      this._dgvColumnPreview.AllowUserToDeleteRows = false;
      this._dgvColumnPreview.AllowUserToResizeRows = false;
      this._dgvColumnPreview.Dock = System.Windows.Forms.DockStyle.Fill;
      this._dgvColumnPreview.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
      this._dgvColumnPreview.SetParentItem( null );
      this._dgvColumnPreview.Location = new System.Drawing.Point( 0, 0 );
      this._dgvColumnPreview.Margin = new System.Windows.Forms.Padding( 0 );
      this._dgvColumnPreview.Name = StringTable.GetString244();
      this._dgvColumnPreview.RowHeadersVisible = false;
      this._dgvColumnPreview.SetEditable( false );
      this._dgvColumnPreview.SetContextMenuBuilder( null );
      this._dgvColumnPreview.SetContextMenu( null );
      this._dgvColumnPreview.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this._dgvColumnPreview.Size = new System.Drawing.Size( 746, 125 );
      this._dgvColumnPreview.TabIndex = 38;
      this._dgvColumnPreview.VirtualMode = true;
      // 
      // _splt
      // 
      this._splt.Cursor = System.Windows.Forms.Cursors.Default;
      this._splt.Dock = System.Windows.Forms.DockStyle.Fill;
      this._splt.Location = new System.Drawing.Point( 0, 0 );
      this._splt.Name = StringTable.GetString245();
      this._splt.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // _splt.Panel1
      // 
      this._splt.Panel1.Controls.Add( this._tlpMain );
      // 
      // _splt.Panel2
      // 
      this._splt.Panel2.Controls.Add( this._dgvColumnPreview );
      this._splt.SeparatorStyle = ComponentFactory.Krypton.Toolkit.SeparatorStyle.HighProfile;
      this._splt.Size = new System.Drawing.Size( 746, 526 );
      this._splt.SplitterDistance = 396;
      this._splt.TabIndex = 6;
      // 
      // DeviceClassEditor
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add( this._splt );
      this.Name = StringTable.GetString246();
      this.Size = new System.Drawing.Size( 746, 526 );
      this._tlpMain.ResumeLayout( false );
      this._tlpMain.PerformLayout();
      this._grpDeviceHierarchyEditor.Panel.ResumeLayout( false );
      this._grpDeviceHierarchyEditor.Panel.PerformLayout();
      ( (System.ComponentModel.ISupportInitialize)( this._grpDeviceHierarchyEditor ) ).EndInit();
      this._grpDeviceHierarchyEditor.ResumeLayout( false );
      this._tlpDeviceHierarchyEditor.ResumeLayout( false );
      this._tlpDeviceHierarchyEditor.PerformLayout();
      ( (System.ComponentModel.ISupportInitialize)( this._picDeviceClass ) ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)( this._picList ) ).EndInit();
      this._fpnButtons.ResumeLayout( false );
      this._fpnButtons.PerformLayout();
      ( (System.ComponentModel.ISupportInitialize)( this._dgvColumnPreview ) ).EndInit();
      this._splt.Panel1.ResumeLayout( false );
      this._splt.Panel1.PerformLayout();
      this._splt.Panel2.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this._splt ) ).EndInit();
      this._splt.ResumeLayout( false );
      this.ResumeLayout( false );

    }
    #endregion

    #region Private Members
    private System.ComponentModel.IContainer components;
    private BufferedTableLayoutPanel _tlpMain;
    private ComponentFactory.Krypton.Toolkit.KryptonHeader _header;
    private DoubleBufferedFlowPanel _fpnButtons;
    private ComponentFactory.Krypton.Toolkit.KryptonButton _btnApply;
    /// <summary>
    /// Enabled only while the view holds unsaved edits; clicking it reloads from the node.
    /// </summary>
    private ComponentFactory.Krypton.Toolkit.KryptonButton _btnRefresh;
    private ComponentFactory.Krypton.Toolkit.KryptonButton _btnRevert;
    private System.Windows.Forms.TableLayoutPanel _tlpDeviceHierarchyEditor;
    private ComponentFactory.Krypton.Toolkit.KryptonLabel _lblType;
    private ComponentFactory.Krypton.Toolkit.KryptonTextBox _txtTypeName;
    private ComponentFactory.Krypton.Toolkit.KryptonLabel _lblList;
    private ComponentFactory.Krypton.Toolkit.KryptonTextBox _txtListName;
    private ComponentFactory.Krypton.Toolkit.KryptonLabel _lblListType;
    private ComponentFactory.Krypton.Toolkit.KryptonLabel _lblDevice;
    private ComponentFactory.Krypton.Toolkit.KryptonLinkLabel _lnkChangeTypeIcon;
    private System.Windows.Forms.PictureBox _picList;
    private ComponentFactory.Krypton.Toolkit.KryptonLinkLabel _lnkChangeListIcon;
    /// <summary>
    /// One picker serves both icon links; its selected path and icon index are read after it closes
    /// with OK.
    /// </summary>
    private ShellPathDialog _wizIcon;
    private System.Windows.Forms.PictureBox _picDeviceClass;
    private ComponentFactory.Krypton.Toolkit.KryptonGroup _grpDeviceHierarchyEditor;
    /// <summary>
    /// Its Filter text is the single source of the column selection between loading and applying.
    /// </summary>
    private DataTableGridControl _wizColumns;
    /// <summary>
    /// Lives in the lower split panel and is given to base.A together with the node in PrepareView.
    /// </summary>
    private BoundEntryGrid _dgvColumnPreview;
    private ComponentFactory.Krypton.Toolkit.KryptonLabel _lblColumnSelect;
    private ComponentFactory.Krypton.Toolkit.KryptonSplitContainer _splt;
    #endregion
  }
}
