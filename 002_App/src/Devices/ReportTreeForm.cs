using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Renlaza.FXWF;
using A;
using B;
using C;
using D;
using b;
using Items;
using Scopes;
using Services;
using Widgets;

namespace App.Devices
{
	[ControlName( "Tree.ReportTree" )]
	public class ReportTreeForm : DesignerFormBase
	{
		private KryptonHeader headerControl;
		private ReportTreeView tv;
		private KryptonButton btnSave;
		private KryptonButton btnCancel;
		private KryptonButton btnSaveAs;
		private KryptonCheckButton ckTopic;
		private bool dirty = false;
		
		
		private LayoutPanel tableLayoutPanel1;
		private ButtonFlowPanel topicPanel;
		private SectionTabControl tabControl1;
		private KryptonTextBox dataCells;
		private ButtonFlowPanel buttonPanel;
		private LayoutPanel tableLayoutPanel2;
		private KryptonGroup kryptonGroup1;
		private ValueSelector topicSelector;
		private KryptonLabel lblTopicDescription;
		private KryptonGroup kryptonGroup2;
		private TabPage tabPage1;
		private KryptonLabel label1;
		
		public ReportTreeForm()
		{
		
			InitializeComponent();
			( ( GuiAbstractionWF )ServiceLocator<GuiHost>.a() ).A( this );
		}
		
		/// <summary>
		/// Builds the value list for the topic selector. Top-level catalog relations named in the
		/// GetString330 list, plus GetString20 when includeCurrent is true, each become a group.
		/// The relation named by GetString100 adds its members directly at the root. Members named
		/// in GetString331 are skipped.
		/// </summary>
		public static ReportItemList BuildReportItems( bool includeCurrent )
		{
			//Get the topics selected
			var currentTopics = new List<string>( StringTable.GetString330().Split( StringTable.GetString95().ToCharArray() ) );
			if( includeCurrent ) currentTopics.Add( StringTable.GetString20() );
			var unionTopics = new List<string>( StringTable.GetString331().Split( StringTable.GetString95().ToCharArray() ) );
			
			var reports = new ReportItemList();
			foreach( ItemInfo reportRelation in ServiceLocator<CatalogService>.a().A( StringTable.GetString0() ).B() )   //Goes through all Reports
			{
				//Is Top Level Report in Current List?
				if( currentTopics.Contains( reportRelation.A() ) )
				{
					//Top Level Current
					ReportItemList topTopic = null;
					if( reportRelation.A() != StringTable.GetString100() )
					{
					
						var topItem = new ReportItem( null, FieldSettings.None, Localizer.A( reportRelation.a(), new object[0] ), reportRelation.B(), reportRelation.B() );
						reports.Add( topItem );
						topTopic = topItem.c();
					
					}
					else
					{
						topTopic = reports;
					}
					foreach( CatalogItem union in ServiceLocator<CatalogService>.a().A( StringTable.GetString0() ).a() )
					{
						if( union.c() == reportRelation.A() && !unionTopics.Contains( union.A() ) )
						{
						
							var title = ( ( IColumnBuilder )new ColumnNode( union.A() ) ).A( ColumnBuilderFactory.A() );
							var unionItem = new ReportItem( title, union.D(), Localizer.A( union.B(), new object[0] ), union.b(), union.b() ) ;
							topTopic.Add( unionItem );
						}
					}
					
				}
			} 
			
			
			return reports;
		}
		
		public override void Initialize()
		{
			topicSelector.A( new ValueSelector.ei( QueryDesignerForm.GetColumnValues ) );
			base.Initialize();
		}
		
		public override void Activate()
		{
			headerControl.Values.Description = Localizer.A( StringTable.GetString332(), new object[] { base.C.A( StringTable.GetString17() ) } );
			topicSelector.A( ( ImageList )EntryService.b() );
			topicSelector.A( ServiceLocator<ImageProvider>.a() );
			
			base.C.d().e();
			base.C.d().a( Localizer.A() );
			
			// Reloading the value lists and the tree resets the form to the saved report, so the
			// edit state starts clean and Cancel is disabled.
			topicSelector.A( BuildReportItems( true ) );
			dirty = false;
			btnCancel.Enabled = false;
			LoadTopics();
			base.Activate();
		}
		
		public override void ConfirmClose()
		{
			base.C.a( StringTable.GetString11() );
			// The prompt appears only for unapplied edits. dirty is cleared even when the user
			// answers No, so the base close does not see stale state.
			if( dirty && MessageBox.Show( Localizer.A( StringTable.GetString333(), new object[0] ), Localizer.A( StringTable.GetString334(), new object[0] ), MessageBoxButtons.YesNo ) == DialogResult.Yes )
			{
				Save( this, EventArgs.Empty );
			}
			dirty = false;
			base.ConfirmClose();
		}
		
		private void LoadTopics()
		{
			IColumnFilter topicConditionRestriction = null;
			De unionConditionRestriction = null;
			De unionRestriction = null;
			
			// When several filters have B() true, the last one wins here, matching the filter Save
			// writes to.
			foreach( FG filter in base.C.d().B() )
			{
				if( filter.B() )
				{
					foreach( Ff condition in filter.c() )
					{
						// Conditions whose a() is a cP, or whose B() is true, belong to other
						// features and are left alone. Of the rest, A() false is the topic
						// expression and A() true is the exclude list that Save writes.
						if( !( condition.a() is cP ) && !condition.B() )
						{
							if( !condition.A() )
							{
								topicConditionRestriction = condition.a();
							}
							else
							{
								 unionConditionRestriction = condition.a() as De;
							}
						}
					}
					unionRestriction = filter.b().Where as De;
					// Only an In restriction is the include list Save writes; any other Where
					// clause is ignored so the tree falls back to its defaults.
					if( unionRestriction != null && unionRestriction.Type != DE.In )
					{
						unionRestriction = null;
					}
				}
			}
			
			IColumnFilter descriptionQuery = new De( DE.NotNull, new ColumnNode( StringTable.GetString335() ) );
			if( topicConditionRestriction != null )
			{
				descriptionQuery = DataQuery.A( descriptionQuery, ( IColumnFilter )( ( IColumnBuilder )topicConditionRestriction ).Clone() );
			}
			DataTable descriptionTable = Localizer.A().B( ( IColumnBuilder )DataQuery.A( StringTable.GetString0(), descriptionQuery ) );
			if( descriptionTable.Rows.Count > 0 )
			{
				lblTopicDescription.Text = Localizer.A( StringTable.GetString336(), new object[] { descriptionTable.Rows[0][StringTable.GetString337()] } );
			}
			else
			{
				lblTopicDescription.Text = StringTable.GetString280();
			}
			
			// Works on a clone so that the rest of the loading below, which sets flags and clears
			// children, does not change the repository's shared tree.
			var root = ( DeviceClassItem )( ( ICloneable )ServiceLocator<DeviceRepository>.a().A() ).Clone();
			var items = new List<DeviceClassItem>();
			
			var allClasses = new NodeDefinition();
			allClasses.A( StringTable.GetString220(), StringTable.GetString338() );
			allClasses.A( StringTable.GetString17(), StringTable.GetString339() );
			allClasses.A( StringTable.GetString18(), StringTable.GetString340() );
			allClasses.A( StringTable.GetString341(), true );
			allClasses.A( StringTable.GetString342(), new Guid( StringTable.GetString343() ) );
			items.Add( allClasses );
			
			// Builds the top-level list in a fixed order: the synthetic "all classes" node, then
			// the top class, then the project class, then the filtered class.
			items.AddRange( root.A( ( Predicate<DeviceClassItem> )null, new Predicate<DeviceClassItem>[] { IsTopClass, AnyClass } ) );
			items.AddRange( root.A( ( Predicate<DeviceClassItem> )null, new Predicate<DeviceClassItem>[] { IsProjectClass } ) );
			items.AddRange( root.A( ( Predicate<DeviceClassItem> )null, new Predicate<DeviceClassItem>[] { IsFilteredClass } ) );
			
			foreach( var item in items )
			{
				var classId = ( Guid )item.A( StringTable.GetString344() );
				if( classId == new Guid( StringTable.GetString345() ) )
				{
					item.A( StringTable.GetString17(), StringTable.GetString346() );
				}
				else if( classId == new Guid( StringTable.GetString347() ) )
				{
					// The project class is re-populated for the report's own id. It is forced
					// checked only when that produces children.
					root.A( StringTable.GetString348(), base.C.A( StringTable.GetString342() ) );
					item.F();
					if( ( ( ICollection<DeviceClassItem> )item ).Count > 0 )
					{
						item.A( StringTable.GetString349(), true );
					}
				}
				else if( classId == new Guid( StringTable.GetString350() ) )
				{
					// Children of this class are cleared, so it shows as a single node.
					item.a( false );
					item.d().B().Clear();
				}
			}
			
			var unassigned = new NodeDefinition();
			unassigned.A( StringTable.GetString220(), StringTable.GetString351() );
			unassigned.A( StringTable.GetString17(), StringTable.GetString352() );
			unassigned.A( StringTable.GetString18(), StringTable.GetString340() );
			unassigned.A( StringTable.GetString341(), true );
			unassigned.A( StringTable.GetString353(), true );
			unassigned.A( StringTable.GetString342(), new Guid( StringTable.GetString354() ) );
			items.Add( unassigned );
			
			var other = new NodeDefinition();
			other.A( StringTable.GetString220(), StringTable.GetString355() );
			other.A( StringTable.GetString17(), StringTable.GetString356() );
			other.A( StringTable.GetString18(), StringTable.GetString32() );
			other.A( StringTable.GetString341(), true );
			other.A( StringTable.GetString353(), true );
			other.A( StringTable.GetString342(), new Guid( StringTable.GetString357() ) );
			items.Add( other );
			
			var unionRestrictions = new List<Guid>();
			if( unionRestriction != null && unionRestriction.Type == DE.In )
			{
				foreach( LiteralValue restriction in ( IItemCollection<INamedNode> )( cr )unionRestriction.RightArgument )
				{
					unionRestrictions.Add( ( Guid )restriction.Value );
				}
			}
			var unionFilterRestrictions = new List<Guid>();
			if( unionConditionRestriction != null && unionConditionRestriction.Type == DE.NotIn )
			{
				foreach( LiteralValue restriction in ( IItemCollection<INamedNode> )( cr )unionConditionRestriction.RightArgument )
				{
					unionFilterRestrictions.Add( ( Guid )restriction.Value );
				}
			}
			
			// Owner drawing is switched off while nodes are added and restored afterwards.
			tv.DrawMode = TreeViewDrawMode.Normal;
			tv.Nodes.Clear();
			foreach( var myEntry in items )
			{
				// Every top-level entry gets the GetString358 flag before its node is built.
				myEntry.A( StringTable.GetString358(), true );
				AddListNode( tv.Nodes, myEntry, unionRestrictions, unionFilterRestrictions, false );
			}
			tv.DrawMode = TreeViewDrawMode.OwnerDrawText;
			
			Refresh();
			
			topicSelector.A( topicConditionRestriction != null ? ( ( IColumnBuilder )topicConditionRestriction ).A( ColumnBuilderFactory.A() ) : null );
		}
		
		private static void AddListNode( TreeNodeCollection nodes, DeviceClassItem myListEntry, IList<Guid> unionRestrictions, IList<Guid> unionFilterRestrictions, bool parentChecked )
		{
			var myTreeNode = new TreeNode();
			myTreeNode.Text = DeviceRepository.A( myListEntry, StringTable.GetString280() );
			var myNodeTag = new NodeTag( myListEntry );
			if( TextParser.B( myListEntry.A( StringTable.GetString353() ) ) )
			{
				myNodeTag.A( new bool?( false ) );
			}
			myTreeNode.Tag = myNodeTag;
			myTreeNode.ImageKey = DeviceRepository.a( myListEntry ) ?? StringTable.GetString359();
			
			var id = ( Guid )myListEntry.A( StringTable.GetString342() );
			//Only Check if Top Level or in the Union Restrictor
			if( TextParser.B( myListEntry.A( StringTable.GetString349() ) ) )
			{
				myTreeNode.Checked = true;
				myNodeTag.a( true );
				myNodeTag.A( true );
			}
			else
			{
				// Mirrors GetChecked: a node is checked if its parent is checked and it is not in
				// the exclude list, if it is named in the include list, or if it carries the
				// GetString353 flag.
				myTreeNode.Checked = parentChecked && !unionFilterRestrictions.Contains( id ) || unionRestrictions.Contains( id ) || TextParser.B( myListEntry.A( StringTable.GetString353() ) );
			}
			//Continue Recursively
			if( TextParser.B( myListEntry.A( StringTable.GetString341() ) ) )
			{
				if( myListEntry.d() == null )
				{
					myListEntry.a( false );
				}
				bool useReports = false;
				foreach( FG fo in myListEntry.d().B() )
				{
					if( fo.B() )
					{
						useReports = true;
					}
				}
				// Children are only added when the entry has at least one filter whose B() is
				// true; otherwise the node is added as a leaf.
				if( useReports )
				{
				
					foreach( DeviceClassItem listEntry in ( IEnumerable<DeviceClassItem> )myListEntry )
					{
						AddListNode( myTreeNode.Nodes, listEntry, unionRestrictions, unionFilterRestrictions, myTreeNode.Checked );
					}
				}
			}
			if( nodes != null )
			{
				nodes.Add( myTreeNode );
			}
			
		}
		
		///<summary>
		/// Save the data to the Report Project
		///</summary>
		private void Save( object sender, EventArgs e )
		{
			FG selectedFilter = null;
			foreach( FG filter in base.C.d().B() )
			{
				if( filter.B() )
				{
					selectedFilter = filter;
				}
			}
			// Save needs an active filter to write into; with none it throws instead of creating
			// one.
			if( selectedFilter == null )
			{
				throw new Exception( StringTable.GetString360() );
			}
			
			IColumnFilter topicConditionRestriction = null;
			if( !string.IsNullOrEmpty( topicSelector.b() ) )
			{
				topicConditionRestriction = ColumnTreeBuilder.B( topicSelector.b() );
			}
			
			// Iterates over a copy because items are removed from the live collection. This drops
			// the old topic expression and the old exclude list before they are rebuilt, and keeps
			// conditions whose a() is a cP or whose B() is true.
			foreach( var condition in new List<Ff>( selectedFilter.c() ) )
			{
				if( !condition.A() && !condition.B() && !( condition.a() is cP ) )
				{
					selectedFilter.c().Remove( condition );
				}
				if( condition.A() )
				{
					selectedFilter.c().Remove( condition );
				}
			}
			
			//Turn Selected Filter back On.
			if( topicConditionRestriction != null )
			{
				selectedFilter.c().Add( new Ff( false, false, topicConditionRestriction ) );
			}
			
			
			//Get List of all Checked nodes for Top Level UI
			var unionTopics = new List<Guid>();
			var unionTopicsNot = new List<Guid>();
			
			GetChecked( tv.Nodes, unionTopics, unionTopicsNot, false );
			
			// An empty In list would not be a valid restriction, so a single placeholder id from
			// GetString361 stands in when nothing is checked.
			if( unionTopics.Count == 0 ) unionTopics.Add( new Guid( StringTable.GetString361() ) );
			
			var topicValues = new cr();
			foreach( var topicId in unionTopics )
			{
				( ( IItemCollection<INamedNode> )topicValues ).Add( new LiteralValue( topicId ) );
			}
			var unionRestriction = new De( DE.In, new ColumnNode( StringTable.GetString342() ), topicValues );
			selectedFilter.b().Where = unionRestriction;
			
			//add Not restriction for checked then unchecked items.
			var notValues = new cr();
			// The NotIn condition is added only when something is excluded. LoadTopics recognises
			// it by A() being true.
			if( unionTopicsNot.Count > 0 )
			{
				foreach( var topicId in unionTopicsNot )
				{
					( ( IItemCollection<INamedNode> )notValues ).Add( new LiteralValue( topicId ) );
				}
				selectedFilter.c().Add( new Ff( true, false, new De( DE.NotIn, new ColumnNode( StringTable.GetString342() ), notValues ) ) );
			}
			
			// The GetString348 parameter is always removed first and re-added only when the
			// project class is included, so clearing that class leaves no stale parameter.
			foreach( var parameter in new List<FF>( base.C.d().D() ) )
			{
				if( PathMatcher.A( parameter.A(), StringTable.GetString348() ) )
				{
					base.C.d().D().Remove( parameter );
				}
			}
			if( unionTopics.Contains( new Guid( StringTable.GetString347() ) ) )
			{
				base.C.d().D().Add( new FF( StringTable.GetString348(), new LiteralValue( ( Guid )base.C.A( StringTable.GetString342() ) ) ) );
			}
			
			// The report is saved within a session and then refreshed, and dirty is cleared so
			// ConfirmClose does not prompt again.
			base.C.F();
			using( var session = new ContextSession( Localizer.A() ) )
			{
				base.C.d().B( session.A() );
				session.a();
			}
			dirty = false;
			base.D().Refresh( base.C );
		}
		
		///<summary>
		/// Collect the checked and the excluded classes
		///</summary>
		private void GetChecked( TreeNodeCollection treeNode, IList<Guid> unionTopics, IList<Guid> unionTopicsNot, bool parentChecked )
		{
			foreach( TreeNode myTreeNode in treeNode )
			{
				var myNodeTag = myTreeNode.Tag as NodeTag;
				if( myNodeTag != null )
				{
					var myListEntry = myNodeTag.A() as DeviceClassItem;
					if( myListEntry != null )
					{
						if( !TextParser.B( myListEntry.A( StringTable.GetString353() ) ) )
						{
							var topicId = ( Guid )myListEntry.A( StringTable.GetString342() );
							if( myTreeNode.Checked )
							{
								// Children of a checked node are covered by the parent's include
								// and are not listed again.
								if( !parentChecked ) unionTopics.Add( topicId );
								GetChecked( myTreeNode.Nodes, unionTopics, unionTopicsNot, true );
							}
							else
							{
								if( !parentChecked )
								{
									GetChecked( myTreeNode.Nodes, unionTopics, unionTopicsNot, false );
								}
								else
								{
									unionTopicsNot.Add( topicId ); //Add All Parents. Children will be added by default
									GetChecked( myTreeNode.Nodes, unionTopics, unionTopicsNot, true );
								}
							}
						}
						else
						{
							// Nodes flagged with GetString353 have no id of their own to store;
							// their children are walked as if under a checked parent, so only
							// unchecked children become excludes.
							GetChecked( myTreeNode.Nodes, unionTopics, unionTopicsNot, true );
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Any edit to the expression marks the form dirty and blanks the description, which is
		/// only recomputed from saved state on load.
		/// </summary>
		private void topicSelector_Changed( object sender, EventArgs e )
		{
			dataCells.Text = topicSelector.b();
			dirty = true;
			btnCancel.Enabled = true;
			lblTopicDescription.Text = StringTable.GetString16();
		}
		
		/// <summary>
		/// Discards edits by asking the host to reload the report, which runs Activate again.
		/// </summary>
		private void Cancel( object sender, EventArgs e )
		{
			base.D().Refresh( base.C );
		}
		
		private int treeEventSkip = 0;
		/// <summary>
		/// Guards against re-entry: setting Checked on child nodes raises AfterCheck again, and the
		/// counter makes those nested events return at once so only the user's click cascades.
		/// Increment and decrement must stay paired or the tree stops responding to checks.
		/// </summary>
		private void tc_AfterCheck( System.Object sender, TreeViewEventArgs e )
		{
			//Called Recursively
			if( treeEventSkip > 0 ) return;
			treeEventSkip++;
			CheckDown( e.Node.Nodes, e.Node.Checked );
			Refresh();
			treeEventSkip--;
			dirty = true;
			btnCancel.Enabled = true;
			lblTopicDescription.Text = StringTable.GetString16();
		}
		
		///<summary>
		/// Recursively check all children
		///</summary>
		private void CheckDown( TreeNodeCollection treeNode, bool value )
		{
			foreach( TreeNode myTreeNode in treeNode )
			{
				myTreeNode.Checked = value;
				CheckDown( myTreeNode.Nodes, value );
			}
		}
		
		///<summary>
		/// Recursively Pass through Tree
		///</summary>
		private void Refresh()
		{
			// Refresh is also called from inside tc_AfterCheck, so this nests the skip counter
			// rather than setting a flag; the decrement only re-enables events once the outermost
			// caller finishes.
			treeEventSkip++;
			foreach( TreeNode myTreeNode in tv.Nodes )
			{
				//Continue Recursively
				CheckValue( myTreeNode, false );
			}
			treeEventSkip--;
			tv.Refresh();
		}
		
		///<summary>
		/// Recursively Check for Ubiquitous and Full Checks
		/// </summary>   
		/// <param name="checkParents">Force the node checked when a child is checked or mixed</param>
		private bool? CheckValue( TreeNode treeNode, bool checkParents )
		{
			var nt = treeNode.Tag as NodeTag;
			bool? includesUbiquitus = treeNode.Checked;
			if( nt != null )
			{
			
				var myEntry = nt.A() as DeviceClassItem;
				
				foreach( TreeNode childNode in treeNode.Nodes )
				{
					
					if( includesUbiquitus.HasValue && includesUbiquitus.Value != childNode.Checked )
					{
						var ilw = nt.b();
						if( !ilw.HasValue || nt.b().Value )
						{
							includesUbiquitus = null;
						}
					}
					
					//Continue Recursively
					var checkOverride = CheckValue( childNode, treeNode.Checked );
					
					if( !checkOverride.HasValue || checkOverride.Value )
					{
						if( checkParents )
						{
							treeNode.Checked = true;
						}
					}
					// Any disagreement between a child's subtree and this node, or a mixed child,
					// makes this node mixed.
					if( !checkOverride.HasValue || !includesUbiquitus.HasValue || checkOverride.Value != includesUbiquitus.Value )
					{
						includesUbiquitus = null;
					}
				}
				if( myEntry == null || !TextParser.B( myEntry.A( StringTable.GetString349() ) ) )
				{
					nt.A( !includesUbiquitus.HasValue );
				}
			}
			return includesUbiquitus;
			
		}
		
		private void SaveAs( object sender, EventArgs e )
		{
			base.C.a( StringTable.GetString11() );
			base.D().Select( base.C );
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		#region Designer
		private System.ComponentModel.IContainer components;
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tableLayoutPanel1 = new Widgets.LayoutPanel();
			this.topicPanel = new Widgets.ButtonFlowPanel();
			this.ckTopic = new ComponentFactory.Krypton.Toolkit.KryptonCheckButton();
			this.kryptonGroup1 = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
			this.tabControl1 = new Widgets.SectionTabControl( this.components );
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel2 = new Widgets.LayoutPanel();
			this.label1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.topicSelector = new Widgets.ValueSelector();
			this.kryptonGroup2 = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
			this.tv = new Widgets.ReportTreeView();
			this.lblTopicDescription = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.headerControl = new ComponentFactory.Krypton.Toolkit.KryptonHeader();
			this.dataCells = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
			this.buttonPanel = new Widgets.ButtonFlowPanel();
			this.btnSave = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.btnCancel = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.btnSaveAs = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.topicPanel.SuspendLayout();
            ( ( System.ComponentModel.ISupportInitialize )( this.kryptonGroup1 ) ).BeginInit();
            this.kryptonGroup1.Panel.SuspendLayout();
            this.kryptonGroup1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ( ( System.ComponentModel.ISupportInitialize )( this.kryptonGroup2 ) ).BeginInit();
            this.kryptonGroup2.Panel.SuspendLayout();
            this.kryptonGroup2.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel1.Controls.Add( this.topicPanel, 0, 1 );
            this.tableLayoutPanel1.Controls.Add( this.kryptonGroup1, 0, 2 );
            this.tableLayoutPanel1.Controls.Add( this.headerControl, 0, 0 );
            this.tableLayoutPanel1.Controls.Add( this.dataCells, 0, 3 );
            this.tableLayoutPanel1.Controls.Add( this.buttonPanel, 0, 4 );
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point( 0, 0 );
            this.tableLayoutPanel1.Name = StringTable.GetString49();
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 20F ) );
            this.tableLayoutPanel1.Size = new System.Drawing.Size( 729, 531 );
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // topicPanel
            // 
            this.topicPanel.AutoSize = true;
            this.topicPanel.Controls.Add( this.ckTopic );
            this.topicPanel.Location = new System.Drawing.Point( 3, 54 );
            this.topicPanel.Margin = new System.Windows.Forms.Padding( 3, 23, 3, 0 );
            this.topicPanel.Name = StringTable.GetString177();
            this.topicPanel.Size = new System.Drawing.Size( 81, 21 );
            this.topicPanel.TabIndex = 31;
            // 
            // ckTopic
            // 
            this.ckTopic.AutoSize = true;
            this.ckTopic.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ckTopic.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.ButtonSpec;
            this.ckTopic.Checked = true;
            this.ckTopic.Location = new System.Drawing.Point( 1, 0 );
            this.ckTopic.Margin = new System.Windows.Forms.Padding( 1, 0, 0, 0 );
            this.ckTopic.Name = StringTable.GetString362();
            this.ckTopic.Size = new System.Drawing.Size( 80, 21 );
            this.ckTopic.StateCommon.Border.DrawBorders = ( ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left )
            | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right;
            this.ckTopic.StateCommon.Border.Rounding = 0;
            this.ckTopic.TabIndex = 0;
            this.ckTopic.Tag = StringTable.GetString25();
            this.ckTopic.Values.Text = StringTable.GetString363();
            // 
            // kryptonGroup1
            // 
            this.kryptonGroup1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonGroup1.GroupBorderStyle = ComponentFactory.Krypton.Toolkit.PaletteBorderStyle.HeaderPrimary;
            this.kryptonGroup1.Location = new System.Drawing.Point( 3, 75 );
            this.kryptonGroup1.Margin = new System.Windows.Forms.Padding( 3, 0, 3, 3 );
            this.kryptonGroup1.Name = StringTable.GetString188();
            // 
            // kryptonGroup1.Panel
            // 
            this.kryptonGroup1.Panel.Controls.Add( this.tabControl1 );
            this.kryptonGroup1.Size = new System.Drawing.Size( 723, 352 );
            this.kryptonGroup1.TabIndex = 2;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add( this.tabPage1 );
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point( 0, 0 );
            this.tabControl1.Margin = new System.Windows.Forms.Padding( 3, 0, 0, 3 );
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = StringTable.GetString364();
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size( 721, 350 );
            this.tabControl1.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.Window;
            this.tabPage1.Controls.Add( this.tableLayoutPanel2 );
            this.tabPage1.Location = new System.Drawing.Point( 4, 22 );
            this.tabPage1.Margin = new System.Windows.Forms.Padding( 0 );
            this.tabPage1.Name = StringTable.GetString365();
            this.tabPage1.Size = new System.Drawing.Size( 713, 324 );
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = StringTable.GetString363();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel2.Controls.Add( this.label1, 0, 0 );
            this.tableLayoutPanel2.Controls.Add( this.topicSelector, 0, 1 );
            this.tableLayoutPanel2.Controls.Add( this.kryptonGroup2, 0, 3 );
            this.tableLayoutPanel2.Controls.Add( this.lblTopicDescription, 0, 2 );
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point( 0, 0 );
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding( 0 );
            this.tableLayoutPanel2.Name = StringTable.GetString70();
            this.tableLayoutPanel2.RowCount = 5;
            this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 40F ) );
            this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 20F ) );
            this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 60F ) );
            this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 20F ) );
            this.tableLayoutPanel2.Size = new System.Drawing.Size( 713, 324 );
            this.tableLayoutPanel2.TabIndex = 12;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point( 15, 10 );
            this.label1.Margin = new System.Windows.Forms.Padding( 15, 10, 15, 0 );
            this.label1.Name = StringTable.GetString366();
            this.label1.Size = new System.Drawing.Size( 394, 20 );
            this.label1.TabIndex = 32;
            this.label1.Values.Text = StringTable.GetString367();
            // 
            // topicSelector
            // 
            this.topicSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topicSelector.A( ( System.Windows.Forms.ImageList )null );
            this.topicSelector.Location = new System.Drawing.Point( 0, 30 );
            this.topicSelector.Margin = new System.Windows.Forms.Padding( 0 );
            this.topicSelector.Name = StringTable.GetString368();
            this.topicSelector.A( ( ImageProvider )null );
            this.topicSelector.Padding = new System.Windows.Forms.Padding( 15, 10, 15, 15 );
            this.topicSelector.Size = new System.Drawing.Size( 713, 101 );
            this.topicSelector.A( ( string )null );
            this.topicSelector.TabIndex = 0;
            this.topicSelector.A( new System.EventHandler( this.topicSelector_Changed ) );
            // 
            // kryptonGroup2
            // 
            this.kryptonGroup2.AutoSize = true;
            this.kryptonGroup2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonGroup2.GroupBorderStyle = ComponentFactory.Krypton.Toolkit.PaletteBorderStyle.HeaderPrimary;
            this.kryptonGroup2.Location = new System.Drawing.Point( 15, 166 );
            this.kryptonGroup2.Margin = new System.Windows.Forms.Padding( 15 );
            this.kryptonGroup2.Name = StringTable.GetString369();
            // 
            // kryptonGroup2.Panel
            // 
            this.kryptonGroup2.Panel.Controls.Add( this.tv );
            this.kryptonGroup2.Size = new System.Drawing.Size( 683, 122 );
            this.kryptonGroup2.TabIndex = 31;
            // 
            // tv
            // 
            this.tv.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tv.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.tv.ItemHeight = 18;
            this.tv.Location = new System.Drawing.Point( 0, 0 );
            this.tv.Margin = new System.Windows.Forms.Padding( 0 );
            this.tv.Name = StringTable.GetString370();
            this.tv.Size = new System.Drawing.Size( 681, 120 );
            this.tv.TabIndex = 1;
            this.tv.AfterCheck += new System.Windows.Forms.TreeViewEventHandler( this.tc_AfterCheck );
            // 
            // lblTopicDescription
            // 
            this.lblTopicDescription.Location = new System.Drawing.Point( 15, 131 );
            this.lblTopicDescription.Margin = new System.Windows.Forms.Padding( 15, 0, 15, 0 );
            this.lblTopicDescription.Name = StringTable.GetString371();
            this.lblTopicDescription.Size = new System.Drawing.Size( 15, 20 );
            this.lblTopicDescription.TabIndex = 2;
            this.lblTopicDescription.Values.Text = StringTable.GetString280();
            // 
            // headerControl
            // 
            this.headerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headerControl.Location = new System.Drawing.Point( 0, 0 );
            this.headerControl.Margin = new System.Windows.Forms.Padding( 0 );
            this.headerControl.Name = StringTable.GetString372();
            this.headerControl.Size = new System.Drawing.Size( 729, 31 );
            this.headerControl.TabIndex = 32;
            this.headerControl.Values.Description = StringTable.GetString16();
            this.headerControl.Values.Heading = StringTable.GetString373();
            this.headerControl.Values.Image = null;
            // 
            // dataCells
            // 
            this.dataCells.AlwaysActive = false;
            this.dataCells.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataCells.InputControlStyle = ComponentFactory.Krypton.Toolkit.InputControlStyle.Ribbon;
            this.dataCells.Location = new System.Drawing.Point( 3, 433 );
            this.dataCells.Name = StringTable.GetString374();
            this.dataCells.Size = new System.Drawing.Size( 723, 20 );
            this.dataCells.TabIndex = 12;
            this.dataCells.Visible = false;
            // 
            // buttonPanel
            // 
            this.buttonPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonPanel.AutoSize = true;
            this.buttonPanel.Controls.Add( this.btnSave );
            this.buttonPanel.Controls.Add( this.btnCancel );
            this.buttonPanel.Controls.Add( this.btnSaveAs );
            this.buttonPanel.Location = new System.Drawing.Point( 471, 466 );
            this.buttonPanel.Margin = new System.Windows.Forms.Padding( 10, 10, 0, 15 );
            this.buttonPanel.Name = StringTable.GetString62();
            this.buttonPanel.Size = new System.Drawing.Size( 258, 30 );
            this.buttonPanel.TabIndex = 2;
            this.buttonPanel.WrapContents = false;
            // 
            // btnSave
            // 
            this.btnSave.AutoSize = true;
            this.btnSave.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnSave.Location = new System.Drawing.Point( 3, 3 );
            this.btnSave.MinimumSize = new System.Drawing.Size( 80, 24 );
            this.btnSave.Name = StringTable.GetString63();
            this.btnSave.Size = new System.Drawing.Size( 80, 24 );
            this.btnSave.TabIndex = 0;
            this.btnSave.Values.Text = StringTable.GetString64();
            this.btnSave.Click += new System.EventHandler( this.Save );
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnCancel.Location = new System.Drawing.Point( 89, 3 );
            this.btnCancel.MinimumSize = new System.Drawing.Size( 80, 24 );
            this.btnCancel.Name = StringTable.GetString65();
            this.btnCancel.Size = new System.Drawing.Size( 80, 24 );
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Values.Text = StringTable.GetString66();
            this.btnCancel.Click += new System.EventHandler( this.Cancel );
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.AutoSize = true;
            this.btnSaveAs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnSaveAs.Location = new System.Drawing.Point( 175, 3 );
            this.btnSaveAs.MinimumSize = new System.Drawing.Size( 80, 24 );
            this.btnSaveAs.Name = StringTable.GetString67();
            this.btnSaveAs.Size = new System.Drawing.Size( 80, 24 );
            this.btnSaveAs.TabIndex = 2;
            this.btnSaveAs.Values.Text = StringTable.GetString68();
            this.btnSaveAs.Click += new System.EventHandler( this.SaveAs );
            // 
            // ReportTreeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.tableLayoutPanel1 );
            this.Name = StringTable.GetString375();
            this.Size = new System.Drawing.Size( 729, 531 );
            this.tableLayoutPanel1.ResumeLayout( false );
            this.tableLayoutPanel1.PerformLayout();
            this.topicPanel.ResumeLayout( false );
            this.topicPanel.PerformLayout();
            this.kryptonGroup1.Panel.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize )( this.kryptonGroup1 ) ).EndInit();
            this.kryptonGroup1.ResumeLayout( false );
            this.tabControl1.ResumeLayout( false );
            this.tabPage1.ResumeLayout( false );
            this.tabPage1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout( false );
            this.tableLayoutPanel2.PerformLayout();
            this.kryptonGroup2.Panel.ResumeLayout( false );
            ( ( System.ComponentModel.ISupportInitialize )( this.kryptonGroup2 ) ).EndInit();
            this.kryptonGroup2.ResumeLayout( false );
            this.buttonPanel.ResumeLayout( false );
            this.buttonPanel.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
		}
		#endregion
		
		private static bool IsTopClass( DeviceClassItem item )
		{
			return ( Guid )item.A( StringTable.GetString342() ) == new Guid( StringTable.GetString376() );
		}
		
		private static bool AnyClass( DeviceClassItem item )
		{
			return true;
		}
		
		private static bool IsProjectClass( DeviceClassItem item )
		{
			return ( Guid )item.A( StringTable.GetString342() ) == new Guid( StringTable.GetString347() );
		}
		
		private static bool IsFilteredClass( DeviceClassItem item )
		{
			return ( Guid )item.A( StringTable.GetString342() ) == new Guid( StringTable.GetString350() );
		}
	}
}
