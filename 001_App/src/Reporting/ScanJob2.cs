/*
 * Holds a scan job whose fields are mapped to stored columns by ColumnMap attributes, with its
 * options kept as an XML string in the ARGUMENTS column. The private Arguments property converts
 * between ScanOptions and that XML. Reading it builds the XML and also saves or deletes the job's
 * secrets; writing it rebuilds a fresh ScanOptions and loads the secrets back, both keyed by Id.
 * Scan ranges are loaded lazily through GetScanRanges, from the entity's tag when one is set or by
 * job id otherwise, and each range is linked back to this job. Release clears and saves the ranges
 * and deletes both secrets.
 */
using System;
using System.Globalization;
using System.Xml;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Mapping;

namespace Reporting
{
    /// <summary>
    /// Execution context entity.
    /// </summary>
    public class ScanJob2 : ExpressionBase
    {
        /// <summary>
        /// Null until GetScanRanges creates it; LoadScanRanges does nothing while it is null.
        /// </summary>
        private ScanRangeCollection scanRanges;
        private Guid id;
        private string name;
        private string description;
        /// <summary>
        /// Null until SetSettings or the Arguments setter runs, and the Arguments getter returns
        /// null while it is.
        /// </summary>
        private ScanOptions settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanJob2"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        public ScanJob2( Guid id )
        {
            // Keeps a known id, so the secrets and ranges stored under it are found again.
            Id = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanJob2"/> class.
        /// </summary>
        public ScanJob2()
        {
            // A new job gets a fresh random id.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        [ColumnMap( "ID", true )]
        public System.Guid Id
        {
            get
            {
                return id;
            }
            
// Only this class can assign Id, and its constructors do so.
private set
            {
                id = value;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        [ColumnMap( "NAME" )]
        public string Name
        {
            get
            {
                return name;
            }
            
set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        [ColumnMap( "DESCRIPTION" )]
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Gets/Sets arguments
        /// </summary>
        [ColumnMap( "ARGUMENTS" )]
        private string Arguments
        {
            get
            {
                // Without settings there is nothing to write, so the column gets null.
                if( GetSettings() == null )
                {
                    return null;
                }

                XmlDocument document;
                document = new XmlDocument();

                XmlElement root;
                root = (XmlElement)document.AppendChild( document.CreateElement( StringTable.ArgumentsElement() ) );

                XmlElement timeout;
                timeout = (XmlElement)root.AppendChild( root.OwnerDocument.CreateElement( StringTable.TimeoutElement() ) );
                // The timeout is written with the invariant culture; the setter reads it back with
                // Convert.ToInt32.
                timeout.SetAttribute( StringTable.ValueAttribute(), GetSettings().GetTimeout().ToString( CultureInfo.InvariantCulture ) );

                XmlElement user;

                // A user element exists only when a user name is set. An empty name or
                // LoggedOnUserMarker is written as an empty name, which the setter reads back as
                // null.
                if( GetSettings().GetUserName() != null )
                {
                    user = (XmlElement)root.AppendChild( root.OwnerDocument.CreateElement( StringTable.UserElement() ) );

                    if( string.IsNullOrEmpty( GetSettings().GetUserName() ) || GetSettings().GetUserName() == ScanOptions.LoggedOnUserMarker )
                    {
                        user.SetAttribute( StringTable.NameAttribute(), StringTable.EmptyText() );
                    }
                    else
                    {
                        user.SetAttribute( StringTable.NameAttribute(), GetSettings().GetUserName() );
                    }

                    // Reading this property has side effects: the product key is saved as the
                    // job's secret under Id with false, or that secret is deleted when no user is
                    // set.
                    ScanGroupSecret.SaveSecret( this.Id, false, GetSettings().GetProductKey() );
                }
                else
                {
                    ScanGroupSecret.DeleteSecret( this.Id, false );
                }

                XmlElement machine;

                // The machine element and the install-path secret, stored under Id with true,
                // follow the same rule as the user element.
                if( GetSettings().GetMachineName() != null )
                {
                    machine = (XmlElement)root.AppendChild( root.OwnerDocument.CreateElement( StringTable.MachineElement() ) );
                    machine.SetAttribute( StringTable.NameAttribute(), GetSettings().GetMachineName() );

                    ScanGroupSecret.SaveSecret( this.Id, true, GetSettings().GetInstallPath() );
                }
                else
                {
                    ScanGroupSecret.DeleteSecret( this.Id, true );
                }

                XmlElement tags;
                tags = (XmlElement)root.AppendChild( root.OwnerDocument.CreateElement( StringTable.TagsElement() ) );

                // Each tag becomes its own element inside the tags element.
                foreach( string tag in GetSettings().GetTags() )
                {
                    XmlElement tagElement;
                    tagElement = (XmlElement)tags.AppendChild( tags.OwnerDocument.CreateElement( StringTable.TagElement() ) );
                    tagElement.SetAttribute( StringTable.TagAttribute(), tag );
                }

                XmlElement sessions;
                sessions = (XmlElement)root.AppendChild( root.OwnerDocument.CreateElement( StringTable.SessionsElement() ) );
                foreach( SessionInfo session in GetSettings().GetSessions() )
                {
                    XmlElement sessionElement;
                    sessionElement = (XmlElement)sessions.AppendChild( sessions.OwnerDocument.CreateElement( StringTable.SessionElement() ) );
                    // Session ids are written in GuidFormat, and the setter parses them back with
                    // the Guid string constructor.
                    sessionElement.SetAttribute( StringTable.IdAttribute(), session.GetSessionId().ToString( StringTable.GuidFormat() ) );
                }

                XmlElement credentials;
                // The credentials element appears only when there is at least one target. The
                // job-id option is left out because the setter always adds it again.
                if( GetSettings().GetTargets().Count > 0 )
                {
                    credentials = (XmlElement)root.AppendChild( root.OwnerDocument.CreateElement( StringTable.CredentialsElement() ) );
                    foreach( CredentialOption option in GetSettings().GetTargets() )
                    {
                        if( !NameComparer.AreEqual( option.name, StringTable.JobIdCredentialName() ) )
                        {
                            XmlElement optionElement;
                            optionElement = (XmlElement)credentials.AppendChild( credentials.OwnerDocument.CreateElement( StringTable.CredentialElement() ) );
                            optionElement.SetAttribute( StringTable.CredentialNameAttribute(), option.name );

                            // The enabled attribute is written only for enabled options; for the
                            // others the setter's GetAttribute returns an empty string.
                            if( option.isEnabled )
                            {
                                optionElement.SetAttribute( StringTable.EnabledAttribute(), StringTable.TrueText() );
                            }

                            // The option's text is its description.
                            optionElement.InnerText = option.description;
                        }
                    }
                }

                XmlElement flag;
                flag = (XmlElement)root.AppendChild( root.OwnerDocument.CreateElement( StringTable.EnabledElement() ) );
                // The enabled and verbose flags are always written, as YesText or NoText.
                flag.SetAttribute( StringTable.ValueAttribute(), ( GetSettings().IsEnabled() ? StringTable.YesText() : StringTable.NoText() ) );

                flag = (XmlElement)root.AppendChild( root.OwnerDocument.CreateElement( StringTable.VerboseElement() ) );
                flag.SetAttribute( StringTable.ValueAttribute(), ( GetSettings().IsVerbose() ? StringTable.YesText() : StringTable.NoText() ) );

                return document.OuterXml;
            }

            set
            {
                // Starts from fresh options, so anything the XML lacks keeps the ScanOptions
                // defaults. A null or empty value yields default options plus the job-id target.
                SetSettings( new ScanOptions() );

                if( string.IsNullOrEmpty( value ) == false )
                {
                    XmlDocument document;
                    document = new XmlDocument();
                    document.LoadXml( value );

                    XmlElement timeout;
                    timeout = (XmlElement)document.SelectSingleNode( StringTable.TimeoutPath() );

                    if( timeout != null )
                    {
                        // The timeout is parsed with the current culture.
                        this.GetSettings().SetTimeout( Convert.ToInt32( timeout.GetAttribute( StringTable.ValueAttribute() ) ) );
                    }

                    XmlElement user;
                    user = (XmlElement)document.SelectSingleNode( StringTable.UserPath() );

                    if( user != null )
                    {
                        this.GetSettings().SetUserName( user.GetAttribute( StringTable.NameAttribute() ) );

                        // An empty name attribute becomes null, so an element written for an empty
                        // or logged-on-user name reads back as no user name.
                        if( this.GetSettings().GetUserName().Length == 0 )
                        {
                            this.GetSettings().SetUserName( null );
                        }

                        // Secrets are loaded by Id, so Id must already hold the stored job's id
                        // when this setter runs.
                        this.GetSettings().SetProductKey( ScanGroupSecret.LoadSecret( this.Id, false ) );
                    }

                    XmlElement machine;
                    machine = (XmlElement)document.SelectSingleNode( StringTable.MachinePath() );

                    if( machine != null )
                    {
                        this.GetSettings().SetMachineName( machine.GetAttribute( StringTable.NameAttribute() ) );

                        // An empty machine name likewise becomes null.
                        if( this.GetSettings().GetMachineName().Length == 0 )
                        {
                            this.GetSettings().SetMachineName( null );
                        }

                        this.GetSettings().SetInstallPath( ScanGroupSecret.LoadSecret( this.Id, true ) );
                    }

                    foreach( XmlElement tag in document.SelectNodes( StringTable.TagPath() ) )
                    {
                        this.GetSettings().GetTags().Add( tag.GetAttribute( StringTable.TagAttribute() ) );
                    }

                    foreach(XmlElement sessionElement in document.SelectNodes(StringTable.SessionPath()))
                    {
                        CloneableKeyedCollection<System.Guid, SessionInfo> sessions;
                        sessions = this.GetSettings().GetSessions();

                        SessionInfo session;
                        session = new SessionInfo();
                        // The id attribute must be a valid Guid string, or the constructor throws.
                        session.SetSessionId( new Guid( sessionElement.GetAttribute( StringTable.IdAttribute() ) ) );

                        sessions.Add(session);
                    }

                    foreach( XmlElement optionElement in document.SelectNodes( StringTable.CredentialPath() ) )
                    {
                        string optionName;
                        optionName = optionElement.GetAttribute(StringTable.CredentialNameAttribute());

                        // A job-id option found in the XML is ignored, because the one added at
                        // the end is built from Id.
                        if(!NameComparer.AreEqual(optionName, StringTable.JobIdCredentialName()))
                        {
                            bool enabled;
                            enabled = (bool)Helpers.ParseBooleanString( optionElement.GetAttribute(StringTable.EnabledAttribute()));

                            this.GetSettings().GetTargets().Add(new CredentialOption(optionName, optionElement.InnerText, enabled));
                        }
                    }

                    XmlElement enabledElement;
                    enabledElement = (XmlElement)document.SelectSingleNode(StringTable.EnabledPath() );

                    if( enabledElement != null )
                    {
                        this.GetSettings().SetEnabled( Helpers.ToBoolean( enabledElement.GetAttribute( StringTable.ValueAttribute() ) ) );
                    }

                    XmlElement verboseElement;
                    verboseElement = (XmlElement)document.SelectSingleNode(StringTable.VerbosePath() );

                    if( verboseElement != null )
                    {
                        this.GetSettings().SetVerbose( Helpers.ToBoolean( verboseElement.GetAttribute( StringTable.ValueAttribute() ) ) );
                    }
                }

                // Always added last, so the options carry this job's id as a disabled credential
                // target.
                this.GetSettings().GetTargets().Add( new CredentialOption( StringTable.JobIdCredentialName(), Id.ToString( StringTable.GuidFormat() ), false ) );
            }
        }

        /// <summary>
        /// Gets the options.
        /// </summary>
        public ScanOptions GetSettings()
        {
            return settings;
        }

        /// <summary>
        /// Set the options.
        /// </summary>
        public void SetSettings( ScanOptions options )
        {
            settings = options;
        }

        #region files

        /// <summary>
        /// Refreshes the associated scan ranges.
        /// </summary>
        private void LoadScanRanges()
        {
            if( scanRanges != null )
            {
                // When the entity's tag holds an enumerable, the ranges are loaded from it with
                // the entity's node kind and alias instead of being queried.
                if( base.Tag() != null )
                {
                    scanRanges.LoadFrom( (System.Collections.IEnumerable)base.Tag(), base.NodeKind(), base.Alias() );
                }
                else
                {
                    // Otherwise the ranges are queried by ScanJobIdColumn matching this Id.
                    scanRanges.LoadWhere( StringTable.ScanJobIdColumn(), this.Id, null );
                }

                // Each loaded range is linked back to this job.
                foreach( ScanRequest2 request in scanRanges )
                {
                    request.SetScanJob( this );
                }
            }
        }

        /// <summary>
        /// Gets the collection of associated scan ranges.
        /// </summary>
        public ScanRangeCollection GetScanRanges()
        {
            if( scanRanges == null )
            {
                // Created on the first call and loaded at once; later calls return the same
                // collection without reloading it.
                scanRanges = new ScanRangeCollection();
                this.LoadScanRanges();
            }

            return scanRanges;
        }

        /// <summary>
        /// Invoked just after loading an entity
        /// </summary>
        public override void Initialize()
        {
            // Reloads the ranges only if GetScanRanges has already created the collection.
            this.LoadScanRanges();
        }

        /// <summary>
        /// Invoked just before saving an entity
        /// </summary>
        public override void Release()
        {
            // GetScanRanges creates and loads the collection if needed. Ranges are then removed
            // from the front until none remain, and SaveChanges makes the removals reach the store
            // before both secrets are deleted.
            while (GetScanRanges().Count > 0)
            {
                GetScanRanges().RemoveAt( 0 );
            }

            GetScanRanges().SaveChanges();

            ScanGroupSecret.DeleteSecret( this.Id, false );
            ScanGroupSecret.DeleteSecret( this.Id, true );
        }
        #endregion
    }
}
