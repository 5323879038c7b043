using System.Windows.Input;

namespace AppLib
{
    /// <summary>
    /// A button of a page's context menu: its command, text and icon glyph; HasContextMenu shows
    /// ContextContent as a drop-down instead.
    /// </summary>
    public class ContextMenuItem
    {
        public ICommand Command { get; set; }
        public string Content { get; set; }
        public string StringIcon { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool HasContextMenu { get; set; }
        public object ContextContent { get; set; }
    }
}
