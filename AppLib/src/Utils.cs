using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AppLib
{
    public static class Utils
    {
        /// <summary>Opens the help of the application in the language ("Cz" or "En") shipped beside the program.</summary>
        public static void ShowHelp(string appName, string language)
        {
            try
            {
                Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, appName + "Help" + language + ".html"));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Prints text under a header, after the user chose the printer.</summary>
        public static void PrintText(string text, string title, string header, double fontSize)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
                return;
            var document = new FlowDocument { FontSize = fontSize, FontFamily = new FontFamily("Consolas"), PageWidth = dialog.PrintableAreaWidth, ColumnWidth = dialog.PrintableAreaWidth };
            document.Blocks.Add(new Paragraph(new Bold(new Run(header))));
            document.Blocks.Add(new Paragraph(new Run(text)));
            dialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, title);
        }

        public static void PrintVisual(Visual visual, string title)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
                return;
            var element = visual as FrameworkElement;
            if (element != null && !element.IsLoaded)
            {
                // An element built only for printing has no layout yet.
                var size = new Size(element.Width, element.Height);
                element.Measure(size);
                element.Arrange(new Rect(size));
            }
            dialog.PrintVisual(visual, title);
        }

        /// <summary>Prints an element scaled down (never up) to the printable area.</summary>
        public static void PrintVisualFitToPage(FrameworkElement visual, string title)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
                return;
            double scale = Math.Min(1, Math.Min(dialog.PrintableAreaWidth / visual.Width, dialog.PrintableAreaHeight / visual.Height));
            visual.LayoutTransform = new ScaleTransform(scale, scale);
            var size = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
            visual.Measure(size);
            visual.Arrange(new Rect(size));
            dialog.PrintVisual(visual, title);
        }
    }
}
