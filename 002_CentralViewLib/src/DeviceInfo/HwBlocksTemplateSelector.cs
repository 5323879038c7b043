/*
 * Chooses the data template for each hardware block view model by its runtime type, with the
 * templates supplied through the properties of the selector.
 */
using System.Windows;
using System.Windows.Controls;
using CentralViewModelLib.DeviceInfo;

namespace CentralViewLib.DeviceInfo
{
    public class HwBlocksTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CentralUnitTemplate { get; set; }
        public DataTemplate AudioUnitTemplate { get; set; }
        public DataTemplate ShaftTemplate { get; set; }
        public DataTemplate ShaftTemplate2 { get; set; }
        public DataTemplate SplitterTemplate { get; set; }
        public DataTemplate ConnectionTemplate { get; set; }
        public DataTemplate IOModuleTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The checks run in order and the first match wins, so a view model deriving from an
            // earlier-checked type gets that earlier template.
            if (item is CentralUnitViewModel)
                return CentralUnitTemplate;
            if (item is AudioUnitViewModel)
                return AudioUnitTemplate;
            if (item is ShaftViewModel)
            {
                // Shafts with Car2 set get the second shaft template, and all other shafts get the
                // first.
                return (item as ShaftViewModel).Car2 ? ShaftTemplate2 : ShaftTemplate;
            }
            if (item is SplitterViewModel)
                return SplitterTemplate;
            if (item is ConnectionViewModel)
                return ConnectionTemplate;
            if (item is IOModuleViewModel)
                return IOModuleTemplate;

            // Items of any other type get no template.
            return null;
        }
    }
}
