/*
 * Hosts a page as the window's Content and routes the Export and ResetFilter commands to it when
 * the page implements IExport or IResetFilter. The page also supplies the key and modifiers for
 * each shortcut, and these are bound when the window loads. Showing and closing the window are
 * logged to product statistics, and access keys pressed without Alt are suppressed.
 */
using System.Windows.Input;
using ServerViewLib.Utils;
using System.Windows.Controls;

namespace ControlPanel
{
    public partial class PinView : System.Windows.Window
    {
        /// <summary>
        /// Each command takes its key gesture from the hosted page rather than being given one
        /// here.
        /// </summary>
        public static readonly RoutedUICommand ExportCommand = new RoutedUICommand("ExportCommand", "ExportCommand", typeof(ControlPanel.PinView));
        public static readonly RoutedUICommand ResetFilterCommand = new RoutedUICommand("ResetFilterCommand", "ResetFilterCommand", typeof(ControlPanel.PinView));
     
        public PinView()
            : base()
        {
            this.InitializeComponent();
        }

        private void SetInputBindings(object item)
        {
            Page page = item as Page;
            if (item == null)
            {
                return;
            }
            // Earlier bindings are removed first, so only the current page's shortcuts stay
            // active.
            InputBindings.Clear();

            if (page is IExport)
            {
                InputBindings.Add(new KeyBinding(ExportCommand, new KeyGesture(((IExport)page).ExportKey, ((IExport)page).ExportModifierKeys)));
            }
            if (page is IResetFilter)
            {
                InputBindings.Add(new KeyBinding(ResetFilterCommand, new KeyGesture(((IResetFilter)page).ResetFilterKey, ((IResetFilter)page).ResetFilterModifierKeys)));
            }
        }

        /// <summary>
        /// Casts with as and calls the page without a check, relying on ResetFilterCanExecuted to
        /// have enabled the command only for an IResetFilter page.
        /// </summary>
        void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            (Content as IResetFilter).ResetFilter();
        }

        void ResetFilterCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Content is IResetFilter;
        }

        /// <summary>
        /// Export is enabled only when the page implements IExport and its own CanExecuteExport
        /// agrees. Otherwise it is disabled.
        /// </summary>
        void ExportCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            if (Content is IExport)
            {
                e.CanExecute = ((IExport)Content).CanExecuteExport();
                return;
            }
            e.CanExecute = false;
        }

        void ExportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            (Content as IExport).ExecuteExport();
        }

        void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The bindings are set once, for whatever Content holds at load time.
            SetInputBindings(Content);
        }

        protected override void OnContentRendered(System.EventArgs e)
        {
            base.OnContentRendered(e);
            AppLib.ProductStatistics.LogWindowShow("PinView");
        }

        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
            AppLib.ProductStatistics.LogWindowClose("PinView");
        }

        private void Window_AccessKeyPressed(object sender, System.Windows.Input.AccessKeyPressedEventArgs e)
        {
            // An access key without Alt is cancelled by clearing its target, so plain letter keys
            // don't trigger mnemonics. Enter is let through.
            if ((Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt && e.Key != "\r")
            {
                e.Target = null;
                e.Handled = true;
            }
        }

    }
}
