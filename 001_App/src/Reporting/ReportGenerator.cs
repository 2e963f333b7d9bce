/*
 * Renders a list of tree nodes as XML report pages, written either as separate files in a folder
 * or as one multipart file that embeds the pages, the images and the script. Generate picks the
 * writer from the file extension and decides which nodes go on which page. It records each node's
 * owning writer and a numbered anchor through SetData, then writes every page with WriteHeader,
 * WriteNode and WriteFooter. While pages are written, the writers, which subclass ReportOptions,
 * resolve links by reading those records back with GetData and store each image once through
 * GetResourceUrl. In single-file mode every part is buffered in a MimeEntry whose stream encodes
 * its bytes when disposed, so WriteTo may run only after all those streams are closed.
 */
namespace Reporting
{
    using b;
    using App.Storage.Xml;
    using DataAccess;
    using Sql;
    using App.Bootstrap;
    using System;
    using System.Collections.Generic;
    using System.DirectoryServices;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    public class ReportGenerator : ReportExporter
    {
        public ReportGenerator()
        {
        }

        /// <summary>
        /// Writes to fileName; passing no output stream means single-file results also go to
        /// fileName.
        /// </summary>
        public override void Print(IList<INode> nodes, string title, string fileName)
        {
            this.Generate(nodes, title, fileName, null);
        }

        /// <summary>
        /// output, when given, receives the single-file result instead of fileName; folder mode
        /// ignores it.
        /// </summary>
        public void Generate(IList<INode> nodes, string title, string fileName, StreamWriter output = null)
        {
            string baseName;
            string itemURIExtension = Helpers.SplitAtLast(fileName, '.', out baseName);
            // The part SplitAtLast returns after the last '.' is treated as the extension;
            // single-file mode is chosen when its lower-case form starts with StringTable.EF().
            bool singleFile = itemURIExtension.ToLower(CultureInfo.InvariantCulture).StartsWith(StringTable.EF());
            OutputWriter writer = !singleFile ? ((OutputWriter) new FolderWriter()) : ((OutputWriter) new SingleFileWriter());
            writer.Generator = this;
            writer.BaseName = Path.GetFileNameWithoutExtension(fileName);
            writer.OutputDirectory = Path.GetDirectoryName(fileName);
            writer.UrlPrefix = StringTable.ag();
            writer.IncludeAll = true;
            writer.FileName = Path.GetFileName(fileName);
            writer.RelativePath = StringTable.ag();
            if (!singleFile)
            {
                // Resource folder beside the main page, for example OutputDirectory "c:\out" and
                // file "report.x" give "c:\out\report".
                string resourceDirectory = Path.Combine(writer.OutputDirectory, writer.BaseName);
                if (!Directory.Exists(resourceDirectory))
                {
                    Directory.CreateDirectory(resourceDirectory);
                }
            }
            // Maps each page's writer to the nodes listed on that page; the main writer is added
            // first, and every later branch adds to or replaces its list.
            Dictionary<OutputWriter, IList<INode>> dictionary = new Dictionary<OutputWriter, IList<INode>>();
            IList<INode> list = this.GroupByParent(nodes);
            dictionary.Add(writer, new List<INode>(list));
            foreach (INode root in list)
            {
                // Records the main writer as owner of each root under the Ef() key, which
                // GetNodeUrl walks up to when building links.
                this.SetData(root, StringTable.Ef(), writer);
            }
            // With exactly one node whose value fails Helpers.ToBoolean, the main page lists that node's
            // entries and no child pages are made.
            if ((nodes.Count == 1) && !Helpers.ToBoolean(nodes[0].GetValue(StringTable.EC())))
            {
                dictionary[writer] = this.CollectNodes(nodes[0], false);
            }
            else if (singleFile)
            {
                // SingleFileWriter cannot create child pages (its CreateChild throws), so every
                // descendant of each grouped child is appended to the main page.
                IList<INode> mainPage = dictionary[writer];
                foreach (INode root in list)
                {
                    foreach (INode child in this.GetGroupedChildren(root))
                    {
                        foreach (INode descendant in this.CollectNodes(child, false))
                        {
                            mainPage.Add(descendant);
                        }
                    }
                }
            }
            else
            {
                // Folder mode makes one page per grouped child of each root.
                foreach (INode root in list)
                {
                    foreach (INode child in this.GetGroupedChildren(root))
                    {
                        int suffix = 0;
                        string pageFileName;
                        // Tries the plain name first, then adds suffix 1, 2, … until no existing
                        // page's FileName matches under NameComparer.A. For example, a second
                        // child with the same name gets suffix 1.
                        while (true)
                        {
                            pageFileName = (string) child.GetValue(StringTable.s());
                            if (suffix > 0)
                            {
                                pageFileName = pageFileName + StringTable.n() + suffix + ((string) StringTable.aH());
                            }
                            pageFileName = Helpers.ReplaceInvalidFileNameChars((pageFileName + ((string) StringTable.EG())), '_');
                            bool taken = false;
                            foreach (OutputWriter existing in dictionary.Keys)
                            {
                                if (NameComparer.A(existing.FileName, pageFileName))
                                {
                                    taken = true;
                                    break;
                                }
                            }
                            if (!taken)
                            {
                                break;
                            }
                            suffix++;
                        }
                        // CreateChild places the page under BaseName relative to the main page;
                        // the SetData call that follows makes this page the owner of the child's
                        // subtree, so links to its nodes resolve here.
                        OutputWriter key = (OutputWriter) writer.CreateChild(writer.BaseName, pageFileName);
                        key.FileName = pageFileName;
                        this.SetData(child, StringTable.Ef(), key);
                        dictionary.Add(key, this.CollectNodes(child, false));
                    }
                }
            }
            // One counter numbers anchors across all pages, so each listed node gets a distinct
            // id; for example, the third node enumerated gets EH() + "2". They are all set before
            // any page is written, so links between pages can resolve.
            int anchorIndex = 0;
            foreach (KeyValuePair<OutputWriter, IList<INode>> page in dictionary)
            {
                foreach (INode node in page.Value)
                {
                    this.SetData(node, StringTable.Eg(), StringTable.EH() + (anchorIndex++).ToString());
                }
            }
            foreach (KeyValuePair<OutputWriter, IList<INode>> page in dictionary)
            {
                OutputWriter key = page.Key;
                IList<INode> value = page.Value;
                string baseFileName = null;
                // Disposing the XmlTextWriter also closes the stream from OpenStream, which for a
                // SingleFileWriter entry fills its EncodedContent.
                using (XmlTextWriter cXML = new XmlTextWriter(key.OpenStream(UrlUtil.CombineUrl(key.RelativePath, new string[] { key.FileName }), true, out baseFileName), Encoding.UTF8))
                {
                    cXML.Formatting = Formatting.Indented;
                    this.WriteHeader(cXML, key);
                    foreach (INode node in value)
                    {
                        this.WriteNode(cXML, node, key);
                    }
                    this.WriteFooter(cXML, key);
                }
            }
            // Reached only after every page stream has been disposed, so each entry's encoded
            // content is ready for WriteTo.
            if (singleFile)
            {
                if (output != null)
                {
                    (writer as SingleFileWriter).WriteTo(output);
                }
                else
                {
                    // Creates or overwrites fileName with the multipart text in UTF-8.
                    using (StreamWriter fileWriter = new StreamWriter(fileName, false, Encoding.UTF8))
                    {
                        (writer as SingleFileWriter).WriteTo(fileWriter);
                    }
                }
            }
        }

        /// <summary>
        /// Lays out one document for caller-supplied options; with no nodes it writes the formatted
        /// Ei() message in an Eh element in place of node sections.
        /// </summary>
        public void WriteDocument(XmlTextWriter xml, IList<INode> nodes, ReportOptions options)
        {
            this.WriteHeader(xml, options);
            if (nodes.Count > 0)
            {
                foreach (INode node in nodes)
                {
                    this.WriteNode(xml, node, options);
                }
            }
            else
            {
                this.StartElement(xml, StringTable.Eh(), StringTable.EI());
                xml.WriteString(AppBootstrap.FormatText(StringTable.Ei(), new object[0]));
                xml.WriteEndElement();
            }
            this.WriteFooter(xml, options);
        }

        /// <summary>
        /// Leaves the EK root element and the Eu element open; WriteFooter closes both, so the two
        /// must always wrap the node output as a pair.
        /// </summary>
        private void WriteHeader(XmlTextWriter xml, ReportOptions options)
        {
            xml.WriteProcessingInstruction(StringTable.EJ(), StringTable.Ej());
            xml.WriteDocType(StringTable.EK(), StringTable.Ek(), StringTable.EL(), null);
            xml.WriteStartElement(StringTable.EK(), StringTable.El());
            xml.WriteStartElement(StringTable.EM());
            xml.WriteStartElement(StringTable.Em());
            xml.WriteAttributeString(StringTable.EN(), StringTable.En());
            xml.WriteAttributeString(StringTable.EO(), StringTable.Eo());
            xml.WriteEndElement();
            // Writes one EQ element per media value, each pointing at the URL of the Er()
            // resource.
            foreach (string media in new string[] { StringTable.EP(), StringTable.Ep() })
            {
                this.StartElement(xml, StringTable.EQ(), null);
                xml.WriteAttributeString(StringTable.Eq(), media);
                xml.WriteAttributeString(StringTable.ER(), options.GetResourceUrl(StringTable.Er()));
                xml.WriteAttributeString(StringTable.Bg(), StringTable.ES());
                xml.WriteEndElement();
            }
            string baseName = options.BaseName;
            // Starts as BaseName joined with Es(); for an OutputWriter, OpenStream replaces it
            // with the URL of the copied script.
            string scriptUrl = UrlUtil.CombineUrl(baseName, new string[] { StringTable.Es() });
            OutputWriter outputWriter = options as OutputWriter;
            if (outputWriter != null)
            {
                // The script is read through DataStore from the AppBootstrap assembly and copied
                // out each time a header is written.
                using (Stream source = Singleton<DataStore>.GetInstance().OpenResource(Path.Combine(StringTable.ET(), StringTable.Es()), typeof(AppBootstrap).Assembly))
                {
                    using (Stream target = outputWriter.OpenStream(scriptUrl, true, out scriptUrl))
                    {
                        Helpers.CopyStream(source, target);
                    }
                }
            }
            xml.WriteStartElement(StringTable.EQ());
            xml.WriteAttributeString(StringTable.Eq(), StringTable.Et());
            xml.WriteAttributeString(StringTable.ER(), scriptUrl);
            xml.WriteAttributeString(StringTable.Bg(), StringTable.EU());
            xml.WriteEndElement();
            xml.WriteEndElement();
            xml.WriteStartElement(StringTable.Eu());
            this.WritePageHeader(xml, options);
        }

        /// <summary>
        /// Closes the Eu and EK elements that WriteHeader left open, after the page footer.
        /// </summary>
        private void WriteFooter(XmlTextWriter xml, ReportOptions options)
        {
            this.WritePageFooter(xml, options);
            xml.WriteEndElement();
            xml.WriteEndElement();
        }

        /// <summary>
        /// Writes two EV sections for a node: a caption with the breadcrumb and an item count, then
        /// a grid with one sortable header cell per report field and one row per grouped child.
        /// </summary>
        private void WriteNode(XmlTextWriter xml, INode node, ReportOptions options)
        {
            this.StartElement(xml, StringTable.EV(), StringTable.Ev());
            // The anchor comes from Generate; writing it as the Bu attribute lets GetNodeUrl links
            // land on this node.
            string anchor = (string) this.GetData(node, StringTable.Eg());
            if (!string.IsNullOrEmpty(anchor))
            {
                xml.WriteAttributeString(StringTable.Bu(), anchor);
            }
            this.StartElement(xml, StringTable.EW(), null);
            this.StartElement(xml, StringTable.Ew(), StringTable.EX());
            this.WriteBreadcrumb(xml, node, options);
            xml.WriteEndElement();
            this.StartElement(xml, StringTable.Ew(), StringTable.Ex());
            xml.WriteString(AppBootstrap.FormatText(StringTable.EY(), new object[] { !options.IncludeAll ? node.ChildCount() : node.Count }));
            xml.WriteEndElement();
            xml.WriteEndElement();
            xml.WriteEndElement();
            this.StartElement(xml, StringTable.EV(), StringTable.Ey());
            // Column widths are each field's Position() as a share of the total, using integer
            // division; positions 1, 1 and 2 give 25, 25 and 50.
            int totalWidth = 0;
            foreach (SortColumn column in node.Report().Fields)
            {
                totalWidth += column.Position();
            }
            // The first EZ entry holds the fixed Ez() width for the leading icon cell of each row.
            this.StartElement(xml, StringTable.EZ(), null);
            xml.WriteAttributeString(StringTable.BN(), StringTable.Ez());
            xml.WriteEndElement();
            foreach (SortColumn column in node.Report().Fields)
            {
                this.StartElement(xml, StringTable.EZ(), null);
                xml.WriteAttributeString(StringTable.BN(), ((column.Position() * 100) / totalWidth) + ((string) StringTable.eA()));
                xml.WriteEndElement();
            }
            this.StartElement(xml, StringTable.EW(), null);
            this.StartElement(xml, StringTable.ea(), null);
            xml.WriteAttributeString(StringTable.eB(), StringTable.eb());
            xml.WriteString(StringTable.X());
            xml.WriteEndElement();
            foreach (SortColumn column in node.Report().Fields)
            {
                this.StartElement(xml, StringTable.ea(), null);
                if (!(string.IsNullOrEmpty(column.Tooltip()) || NameComparer.A(column.Tooltip(), StringTable.eC())))
                {
                    xml.WriteAttributeString(StringTable.eB(), StringTable.ec() + column.Tooltip());
                }
                this.StartElement(xml, StringTable.eD(), null);
                // Each header links to this node's page with the ed() parameter set to the column
                // key. Only the column that is the current key in ascending order also gets
                // BS()=BR() and the eE() marker; in descending order the column gets ee() and no
                // extra parameter.
                string sortUrl = UrlUtil.AddQueryParameter(options.GetNodeUrl(node), StringTable.ed(), column.Key());
                string sortMarker = StringTable.X();
                if (NameComparer.A(column.Key(), options.SortKey) && !options.SortDescending)
                {
                    sortUrl = UrlUtil.AddQueryParameter(sortUrl, StringTable.BS(), StringTable.BR());
                    sortMarker = StringTable.eE();
                }
                if (NameComparer.A(column.Key(), options.SortKey) && options.SortDescending)
                {
                    sortMarker = StringTable.ee();
                }
                xml.WriteAttributeString(StringTable.ER(), sortUrl);
                xml.WriteString(column.DisplayText() + sortMarker);
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
            // The grouped children are enumerated, so they are copied into a list here.
            IList<INode> source = new List<INode>(this.GetGroupedChildren(node));
            if (!string.IsNullOrEmpty(options.SortKey))
            {
                List<INode> collection = new List<INode>(source);
                // Null values sort first in both directions; otherwise the first value's CompareTo
                // decides, negated when SortDescending is set.
                collection.Sort((first, second) =>
                {
                    object firstValue = first.GetValue(options.SortKey);
                    object secondValue = second.GetValue(options.SortKey);
                    if (firstValue == null && secondValue == null)
                    {
                        return 0;
                    }
                    if (firstValue == null)
                    {
                        return -1;
                    }
                    if (secondValue == null)
                    {
                        return 1;
                    }
                    IComparable comparable = firstValue as IComparable;
                    return (!options.SortDescending ? comparable.CompareTo(secondValue) : checked(0 - comparable.CompareTo(secondValue)));
                });
                source = collection;
            }
            // rowNumber counts only written rows, so the ef()/eF() classes keep alternating when
            // expanded children are skipped.
            int rowNumber = 1;
            foreach (INode child in source)
            {
                if (options.IncludeAll || !child.IsExpanded())
                {
                    this.StartElement(xml, StringTable.EW(), ((rowNumber % 2) == 0) ? StringTable.ef() : StringTable.eF());
                    // Falls back to eG(); the name is trimmed and lower-cased, and ei() is
                    // appended before GetResourceUrl resolves it.
                    string iconName = TemplateProcessor.GetIconName(child) ?? StringTable.eG();
                    this.StartElement(xml, StringTable.Ew(), null);
                    this.StartElement(xml, StringTable.eg(), null);
                    xml.WriteAttributeString(StringTable.eH(), StringTable.eh());
                    xml.WriteAttributeString(StringTable.eI(), options.GetResourceUrl(iconName.Trim().ToLower(CultureInfo.InvariantCulture) + StringTable.ei()));
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    int columnIndex = 0;
                    foreach (SortColumn column in node.Report().Fields)
                    {
                        this.StartElement(xml, StringTable.Ew(), null);
                        string text = null;
                        // Only the first cell links to the child; the tooltip written next then
                        // goes on that link element instead of the cell.
                        if (columnIndex == 0)
                        {
                            text = options.GetNodeUrl(child);
                            if (text != null)
                            {
                                this.StartElement(xml, StringTable.eD(), null);
                                xml.WriteAttributeString(StringTable.ER(), text);
                            }
                        }
                        if (!(string.IsNullOrEmpty(column.Tooltip()) || NameComparer.A(column.Tooltip(), StringTable.eC())))
                        {
                            xml.WriteAttributeString(StringTable.eB(), StringTable.ec() + column.Tooltip());
                        }
                        // The field value is formatted by TemplateProcessor and passed through
                        // SanitizeXmlString before it is written.
                        xml.WriteString(XmlHelpers.SanitizeXmlString(TemplateProcessor.FormatValue(child.GetValue(column.Key()), StringTable.X())));
                        if (text != null)
                        {
                            xml.WriteEndElement();
                        }
                        xml.WriteEndElement();
                        columnIndex++;
                    }
                    xml.WriteEndElement();
                    rowNumber++;
                }
            }
            xml.WriteEndElement();
        }

        private void WriteBreadcrumb(XmlTextWriter xml, INode node, ReportOptions options)
        {
            // Recurses up the Parent chain first, so the trail reads from the top down to
            // this node. A node equal to its own Root() ends the chain and shows fixed text.
            if ((node != node.Root()) && (node.Parent() != null))
            {
                this.WriteBreadcrumb(xml, node.Parent(), options);
                xml.WriteString(StringTable.aD());
            }
            // Each part shows the node's s() value, except the root, which shows eJ(); a part
            // links to its page only when GetNodeUrl returns a URL.
            string text = AppBootstrap.FormatText(TemplateProcessor.FormatValue(node.GetValue(StringTable.s()), StringTable.ac()), new object[0]);
            if (node == node.Root())
            {
                text = StringTable.eJ();
            }
            string url = options.GetNodeUrl(node);
            if (!string.IsNullOrEmpty(url))
            {
                this.StartElement(xml, StringTable.eD(), null);
                xml.WriteAttributeString(StringTable.ER(), url);
            }
            xml.WriteString(text);
            if (!string.IsNullOrEmpty(url))
            {
                xml.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes an Eh block with an ek() image, an eL() link, the version between Ea() and el(),
        /// and today's long date in the current culture. An em() element holding eN() follows.
        /// </summary>
        private void WritePageHeader(XmlTextWriter xml, ReportOptions options)
        {
            this.StartElement(xml, StringTable.Eh(), StringTable.ej());
            this.StartElement(xml, StringTable.EV(), null);
            this.StartElement(xml, StringTable.EW(), null);
            this.StartElement(xml, StringTable.Ew(), StringTable.eK());
            this.StartElement(xml, StringTable.eg(), null);
            xml.WriteAttributeString(StringTable.eI(), options.GetResourceUrl(StringTable.ek()));
            xml.WriteEndElement();
            this.StartElement(xml, StringTable.eD(), null);
            xml.WriteAttributeString(StringTable.ER(), StringTable.eL());
            xml.WriteEndElement();
            // base.GetType() is the runtime type, so a subclass defined elsewhere reports its own
            // assembly's version.
            xml.WriteString(StringTable.Ea() + Helpers.FormatVersion(base.GetType().Assembly.GetName().Version, false) + StringTable.el());
            xml.WriteEndElement();
            this.StartElement(xml, StringTable.Ew(), StringTable.eM());
            xml.WriteString(DateTime.Now.ToLongDateString());
            xml.WriteEndElement();
            xml.WriteEndElement();
            xml.WriteEndElement();
            this.StartElement(xml, StringTable.Eh(), StringTable.em());
            xml.WriteString(StringTable.eN());
            xml.WriteEndElement();
            xml.WriteEndElement();
        }

        /// <summary>
        /// Mirrors the page header: an en() block holding an em() element with eN(), then a row
        /// with the user name formatted through EE() and an empty cell.
        /// </summary>
        private void WritePageFooter(XmlTextWriter xml, ReportOptions options)
        {
            this.StartElement(xml, StringTable.Eh(), StringTable.en());
            this.StartElement(xml, StringTable.Eh(), StringTable.em());
            xml.WriteString(StringTable.eN());
            xml.WriteEndElement();
            this.StartElement(xml, StringTable.EV(), null);
            this.StartElement(xml, StringTable.EW(), null);
            this.StartElement(xml, StringTable.Ew(), StringTable.eK());
            xml.WriteString(AppBootstrap.FormatText(StringTable.EE(), new object[] { options.GetUserName() }));
            xml.WriteEndElement();
            this.StartElement(xml, StringTable.Ew(), StringTable.eM());
            xml.WriteString(StringTable.X());
            xml.WriteEndElement();
            xml.WriteEndElement();
            xml.WriteEndElement();
            xml.WriteEndElement();
        }

        /// <summary>
        /// The eH() attribute is written only for a non-empty cssClass, so null or "" leaves the
        /// element without it.
        /// </summary>
        private void StartElement(XmlTextWriter xml, string name, string cssClass)
        {
            xml.WriteStartElement(name);
            if (!string.IsNullOrEmpty(cssClass))
            {
                xml.WriteAttributeString(StringTable.eH(), cssClass);
            }
        }

        /// <summary>
        /// Adds file placement to ReportOptions: pages and resources go under OutputDirectory at
        /// RelativePath/FileName, and links to them are built from UrlPrefix.
        /// </summary>
        public abstract class OutputWriter : ReportOptions
        {
            public string UrlPrefix;
            public string OutputDirectory;
            public string FileName;
            public string RelativePath;

            public OutputWriter()
            {
            }

            /// <summary>
            /// A child page shares OutputDirectory, appends eQ() to the URL prefix and appends
            /// relativePath to the relative path. The base copy takes only Generator, BaseName and
            /// IncludeAll, so sort settings start empty on child pages.
            /// </summary>
            public override ReportOptions CreateChild(string relativePath, string fileName)
            {
                OutputWriter child = (OutputWriter) base.CreateChild(relativePath, fileName);
                child.UrlPrefix = UrlUtil.CombineUrl(this.UrlPrefix, new string[] { StringTable.eQ() });
                child.OutputDirectory = this.OutputDirectory;
                child.FileName = fileName;
                child.RelativePath = UrlUtil.CombineUrl(this.RelativePath, new string[] { relativePath });
                return child;
            }

            protected string GetFullPath(string relativeName)
            {
                // Relative names use '/', which is mapped to the platform separator before they
                // are joined under OutputDirectory.
                return PathUtil.CombinePath(this.OutputDirectory, new string[] { relativeName.Replace('/', Path.DirectorySeparatorChar) });
            }

            public abstract System.IO.Stream OpenStream(string relativeName, bool isText, out string url);
            protected string GetUrl(string relativeName)
            {
                return UrlUtil.CombineUrl(this.UrlPrefix, new string[] { relativeName });
            }

            /// <summary>
            /// Names each resource file by the MD5 of its rendered bytes, so the same image
            /// requested again maps to the same file and URL and is written only once.
            /// </summary>
            public override string GetResourceUrl(string resourceName)
            {
                MemoryStream stream = new MemoryStream();
                ReportOptions.WriteResource(resourceName, stream);
                string extension = Helpers.SplitAtLast(resourceName, '.', out resourceName).ToLower(CultureInfo.InvariantCulture);
                stream.Seek(0L, SeekOrigin.Begin);
                // ComputeHash reads the stream to its end, so it is rewound again before copying.
                string hash = BitConverter.ToString(MD5.Create().ComputeHash(stream)).Replace(((string) StringTable.ac()), ((string) StringTable.X())).ToLower(CultureInfo.InvariantCulture);
                stream.Seek(0L, SeekOrigin.Begin);
                if (!Directory.Exists(this.OutputDirectory))
                {
                    Directory.CreateDirectory(this.OutputDirectory);
                }
                string resourceDirectory = this.GetFullPath(UrlUtil.CombineUrl(this.BaseName, new string[] { StringTable.eq() }));
                if (!Directory.Exists(resourceDirectory))
                {
                    Directory.CreateDirectory(resourceDirectory);
                }
                string relativeEmbedFileName = UrlUtil.CombineUrl(this.BaseName, new string[] { StringTable.eq(), hash + ((string) StringTable.ag()) + extension });
                string path = this.GetFullPath(relativeEmbedFileName);
                if (!File.Exists(path))
                {
                    string streamUrl;
                    using (Stream target = this.OpenStream(relativeEmbedFileName, false, out streamUrl))
                    {
                        Helpers.CopyStream(stream, target);
                    }
                }
                return this.GetUrl(relativeEmbedFileName);
            }

            /// <summary>
            /// Follows the Parent chain from the node to the first node recorded with an
            /// owning writer, and returns that page's URL plus the node's anchor. A node without an
            /// anchor is linked only if it owns a page itself. Returns null when no owner is found.
            /// </summary>
            public override string GetNodeUrl(INode node)
            {
                string itemName = (string) this.Generator.GetData(node, StringTable.Eg());
                for (INode iD = node; iD != null; iD = iD.Parent())
                {
                    OutputWriter owner = this.Generator.GetData(iD, StringTable.Ef()) as OutputWriter;
                    if (owner != null)
                    {
                        if (!string.IsNullOrEmpty(itemName) || (iD == node))
                        {
                            // The URL is built with this writer's UrlPrefix rather than the
                            // owner's, so it is relative to the page now being written.
                            return (this.GetUrl(UrlUtil.CombineUrl(owner.RelativePath, new string[] { owner.FileName })) + ((string) StringTable.eR()) + itemName);
                        }
                    }
                }
                return null;
            }

            public override string GetUserName()
            {
                return WindowsIdentity.GetCurrent().Name.Split(new char[] { '\\' })[1];
            }
        }

        /// <summary>
        /// Settings for one page; Generator gives GetNodeUrl access to the data Generate stored on
        /// nodes.
        /// </summary>
        public abstract class ReportOptions
        {
            public ReportExporter Generator;
            public string BaseName;
            public bool IncludeAll;
            public string SortKey;
            public bool SortDescending;

            public ReportOptions()
            {
            }

            public virtual ReportOptions CreateChild(string relativePath, string fileName)
            {
                // Activator builds the same runtime type, so each subclass needs a public
                // parameterless constructor.
                ReportOptions child = (ReportOptions) Activator.CreateInstance(base.GetType());
                child.Generator = this.Generator;
                child.BaseName = this.BaseName;
                child.IncludeAll = this.IncludeAll;
                return child;
            }

            /// <summary>
            /// Looks up the image named by the part before the last '.'. Extension eO() writes a
            /// 16×16 PNG and eP() writes an icon; any other extension throws. SingleFileWriter
            /// stores the returned eo() or ES() as the entry's Location.
            /// </summary>
            public static string WriteResource(string resourceName, Stream output)
            {
                string iconName;
                string extension = Helpers.SplitAtLast(resourceName, '.', out iconName).ToLower(CultureInfo.InvariantCulture);
                ImageSource icon = Singleton<ImageStore>.GetInstance().GetImage(iconName);
                if (extension == StringTable.eO())
                {
                    icon.ToBitmap2(0x10, 0x10).Save(output, ImageFormat.Png);
                    return (string) StringTable.eo();
                }
                if (extension != StringTable.eP())
                {
                    throw new Exception(string.Format(((string) StringTable.ep()), extension));
                }
                icon.ToIcon().Save(output);
                return (string) StringTable.ES();
            }

            public abstract string GetResourceUrl(string resourceName);
            public abstract string GetNodeUrl(INode node);
            public abstract string GetUserName();
        }

        public class SingleFileWriter : OutputWriter
        {
            /// <summary>
            /// entriesByName caches resources by name so each image is embedded once; entries holds
            /// every part, pages included, in the order it was opened, which is the order WriteTo
            /// uses.
            /// </summary>
            private Dictionary<string, MimeEntry> entriesByName = new Dictionary<string, MimeEntry>();
            private IList<MimeEntry> entries = new List<MimeEntry>();

            public SingleFileWriter()
            {
            }

            public void WriteTo(StreamWriter writer)
            {
                // The header line uses the bare boundary; each part is preceded by the boundary
                // prefixed with eV(), and the closing line adds eV() once more.
                string boundary = StringTable.er() + Guid.NewGuid().ToString(((string) StringTable.eS()));
                writer.WriteLine(StringTable.es());
                writer.WriteLine(StringTable.eT());
                writer.WriteLine(StringTable.et());
                writer.WriteLine(((string) StringTable.eU()) + boundary + ((string) StringTable.eu()));
                boundary = ((string) StringTable.eV()) + boundary;
                writer.WriteLine();
                writer.WriteLine(StringTable.ev());
                writer.WriteLine();
                foreach (MimeEntry entry in this.entries)
                {
                    writer.WriteLine(boundary);
                    writer.WriteLine(((string) StringTable.eW()) + entry.Location);
                    writer.WriteLine(((string) StringTable.ew()) + (entry.IsBinary ? ((string) StringTable.ex()) : ((string) StringTable.eX())));
                    if (!string.IsNullOrEmpty(entry.Identifier))
                    {
                        writer.WriteLine(((string) StringTable.eY()) + entry.Identifier + ((string) StringTable.eJ()));
                    }
                    writer.WriteLine();
                    writer.WriteLine(entry.EncodedContent);
                    writer.WriteLine();
                }
                writer.WriteLine(boundary + ((string) StringTable.eV()));
            }

            public override ReportOptions CreateChild(string relativePath, string fileName)
            {
                // Single-file output has no child pages; Generate's single-file branch merges
                // child nodes into the main page instead.
                throw new NotSupportedException();
            }

            /// <summary>
            /// The first request renders the image into the entry's stream; IsBinary is set before
            /// the using block disposes the stream, so the content is encoded as base64. Later
            /// requests reuse the cached entry and identifier.
            /// </summary>
            public override string GetResourceUrl(string resourceName)
            {
                MimeEntry entry;
                if (!this.entriesByName.TryGetValue(resourceName, out entry))
                {
                    entry = new MimeEntry();
                    using (Stream stream = entry.Content)
                    {
                        entry.IsBinary = true;
                        entry.Location = ReportOptions.WriteResource(resourceName, stream);
                        entry.Identifier = Guid.NewGuid().ToString(((string) StringTable.eS()));
                    }
                    this.entriesByName.Add(resourceName, entry);
                    this.entries.Add(entry);
                }
                return (((string) StringTable.ey()) + entry.Identifier);
            }

            /// <summary>
            /// Every node is on the one page, so the link is just eR() plus the anchor; a node
            /// without an anchor gets null and is shown without a link.
            /// </summary>
            public override string GetNodeUrl(INode node)
            {
                string itemName = (string) this.Generator.GetData(node, StringTable.Eg());
                return (string.IsNullOrEmpty(itemName) ? null : (((string) StringTable.eR()) + itemName));
            }

            /// <summary>
            /// relativeName only picks the Location. The caller must dispose the returned stream
            /// before WriteTo; until then the entry's EncodedContent stays null.
            /// </summary>
            public override System.IO.Stream OpenStream(string relativeName, bool isText, out string url)
            {
                MimeEntry item = new MimeEntry();
                item.IsBinary = !isText;
                item.Identifier = Guid.NewGuid().ToString(((string) StringTable.eS()));
                url = ((string) StringTable.ey()) + item.Identifier;
                item.Location = this.GetContentType(relativeName);
                this.entries.Add(item);
                return item.Content;
            }

            /// <summary>
            /// Extensions starting with eZ() or EF() give ez(), all others FA(); EF() is the same
            /// prefix that selects single-file mode in Generate.
            /// </summary>
            private string GetContentType(string fileName)
            {
                string extension = Helpers.SplitAtLast(fileName, '.', out fileName).ToLower(CultureInfo.InvariantCulture);
                return ((extension.StartsWith(StringTable.eZ()) || extension.StartsWith(StringTable.EF())) ? StringTable.ez() : StringTable.FA());
            }

            private class MimeEntry
            {
                public Stream Content;
                public bool IsBinary;
                public string Location;
                public string Identifier;
                public string EncodedContent;

                public MimeEntry()
                {
                    // The content stream keeps a reference to this entry so that disposing it can
                    // store the encoded text here.
                    this.Content = new EncodingStream(this);
                }

                private class EncodingStream : MemoryStream
                {
                    private MimeEntry entry;

                    public EncodingStream(MimeEntry mhtmlTools)
                    {
                        this.entry = mhtmlTools;
                    }

                    /// <summary>
                    /// GetBuffer can be longer than the written data, so only Length bytes are
                    /// encoded. Binary content becomes base64 with a line break every 76
                    /// characters.
                    /// </summary>
                    protected override void Dispose(bool disposing)
                    {
                        base.Seek(0L, SeekOrigin.Begin);
                        if (this.entry.IsBinary)
                        {
                            this.entry.EncodedContent = Convert.ToBase64String(base.GetBuffer(), 0, checked((int) base.Length), Base64FormattingOptions.InsertLineBreaks);
                        }
                        else
                        {
                            byte[] buffer = base.GetBuffer();
                            long length = base.Length;
                            StringBuilder builder = new StringBuilder();
                            int iLineLength = 0;
                            long position = 0L;
                            while (position < length)
                            {
                                byte value = buffer[checked((int) position)];
                                // Tabs stay literal; bytes below 0x20, above 0x7e and 0x3d are
                                // written as '=' plus their StringTable.Fa() form, three
                                // characters wide.
                                bool mustEncode = (value != 9) && ((value < 0x20) || (value > 0x7e) || (value == 0x3d));
                                // CR and LF are copied as they are and reset the line length,
                                // after any space or tab just before them is escaped.
                                if ((value == 10) || (value == 13))
                                {
                                    iLineLength = EncodeTrailingWhitespace(builder, iLineLength);
                                    builder.Append(Convert.ToChar(value));
                                    iLineLength = 0;
                                }
                                else
                                {
                                    int width = mustEncode ? 3 : 1;
                                    // Lines are capped at 75 characters: at length 73, an escaped
                                    // byte would reach 76, so a Bf() line is appended first and
                                    // the byte starts a new line at length 3.
                                    if ((iLineLength + width) > 0x4b)
                                    {
                                        builder.AppendLine(((string) StringTable.Bf()));
                                        iLineLength = 0;
                                    }
                                    if (mustEncode)
                                    {
                                        builder.Append('=').AppendFormat(((string) StringTable.Fa()), value);
                                    }
                                    else
                                    {
                                        builder.Append(Convert.ToChar(value));
                                    }
                                    iLineLength += width;
                                }
                                position += 1L;
                            }
                            // Escapes a space or tab at the very end as well; the returned length
                            // is no longer needed.
                            EncodeTrailingWhitespace(builder, iLineLength);
                            this.entry.EncodedContent = builder.ToString();
                        }
                        base.Dispose(disposing);
                    }

                    /// <summary>
                    /// If the builder ends in a space or tab, replaces it with its escaped form, so
                    /// the length drops by one and grows by three (10 becomes 12). A Bf() break is
                    /// inserted first if that would pass 75.
                    /// </summary>
                    private static int EncodeTrailingWhitespace(StringBuilder builder, int lineLength)
                    {
                        if (builder.Length > 0)
                        {
                            char last = builder[checked(builder.Length - 1)];
                            if ((last == ' ') || (last == '\t'))
                            {
                                builder.Remove(checked(builder.Length - 1), 1);
                                lineLength = checked(lineLength - 1);
                                if ((lineLength + 3) > 0x4b)
                                {
                                    builder.AppendLine(((string) StringTable.Bf()));
                                    lineLength = 0;
                                }
                                builder.Append('=').AppendFormat(((string) StringTable.Fa()), checked((byte) last));
                                lineLength = checked(lineLength + 3);
                            }
                        }
                        return lineLength;
                    }
                }
            }
        }

        /// <summary>
        /// Writes each page and resource as its own file under OutputDirectory and links to it
        /// through GetUrl.
        /// </summary>
        public class FolderWriter : OutputWriter
        {
            public FolderWriter()
            {
            }

            public override Stream OpenStream(string relativeName, bool isText, out string url)
            {
                url = this.GetUrl(relativeName);
                string path = this.GetFullPath(relativeName);
                // FileMode.Create overwrites an existing file; missing directories are not created
                // here.
                return new FileStream(path, FileMode.Create, FileAccess.Write);
            }
        }
    }
}
