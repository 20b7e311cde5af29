using System.Drawing;
using System.Windows.Forms;

namespace TroveToolbox
{
    class ToolboxGUI : Form
    {
        internal MLSTabControl tabControl = new MLSTabControl();

        public ToolboxGUI()
        {
            Text = "TroveToolbox";
            tabControl.Dock = DockStyle.Fill;
            // With the tabs on the left, the height of an item is the width of the strip.
            tabControl.SizeMode = TabSizeMode.Fixed;
            tabControl.ItemSize = new Size(30, 120);
            foreach (string name in new[] { "Mods", "Installed", "Available", "Tools", "Registry", "Log", "Help", "About" })
            {
                tabControl.TabPages.Add(new TabPage(name) { Name = name });
            }
            // The headers get no hover image.
            tabControl.TabPages[0].Enabled = tabControl.TabPages[3].Enabled = tabControl.TabPages[6].Enabled = false;
            tabControl.SelectedIndex = 1;
            Controls.Add(tabControl);
        }
    }
}
