using System.Collections.Generic;
using System.Windows;

namespace ControlPanel
{
    /// <summary>The pinned windows of a session, kept in layout.xml.</summary>
    public class Layout
    {
        public List<LayoutItem> Windows { get; set; } = new List<LayoutItem>();
    }

    /// <summary>A pinned window: its header key, page type, size and position.</summary>
    public class LayoutItem
    {
        public string HeaderKey { get; set; }
        public string WindowType { get; set; }
        public Size Size { get; set; }
        public double PositionTop { get; set; }
        public double PositionLeft { get; set; }
    }
}
