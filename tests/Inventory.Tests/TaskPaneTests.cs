using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using DirectoryBrowsing;
using Xunit;

namespace Inventory.Tests
{
    public class TaskPaneTests
    {
        /// <summary>
        /// A task-pane section rebuilt against the previous one keeps its panel, drops the surplus
        /// links and gives the reused link control the new text and item.
        /// </summary>
        [Fact]
        public void RebuiltSectionReusesPanelAndDropsSurplusLinks()
        {
            SectionPanel first = new SectionPanel("first");
            first.GetChildren().Add(new LinkItem("one", null));
            first.GetChildren().Add(new LinkItem("two", null));
            first.Build(null);
            SectionPanel second = new SectionPanel("second");
            second.GetChildren().Add(new LinkItem("three", null));
            second.Build(first);

            Assert.Same(first.GetPanel(), second.GetPanel());
            Control links = second.GetChildren().HostPanel;
            Assert.Single(links.Controls);
            Assert.Equal("three", links.Controls[0].Text);
            Assert.Same(second.GetChildren()[0], links.Controls[0].Tag);
        }

        /// <summary>
        /// A link rebuilt where a separator was, and a separator where a link was, each get a
        /// control of their own kind in that row.
        /// </summary>
        [Fact]
        public void RebuiltSectionSwapsLinkAndSeparatorControls()
        {
            SectionPanel first = new SectionPanel("first");
            first.GetChildren().Add(new LinkItem("one", null));
            first.GetChildren().Add(new LinkItem(null, null));
            first.Build(null);
            SectionPanel second = new SectionPanel("second");
            second.GetChildren().Add(new LinkItem(null, null));
            second.GetChildren().Add(new LinkItem("two", null));
            second.Build(first);

            Control links = second.GetChildren().HostPanel;
            Assert.Equal(2, links.Controls.Count);
            Assert.IsNotType<KryptonLinkLabel>(links.Controls[0]);
            Assert.IsType<KryptonLinkLabel>(links.Controls[1]);
            Assert.Equal("two", links.Controls[1].Text);
            Assert.Same(second.GetChildren()[1], links.Controls[1].Tag);
        }
    }
}
