using System.Drawing;

namespace TroveToolbox.Properties
{
    /// <summary>
    /// The tab images that MLSTabControl draws. Each PNG is a blank placeholder of one plain colour.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap selected { get; } = Load("selected.png");
        internal static Bitmap normal { get; } = Load("normal.png");
        internal static Bitmap mouseover { get; } = Load("mouseover.png");

        private static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream(name));
        }
    }
}
