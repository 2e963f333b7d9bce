/*
 * Lets the user edit one report's filter in two ways: an expression typed into the topicSelector
 * grid, and a checkable tree of class entries. LoadData loads the report and fills the grid's
 * column tree from BuildReportItems. LoadTopics then reads the report's AND section back into the
 * grid text and into the tree's check states. AfterCheck pushes each user check down to the node's
 * descendants, and Refresh/CheckValue recompute the mixed display. All of these share the
 * treeEventSkip guard, so changes made in code do not cascade. Save turns the grid text and the
 * tree back into conditions on that same section and writes the report to the database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Renlaza.FXWF;
using A;
using App.Bootstrap;
using App.Catalog;
using App.DeviceTree;
using App.Filtering;
using App.Import;
using App.Storage.Xml;
using b;
using DataAccess;
using Expressions;
using Sql;
using FilterOperator = Expressions.FilterOperator;

namespace App.Devices
{
	[RegisteredName( "Tree.ReportTree" )]
	public class ReportTreeForm : DesignerFormBase
	{
		private KryptonHeader headerControl;
		private CheckableTreeView tv;
		private KryptonButton btnSave;
		private KryptonButton btnCancel;
		private KryptonButton btnSaveAs;
		private KryptonCheckButton ckTopic;
		/// <summary>
		/// Set by topicSelector_Changed and tc_AfterCheck. Cleared by LoadData, ConfirmSave and a
		/// completed Save, and ConfirmSave only prompts while it is true.
		/// </summary>
		private bool dirty = false;
		
		
		private BufferedTableLayoutPanel tableLayoutPanel1;
		private DoubleBufferedFlowPanel topicPanel;
		private FlickerFreeTabControl tabControl1;
		private KryptonTextBox dataCells;
		private DoubleBufferedFlowPanel buttonPanel;
		private BufferedTableLayoutPanel tableLayoutPanel2;
		private KryptonGroup kryptonGroup1;
		private FilterGrid topicSelector;
		private KryptonLabel lblTopicDescription;
		private KryptonGroup kryptonGroup2;
		private TabPage tabPage1;
		private KryptonLabel label1;
		
		public ReportTreeForm()
		{
		
			// The controls must exist before LocalizeComponent walks them, so the localization
			// call has to come after this one.
			InitializeComponent();
			( ( GuiAbstractionWF )Singleton<ErrorReporter>.GetInstance() ).LocalizeComponent( this );
		}
		
		/// <summary>
		/// Builds the filter grid's column tree. Each group whose name is in the current list
		/// becomes a top-level item, and its children are that group's columns minus those named in
		/// the exclusion list. Groups not in the current list are left out entirely.
		/// </summary>
		public static TreeItemCollection BuildReportItems( bool includeCurrent )
		{
			//Get the topics selected
			var currentTopics = new List<string>( StringTable.GetString330().Split( StringTable.GetString95().ToCharArray() ) );
			// The extra name lets LoadData show one more group than the stored list names.
			if( includeCurrent ) currentTopics.Add( StringTable.GetString20() );
			var unionTopics = new List<string>( StringTable.GetString331().Split( StringTable.GetString95().ToCharArray() ) );
			
			var reports = new TreeItemCollection();
			foreach( GroupDefinition reportRelation in Singleton<MetadataSchema>.GetInstance().Find( StringTable.GetString0() ).GetGroups() )   //Goes through all Reports
			{
				//Is Top Level Report in Current List?
				if( currentTopics.Contains( reportRelation.Name ) )
				{
					//Top Level Current
					TreeItemCollection topTopic = null;
					// One group name is flattened. Its columns go straight into the root
					// collection with no wrapping item, so they appear beside the group items.
					if( reportRelation.Name != StringTable.GetString100() )
					{
					
						var topItem = new TreeItem( null, ColumnDataType.NoneType, AppBootstrap.FormatText( reportRelation.DisplayName, new object[0] ), reportRelation.DisplayImage, reportRelation.DisplayImage );
						reports.Add( topItem );
						topTopic = topItem.Children;
					
					}
					else
					{
						topTopic = reports;
					}
					foreach( App.Catalog.ColumnDefinition union in Singleton<MetadataSchema>.GetInstance().Find( StringTable.GetString0() ).GetColumns() )
					{
						if( union.PropertyGroup == reportRelation.Name && !unionTopics.Contains( union.Name ) )
						{
						
							// Column items carry the column reference rendered as SQL text with
							// default options as their first argument, while group items pass null
							// there.
							var title = ( ( SqlNode )new ColumnRef( union.Name ) ).ToSql( SqlOptions.CreateDefault() );
							var unionItem = new TreeItem( title, union.DataType, AppBootstrap.FormatText( union.DisplayName, new object[0] ), union.DisplayImage, union.DisplayImage ) ;
							topTopic.Add( unionItem );
						}
					}
					
				}
			} 
			
			
			return reports;
		}
		
		public override void Initialize()
		{
			// The lookup handler is registered before base.Initialize runs.
			topicSelector.AddValueLookupHandler( new FilterGrid.ValueLookupHandler( QueryDesignerForm.GetColumnValues ) );
			base.Initialize();
		}
		
		public override void LoadData()
		{
			// Each step below depends on the one before it. The report must be opened and loaded
			// from the database before LoadTopics reads its sections.
			headerControl.Values.Description = AppBootstrap.FormatText( StringTable.GetString332(), new object[] { base.C.GetValue( StringTable.GetString17() ) } );
			topicSelector.IconList = ( ImageList )DeviceTreeCommands.GetSharedState();
			topicSelector.IconSource = Singleton<Reporting.ImageStore>.GetInstance();
			
			base.C.Report().OpenDesigner();
			base.C.Report().LoadFromDatabase( AppBootstrap.CurrentSession() );
			
			topicSelector.SetRootNode( BuildReportItems( true ) );
			// Reset here so that only later user edits mark the form dirty.
			dirty = false;
			btnCancel.Enabled = false;
			LoadTopics();
			base.LoadData();
		}
		
		public override void ConfirmSave()
		{
			base.C.HasValue( StringTable.GetString11() );
			// Asks only when there are unsaved edits. Choosing Yes runs the same Save as the
			// button, and either answer clears dirty, so the prompt does not repeat.
			if( dirty && MessageBox.Show( AppBootstrap.FormatText( StringTable.GetString333(), new object[0] ), AppBootstrap.FormatText( StringTable.GetString334(), new object[0] ), MessageBoxButtons.YesNo ) == DialogResult.Yes )
			{
				Save( this, EventArgs.Empty );
			}
			dirty = false;
			base.ConfirmSave();
		}
		
		/// <summary>
		/// Reads the report's AND sections. Each one overwrites the three restrictions, so with
		/// several AND sections the last wins. The method then fills the description label, the
		/// class tree and the grid.
		/// </summary>
		private void LoadTopics()
		{
			SqlCondition topicConditionRestriction = null;
			BinaryExpression unionConditionRestriction = null;
			BinaryExpression unionRestriction = null;
			
			foreach( FilterCriteria filter in base.C.Report().Sections )
			{
				if( filter.GetIsAnd() )
				{
					foreach( BindingCondition condition in filter.GetChildren() )
					{
						// Conditions whose a() is a SqlIdentifier, or whose B() is true, belong to other
						// features and are left alone. Of the rest, A() false is the topic
						// expression and A() true is the exclude list that Save writes.
						if( !( condition.DistinctOn is SqlIdentifier ) && !condition.Distinct )
						{
							if( !condition.Qualified )
							{
								topicConditionRestriction = condition.DistinctOn;
							}
							else
							{
								 unionConditionRestriction = condition.DistinctOn as BinaryExpression;
							}
						}
					}
					// The section's Where holds the include list that Save writes. Anything other
					// than an In expression is dropped, so it is treated as no include list.
					unionRestriction = filter.GetValueType().Where as BinaryExpression;
					if( unionRestriction != null && unionRestriction.Type != FilterOperator.In )
					{
						unionRestriction = null;
					}
				}
			}
			
			// The description query requires a non-null column. When a topic condition exists it
			// is ANDed with a clone of that condition, not with the object the report itself
			// holds.
			SqlCondition descriptionQuery = new BinaryExpression( FilterOperator.IsNotNull, new ColumnRef( StringTable.GetString335() ) );
			if( topicConditionRestriction != null )
			{
				descriptionQuery = QueryFactory.AndConditions( descriptionQuery, ( SqlCondition )( ( SqlNode )topicConditionRestriction ).Clone() );
			}
			DataTable descriptionTable = AppBootstrap.CurrentSession().QueryTable( ( SqlNode )QueryFactory.CreateSelect( StringTable.GetString0(), descriptionQuery ) );
			// Only the first row is used. With no rows the label falls back to the same text the
			// designer sets.
			if( descriptionTable.Rows.Count > 0 )
			{
				lblTopicDescription.Text = AppBootstrap.FormatText( StringTable.GetString336(), new object[] { descriptionTable.Rows[0][StringTable.GetString337()] } );
			}
			else
			{
				lblTopicDescription.Text = StringTable.GetString280();
			}
			
			// Entries are changed below through SetValue, Collapse and Sections.Clear, so the work
			// is done on a clone rather than on the singleton's own root.
			var root = ( INode )( ( ICloneable )Singleton<TemplateProcessor>.GetInstance().GetRoot() ).Clone();
			var items = new List<INode>();
			
			// A synthetic entry always heads the list. Its 341 flag is the one AddListNode checks
			// before it recurses into children.
			var allClasses = new DataNode();
			allClasses.SetValue( StringTable.GetString220(), StringTable.GetString338() );
			allClasses.SetValue( StringTable.GetString17(), StringTable.GetString339() );
			allClasses.SetValue( StringTable.GetString18(), StringTable.GetString340() );
			allClasses.SetValue( StringTable.GetString341(), true );
			allClasses.SetValue( StringTable.GetString342(), new Guid( StringTable.GetString343() ) );
			items.Add( allClasses );
			
			// Entries are appended in this order, and that is the order of the top-level tree
			// nodes.
			items.AddRange( root.FindAll( ( Predicate<INode> )null, new Predicate<INode>[] { IsTopClass, AnyClass } ) );
			items.AddRange( root.FindAll( ( Predicate<INode> )null, new Predicate<INode>[] { IsProjectClass } ) );
			items.AddRange( root.FindAll( ( Predicate<INode> )null, new Predicate<INode>[] { IsFilteredClass } ) );
			
			// Only entries gathered so far are adjusted. The two synthetic entries added after
			// this loop are never touched by it.
			foreach( var item in items )
			{
				var classId = ( Guid )item.GetValue( StringTable.GetString342() );
				if( classId == new Guid( StringTable.GetString345() ) )
				{
					item.SetValue( StringTable.GetString17(), StringTable.GetString346() );
				}
				else if( classId == new Guid( StringTable.GetString347() ) )
				{
					root.SetValue( StringTable.GetString348(), base.C.GetValue( StringTable.GetString342() ) );
					item.Collapse();
					// A project entry with children gets flag 349. AddListNode turns that into a
					// checked, locked node, and CheckValue then leaves its checkbox setting alone.
					if( ( ( ICollection<INode> )item ).Count > 0 )
					{
						item.SetValue( StringTable.GetString349(), true );
					}
				}
				else if( classId == new Guid( StringTable.GetString350() ) )
				{
					// With its sections cleared, AddListNode finds no AND section for this entry
					// and adds none of its children.
					item.IsValid( false );
					item.Report().Sections.Clear();
				}
			}
			
			// Both trailing entries carry flag 353. AddListNode checks them and starts their
			// checked state at false, and GetChecked never records their own ids.
			var unassigned = new DataNode();
			unassigned.SetValue( StringTable.GetString220(), StringTable.GetString351() );
			unassigned.SetValue( StringTable.GetString17(), StringTable.GetString352() );
			unassigned.SetValue( StringTable.GetString18(), StringTable.GetString340() );
			unassigned.SetValue( StringTable.GetString341(), true );
			unassigned.SetValue( StringTable.GetString353(), true );
			unassigned.SetValue( StringTable.GetString342(), new Guid( StringTable.GetString354() ) );
			items.Add( unassigned );
			
			var other = new DataNode();
			other.SetValue( StringTable.GetString220(), StringTable.GetString355() );
			other.SetValue( StringTable.GetString17(), StringTable.GetString356() );
			other.SetValue( StringTable.GetString18(), StringTable.GetString32() );
			other.SetValue( StringTable.GetString341(), true );
			other.SetValue( StringTable.GetString353(), true );
			other.SetValue( StringTable.GetString342(), new Guid( StringTable.GetString357() ) );
			items.Add( other );
			
			// The casts assume every constant in the list is a Guid, as Save writes them.
			var unionRestrictions = new List<Guid>();
			if( unionRestriction != null && unionRestriction.Type == FilterOperator.In )
			{
				foreach( ConstantValue restriction in ( ExpressionList )unionRestriction.RightArgument )
				{
					unionRestrictions.Add( ( Guid )restriction.Value );
				}
			}
			var unionFilterRestrictions = new List<Guid>();
			if( unionConditionRestriction != null && unionConditionRestriction.Type == FilterOperator.NotIn )
			{
				foreach( ConstantValue restriction in ( ExpressionList )unionConditionRestriction.RightArgument )
				{
					unionFilterRestrictions.Add( ( Guid )restriction.Value );
				}
			}
			
			tv.DrawMode = TreeViewDrawMode.Normal;
			tv.Nodes.Clear();
			foreach( var myEntry in items )
			{
				// Only top-level entries get this flag; nested entries are built without it.
				myEntry.SetValue( StringTable.GetString358(), true );
				AddListNode( tv.Nodes, myEntry, unionRestrictions, unionFilterRestrictions, false );
			}
			tv.DrawMode = TreeViewDrawMode.OwnerDrawText;
			
			// Recomputes the mixed-state display for the freshly built tree.
			Refresh();
			
			// Passing null leaves the grid empty when no topic condition was stored.
			topicSelector.SetDataSource( topicConditionRestriction != null ? ( ( SqlNode )topicConditionRestriction ).ToSql( SqlOptions.CreateDefault() ) : null );
		}
		
		/// <summary>
		/// Builds one tree node and its subtree, then attaches it to nodes only after all children
		/// are in place. The check rule is that flag 349 means checked and locked. Otherwise a node
		/// is checked when its parent is checked and its id is not excluded, or its id is in the
		/// include list, or it carries flag 353.
		/// </summary>
		private static void AddListNode( TreeNodeCollection nodes, INode myListEntry, IList<Guid> unionRestrictions, IList<Guid> unionFilterRestrictions, bool parentChecked )
		{
			var myTreeNode = new TreeNode();
			myTreeNode.Text = TemplateProcessor.FormatNode( myListEntry, StringTable.GetString280() );
			var myNodeTag = new CheckNodeData( myListEntry );
			if( Helpers.ToBoolean( myListEntry.GetValue( StringTable.GetString353() ) ) )
			{
				myNodeTag.SetCheckedState( new bool?( false ) );
			}
			myTreeNode.Tag = myNodeTag;
			myTreeNode.ImageKey = TemplateProcessor.GetIconName( myListEntry ) ?? StringTable.GetString359();
			
			// The unboxing cast throws if the entry's 342 value is missing or is not a Guid.
			var id = ( Guid )myListEntry.GetValue( StringTable.GetString342() );
			//Only Check if Top Level or in the Union Restrictor
			if( Helpers.ToBoolean( myListEntry.GetValue( StringTable.GetString349() ) ) )
			{
				myTreeNode.Checked = true;
				myNodeTag.SetIsLocked( true );
				myNodeTag.SetShowCheckBox( true );
			}
			else
			{
				// && binds tighter than ||. For example, a parent that is checked plus an id in
				// the exclude list gives unchecked, unless the id is also in the include list.
				myTreeNode.Checked = parentChecked && !unionFilterRestrictions.Contains( id ) || unionRestrictions.Contains( id ) || Helpers.ToBoolean( myListEntry.GetValue( StringTable.GetString353() ) );
			}
			//Continue Recursively
			if( Helpers.ToBoolean( myListEntry.GetValue( StringTable.GetString341() ) ) )
			{
				if( myListEntry.Report() == null )
				{
					myListEntry.IsValid( false );
				}
				bool useReports = false;
				// Children are shown only when the entry's report has at least one AND section.
				foreach( FilterCriteria fo in myListEntry.Report().Sections )
				{
					if( fo.GetIsAnd() )
					{
						useReports = true;
					}
				}
				if( useReports )
				{
				
					foreach( INode listEntry in ( IEnumerable<INode> )myListEntry )
					{
						AddListNode( myTreeNode.Nodes, listEntry, unionRestrictions, unionFilterRestrictions, myTreeNode.Checked );
					}
				}
			}
			// With null the node is built but never attached.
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
			// The last AND section wins, matching LoadTopics. A report with none makes Save throw
			// before anything is changed.
			FilterCriteria selectedFilter = null;
			foreach( FilterCriteria filter in base.C.Report().Sections )
			{
				if( filter.GetIsAnd() )
				{
					selectedFilter = filter;
				}
			}
			if( selectedFilter == null )
			{
				throw new Exception( StringTable.GetString360() );
			}
			
			SqlCondition topicConditionRestriction = null;
			// Empty grid text means no topic condition is added back after the old one is removed.
			if( !string.IsNullOrEmpty( topicSelector.GetSourceName() ) )
			{
				topicConditionRestriction = SqlStatementParser.CloneWhereClause( topicSelector.GetSourceName() );
			}
			
			// Iterates over a copy because items are removed from the live collection. This drops
			// the old topic expression and the old exclude list before they are rebuilt, and keeps
			// conditions whose a() is a SqlIdentifier or whose B() is true.
			foreach( var condition in new List<BindingCondition>( selectedFilter.GetChildren() ) )
			{
				if( !condition.Qualified && !condition.Distinct && !( condition.DistinctOn is SqlIdentifier ) )
				{
					selectedFilter.GetChildren().Remove( condition );
				}
				if( condition.Qualified )
				{
					selectedFilter.GetChildren().Remove( condition );
				}
			}
			
			//Turn Selected Filter back On.
			if( topicConditionRestriction != null )
			{
				selectedFilter.GetChildren().Add( new BindingCondition( false, false, topicConditionRestriction ) );
			}
			
			
			//Get List of all Checked nodes for Top Level UI
			var unionTopics = new List<Guid>();
			var unionTopicsNot = new List<Guid>();
			
			GetChecked( tv.Nodes, unionTopics, unionTopicsNot, false );
			
			// When nothing is checked, a fixed placeholder id goes into the list, so the written
			// In list is never empty.
			if( unionTopics.Count == 0 ) unionTopics.Add( new Guid( StringTable.GetString361() ) );
			
			var topicValues = new ExpressionList();
			foreach( var topicId in unionTopics )
			{
				topicValues.Add( new ConstantValue( topicId ) );
			}
			var unionRestriction = new BinaryExpression( FilterOperator.In, new ColumnRef( StringTable.GetString342() ), topicValues );
			// Replaces the section's Where outright; LoadTopics reads it back as the include list.
			selectedFilter.GetValueType().Where = unionRestriction;
			
			//add Not restriction for checked then unchecked items.
			var notValues = new ExpressionList();
			// The exclude condition is written only when something is excluded. Without it,
			// LoadTopics uses an empty exclude list.
			if( unionTopicsNot.Count > 0 )
			{
				foreach( var topicId in unionTopicsNot )
				{
					notValues.Add( new ConstantValue( topicId ) );
				}
				selectedFilter.GetChildren().Add( new BindingCondition( true, false, new BinaryExpression( FilterOperator.NotIn, new ColumnRef( StringTable.GetString342() ), notValues ) ) );
			}
			
			// Iterates a copy because matching parameters are removed. The parameter is re-added
			// only when the project entry's id is among the included ids.
			foreach( var parameter in new List<BindingParameter>( base.C.Report().Elements ) )
			{
				if( Helpers.MatchGlobPattern( parameter.Name, StringTable.GetString348() ) )
				{
					base.C.Report().Elements.Remove( parameter );
				}
			}
			if( unionTopics.Contains( new Guid( StringTable.GetString347() ) ) )
			{
				base.C.Report().Elements.Add( new BindingParameter( StringTable.GetString348(), new ConstantValue( ( Guid )base.C.GetValue( StringTable.GetString342() ) ) ) );
			}
			
			base.C.Collapse();
			// Release runs only when SaveToDatabase returns normally. On an exception, only the
			// using block's Dispose runs.
			using( var session = new ScopedHandle( AppBootstrap.CurrentSession() ) )
			{
				base.C.Report().SaveToDatabase( session.GetInner() );
				session.Release();
			}
			// Cleared only after the save returns, so a failed save leaves the form dirty.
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
				var myNodeTag = myTreeNode.Tag as CheckNodeData;
				// Nodes without a CheckNodeData tag or an INode value are skipped together with
				// their whole subtree.
				if( myNodeTag != null )
				{
					var myListEntry = myNodeTag.GetValue() as INode;
					if( myListEntry != null )
					{
						if( !Helpers.ToBoolean( myListEntry.GetValue( StringTable.GetString353() ) ) )
						{
							var topicId = ( Guid )myListEntry.GetValue( StringTable.GetString342() );
							if( myTreeNode.Checked )
							{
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
							// Entries flagged 353 are never recorded, but their children are
							// walked as if under a checked parent.
							GetChecked( myTreeNode.Nodes, unionTopics, unionTopicsNot, true );
						}
					}
				}
			}
		}
		
		private void topicSelector_Changed( object sender, EventArgs e )
		{
			// Mirrors the grid text into the hidden dataCells box. The description label is reset
			// because it no longer matches the edited expression.
			dataCells.Text = topicSelector.GetSourceName();
			dirty = true;
			btnCancel.Enabled = true;
			lblTopicDescription.Text = StringTable.GetString16();
		}
		
		private void Cancel( object sender, EventArgs e )
		{
			base.D().Refresh( base.C );
		}
		
		/// <summary>
		/// Kept above zero while code changes check states. The AfterCheck events raised by
		/// CheckDown and CheckValue then return at once instead of recursing.
		/// </summary>
		private int treeEventSkip = 0;
		private void tc_AfterCheck( System.Object sender, TreeViewEventArgs e )
		{
			//Called Recursively
			if( treeEventSkip > 0 ) return;
			// Must be raised before CheckDown, because each Checked assignment there raises
			// AfterCheck again.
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
			// Sets each descendant depth-first to the same value.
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
			// Guards against AfterCheck while CheckValue may force parents checked. The private
			// Refresh hides the inherited Control.Refresh within this class, so tv.Refresh is
			// called explicitly to repaint.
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
			var nt = treeNode.Tag as CheckNodeData;
			bool? includesUbiquitus = treeNode.Checked;
			if( nt != null )
			{
			
				var myEntry = nt.GetValue() as INode;
				
				foreach( TreeNode childNode in treeNode.Nodes )
				{
					
					// A child differing from this node makes the result mixed only when the node's
					// stored checked state is null or true.
					if( includesUbiquitus.HasValue && includesUbiquitus.Value != childNode.Checked )
					{
						var ilw = nt.GetCheckedState();
						if( !ilw.HasValue || nt.GetCheckedState().Value )
						{
							includesUbiquitus = null;
						}
					}
					
					//Continue Recursively
					var checkOverride = CheckValue( childNode, treeNode.Checked );
					
					if( !checkOverride.HasValue || checkOverride.Value )
					{
						// The top-level call passes false. Nested calls pass the parent's Checked,
						// so a checked or mixed child re-checks only a parent that sits under a
						// checked node.
						if( checkParents )
						{
							treeNode.Checked = true;
						}
					}
					if( !checkOverride.HasValue || !includesUbiquitus.HasValue || checkOverride.Value != includesUbiquitus.Value )
					{
						includesUbiquitus = null;
					}
				}
				// Nodes flagged 349 keep the checkbox setting given in AddListNode.
				if( myEntry == null || !Helpers.ToBoolean( myEntry.GetValue( StringTable.GetString349() ) ) )
				{
					nt.SetShowCheckBox( !includesUbiquitus.HasValue );
				}
			}
			return includesUbiquitus;
			
		}
		
		private void SaveAs( object sender, EventArgs e )
		{
			base.C.HasValue( StringTable.GetString11() );
			base.D().Select( base.C );
		}
		
		protected override void Dispose( bool disposing )
		{
			// The designer's container is disposed only on explicit disposal, not during
			// finalization.
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		#region Designer
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Lays out the controls and wires every event used above: grid Changed, tree AfterCheck,
		/// and the three button clicks.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tableLayoutPanel1 = new BufferedTableLayoutPanel();
			this.topicPanel = new DoubleBufferedFlowPanel();
			this.ckTopic = new ComponentFactory.Krypton.Toolkit.KryptonCheckButton();
			this.kryptonGroup1 = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
			this.tabControl1 = new FlickerFreeTabControl( this.components );
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel2 = new BufferedTableLayoutPanel();
			this.label1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.topicSelector = new FilterGrid();
			this.kryptonGroup2 = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
			this.tv = new CheckableTreeView();
			this.lblTopicDescription = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.headerControl = new ComponentFactory.Krypton.Toolkit.KryptonHeader();
			this.dataCells = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
			this.buttonPanel = new DoubleBufferedFlowPanel();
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
            this.topicSelector.IconList = null;
            this.topicSelector.Location = new System.Drawing.Point( 0, 30 );
            this.topicSelector.Margin = new System.Windows.Forms.Padding( 0 );
            this.topicSelector.Name = StringTable.GetString368();
            this.topicSelector.IconSource = null;
            this.topicSelector.Padding = new System.Windows.Forms.Padding( 15, 10, 15, 15 );
            this.topicSelector.Size = new System.Drawing.Size( 713, 101 );
            this.topicSelector.SetDataSource( null );
            this.topicSelector.TabIndex = 0;
            this.topicSelector.AddChangedHandler( new System.EventHandler( this.topicSelector_Changed ) );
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
		
		/// <summary>
		/// This and the next three predicates feed FindAll in LoadTopics. Each compares an entry's
		/// 342 value with a fixed Guid and throws if that value is not a Guid.
		/// </summary>
		private static bool IsTopClass( INode item )
		{
			return ( Guid )item.GetValue( StringTable.GetString342() ) == new Guid( StringTable.GetString376() );
		}
		
		private static bool AnyClass( INode item )
		{
			return true;
		}
		
		private static bool IsProjectClass( INode item )
		{
			// Uses the same Guid as the project branch in LoadTopics and the parameter check in
			// Save.
			return ( Guid )item.GetValue( StringTable.GetString342() ) == new Guid( StringTable.GetString347() );
		}
		
		private static bool IsFilteredClass( INode item )
		{
			// Uses the same Guid as the LoadTopics branch that clears the entry's sections.
			return ( Guid )item.GetValue( StringTable.GetString342() ) == new Guid( StringTable.GetString350() );
		}
	}
}
