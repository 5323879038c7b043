using System.Windows;
using System.Windows.Controls;
using CentralViewModelLib;

/// <summary>
/// Shows the IO module of the window's IOModuleDetailViewModel: its name, inputs, and outputs the
/// user can switch.
/// </summary>
public partial class IOModuleDetailView : UserControl
{
    public IOModuleDetailView()
    {
        InitializeComponent();
    }

    private void Output_Click(object sender, RoutedEventArgs e)
    {
        var box = (CheckBox)sender;
        var container = outputs.ContainerFromElement(box);
        int index = outputs.ItemContainerGenerator.IndexFromContainer(container);
        ((IOModuleDetailViewModel)DataContext).Module.Outputs[index] = box.IsChecked == true;
    }
}
