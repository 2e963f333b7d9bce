/*
 * Describes one titled group of links and builds its controls: a two-row table with a header
 * showing the title in the first row and the link collection's host panel in the second. Build
 * either creates these controls or takes them over from the section shown before, so that a
 * rebuilt layout can keep its existing controls.
 */
namespace DirectoryBrowsing;

using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using TablePanel = App.Filtering.BufferedTableLayoutPanel;

public class SectionPanel
{
    /// <summary>
    /// Null until Build runs, so GetPanel returns null before then.
    /// </summary>
    private TableLayoutPanel panel;
    private KryptonHeader header;
    private string title;
    private LinkItemCollection children = new LinkItemCollection();

    public SectionPanel(string title)
    {
        this.title = title;
    }

    public Control GetPanel()
    {
        return panel;
    }

    public string GetTitle()
    {
        return title;
    }

    /// <summary>
    /// The header changes only after Build has created it or taken it over. Build calls this again,
    /// so a title set earlier is still applied.
    /// </summary>
    public void SetTitle(string value)
    {
        title = value;
        if (header != null)
        {
            header.Text = title;
        }
    }

    public LinkItemCollection GetChildren()
    {
        return children;
    }

    /// <summary>
    /// With a previous section, its panel and header are reused and the links are synchronized
    /// against its links. Otherwise new controls are created. Layout is suspended in both branches
    /// and resumed at the end, after the title has been applied.
    /// </summary>
    public void Build(SectionPanel previous)
    {
        if (previous != null)
        {
            panel = previous.panel;
            header = previous.header;
            children.Synchronize(previous.GetChildren());
            panel.SuspendLayout();
        }
        else
        {
            children.Synchronize(null);
            header = new KryptonHeader();
            header.HeaderStyle = HeaderStyle.Secondary;
            header.Values.Image = null;
            header.Values.Description = null;
            header.Dock = DockStyle.Fill;
            panel = new TablePanel();
            panel.SuspendLayout();
            panel.BackColor = Color.Transparent;
            panel.AutoSize = true;
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.Dock = DockStyle.Fill;
            panel.Margin = new Padding(0);
            panel.ColumnCount = 1;
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            panel.RowCount = 2;
            panel.RowStyles.Add(new RowStyle());
            panel.RowStyles.Add(new RowStyle());
            panel.Controls.Add(header, 0, 0);
            panel.Controls.Add(children.HostPanel, 0, 1);
        }
        SetTitle(title);
        panel.ResumeLayout();
    }
}
