/*
 * These tests check the window's pages and its starting tab, and that the drawn tabs use the
 * resource images. They also check that ProtocolHandler selects a page from a trovetoolbox link
 * and that Logger appends lines in the form level, time, text.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TroveToolbox;
using TroveToolbox.Properties;
using Xunit;

public class ToolboxTests
{
    [Fact]
    public void WindowHasItsPagesOpensOnInstalledAndPaintsTheTabImages()
    {
        using (var gui = new ToolboxGUI())
        {
            Assert.Equal(new[] { "Mods", "Installed", "Available", "Tools", "Registry", "Log", "Help", "About" },
                gui.tabControl.TabPages.Cast<TabPage>().Select(page => page.Name));
            Assert.Equal("Installed", gui.tabControl.SelectedTab.Name);

            gui.Show();
            // The cursor is moved off the window so that no tab is drawn in its hover state.
            Cursor.Position = new Point(gui.Right + 50, gui.Bottom + 50);
            var drawn = new Bitmap(gui.tabControl.Width, gui.tabControl.Height);
            gui.tabControl.DrawToBitmap(drawn, new Rectangle(Point.Empty, drawn.Size));
            Func<int, Color> tab = i =>
            {
                Rectangle r = gui.tabControl.GetTabRect(i);
                // The pixel is taken 20 pixels in from the tab's right edge, at half its height.
                return drawn.GetPixel(r.Right - 20, r.Top + r.Height / 2);
            };

            // The resource images are one plain colour, so pixel (0,0) stands for the whole image.
            // Tab 1 is selected and tab 2 is an ordinary tab.
            Assert.Equal(Resources.selected.GetPixel(0, 0), tab(1));
            Assert.Equal(Resources.normal.GetPixel(0, 0), tab(2));
            // Tab 0 is a disabled header, so it must show neither the selected nor the normal
            // image.
            Assert.NotEqual(Resources.selected.GetPixel(0, 0), tab(0));
            Assert.NotEqual(Resources.normal.GetPixel(0, 0), tab(0));
        }
    }

    [Fact]
    public void LinkSelectsThePageItNames()
    {
        using (var gui = new ToolboxGUI())
        {
            // The link host "about" picks the About page. An unknown host leaves the default
            // Installed page selected.
            new ProtocolHandler(new[] { "TroveToolbox.exe", "trovetoolbox://about/" }, gui);
            Assert.Equal("About", gui.tabControl.SelectedTab.Name);
        }
        using (var gui = new ToolboxGUI())
        {
            new ProtocolHandler(new[] { "TroveToolbox.exe", "trovetoolbox://nothing/" }, gui);
            Assert.Equal("Installed", gui.tabControl.SelectedTab.Name);
        }
    }

    [Fact]
    public void LoggerAppendsLevelTimeAndText()
    {
        string path = Path.GetTempFileName();
        // The earlier line must survive, which shows that Logger appends rather than overwrites.
        File.WriteAllText(path, "earlier\n");
        var logger = new Logger(path);
        logger.log("disk full", Logger.logLevel.WARNING);
        logger.closeLog();
        string[] lines = File.ReadAllLines(path);
        File.Delete(path);

        // That is five lines: the earlier line, the start line, one more INFO line, the warning
        // and the close line.
        Assert.Equal(5, lines.Length);
        Assert.Equal("earlier", lines[0]);
        Assert.Matches(@"^\[INFO\] \[.+\] Initialized Logger!", lines[1]);
        Assert.StartsWith("[INFO] [", lines[2]);
        Assert.Matches(@"^\[WARNING\] \[.+\] disk full$", lines[3]);
        Assert.Matches(@"^\[INFO\] \[.+\] Log closed!", lines[4]);
    }
}
