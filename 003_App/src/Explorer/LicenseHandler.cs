/*
 * Ties tree-view arguments and rule nodes to license actions on top of ProviderBase. Apply scans
 * the argument array for two case-insensitive prefixes, hands the rest of each match to the
 * singleton TemplateProcessor, and then calls the base. Resolve accepts four node names, relabels
 * each accepted node and registers ExecuteCommand as its handler, returning null for anything
 * else. ExecuteCommand later performs the action that matches the node name: it builds a delimited
 * text block from the node's entries, selects a node in the tree, or refreshes the first entry.
 */
using System;
using System.Globalization;
using System.Text;
using App.Bootstrap;
using App.Import;
using Sql;
using ActionContext = App.Import.ITreeView;
using ColumnInfo = App.Bootstrap.SortColumn;
using CommandBase = App.Import.ProviderBase;
using CommandContext = App.Import.RuleNode;
using CommandValue = App.Import.LabelHolder;
using ConfirmDialog = b.ErrorReporter;
using Connector = App.Bootstrap.DataNode;
using DataRow2 = App.Bootstrap.INode;
using Executor = App.Bootstrap.TemplateProcessor;

namespace App.Explorer
{
    public class LicenseHandler : CommandBase
    {
        public LicenseHandler()
        {
        }

        public override string GetName()
        {
            return Resources.A();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// A null array skips the scan. base.Apply runs in every case, after all matching arguments
        /// have been passed on.
        /// </summary>
        public override void Apply(ActionContext component,
                                             string[] arguments)
        {
            if (arguments != null)
            {
                foreach (string argument in arguments)
                {
                    if (argument.StartsWith(Resources.a(),
                                            StringComparison.InvariantCultureIgnoreCase)
                        || argument.StartsWith(Resources.B(),
                                               StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Substring(3) always drops three characters, whichever prefix matched, so
                        // a ten-character argument yields its last seven characters.
                        string licenseKey = argument.Substring(3);
                        new Connector();

                        // Each matching argument gets its own CallProvider call, with the key as
                        // the only element of the argument array.
                        Singleton<Executor>.GetInstance().CallProvider(component,
                                                       Resources.b(),
                                                       Resources.C(),
                                                       new object[] { licenseKey });
                    }
                }
            }

            base.Apply(component,
                                 arguments);
        }

        public override CommandContext Resolve(CommandContext node,
                                                    bool isPrimary)
        {
            // The name is lowercased with the invariant culture, so a branch matches only when
            // that lowercased form equals the resource string exactly.
            string value = node.a().ToLower(CultureInfo.InvariantCulture);
            string text;

            if (value == Resources.c())
            {
                text = Resources.e();
                node.a(text);
                ((CommandValue)node).A(text);
                node.A(Resources.F(),
                       (string)null);
            }
            else if (value == Resources.D())
            {
                text = Resources.f();
                node.a(text);
                ((CommandValue)node).A(text);
                node.A(Resources.G(),
                       (string)null);
            }
            else if (value == Resources.d())
            {
                text = Resources.g();
                node.a(text);
                ((CommandValue)node).A(text);
                node.A(Resources.H(),
                       (string)null);
            }
            else if (value == Resources.E())
            {
                // Accepted only when D() holds exactly one entry and A(false, true) returns a
                // node. Otherwise no handler is attached.
                if ((node.D().Count == 1)
                    && (node.A(false, true) is not null))
                {
                    text = Resources.h();
                    node.a(text);
                    ((CommandValue)node).A(text);
                    node.B(Resources.I());
                    node.A(Resources.i(),
                           (string)null);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            node.A(new CommandContext.RuleHandler(ExecuteCommand));

            return node;
        }

        /// <summary>
        /// Compares the name exactly as returned, without the lowercasing that Resolve applies.
        /// Returns false for a null name or an unmatched name.
        /// </summary>
        public bool ExecuteCommand(CommandContext filterNode,
                                   ActionContext gui)
        {
            string value = filterNode.a();

            if (value == null)
            {
                return false;
            }

            if (value == Resources.D())
            {
                using (IDisposable query = Singleton<ConfirmDialog>.GetInstance().a())
                {
                    // The column set comes from the first entry, so D() must hold at least one
                    // entry.
                    DataRow2 systemModel = filterNode.D()[0].D();

                    StringBuilder builder = new StringBuilder();

                    // The header row is written only while bit 16 (value 65536) of b() is clear.
                    if (((int)Singleton<ConfirmDialog>.GetInstance().b() & 65536) == 0)
                    {
                        foreach (ColumnInfo selector in systemModel.E())
                        {
                            builder.Append(selector.a()).Append(Resources.J());
                        }

                        // Drops one character from the end of the last separator before the line
                        // break is added. Data rows keep their trailing separator.
                        builder.Remove(builder.Length - 1,
                                       1).Append(Resources.j());
                    }

                    int row = 0;

                    for (row = 0; row < filterNode.D().Count; row++)
                    {
                        // The header already ends with a break, so breaks go only between rows:
                        // three entries give row, break, row, break, row.
                        if (row > 0)
                        {
                            builder.Append(Resources.j());
                        }

                        foreach (ColumnInfo selector in systemModel.E())
                        {
                            builder.Append(filterNode.D()[row].A(selector.A())).Append(Resources.J());
                        }
                    }

                    Singleton<ConfirmDialog>.GetInstance().a(builder.ToString());

                    return true;
                }
            }

            if (value == Resources.E())
            {
                // The method returns true even when no node is found and nothing gets selected.
                DataRow2 selectedNode = filterNode.A(false, false);

                if (selectedNode is not null)
                {
                    gui.Select(selectedNode);
                }

                return true;
            }

            if (value == Resources.c())
            {
                gui.Refresh(filterNode.D()[0]);

                return true;
            }

            return false;
        }
    }
}
