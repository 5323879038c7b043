using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace SharedStyles
{
    /// <summary>
    /// Filtering control of a grid column that is filtered by one value of its cells: Prepare binds
    /// it to its column, SetFilter keeps only the grid's rows whose value in that column equals the
    /// given one, ClearFilter shows them again.
    /// </summary>
    public class ValueFilteringControl : IFilteringControl, IFilterValue
    {
        private GridViewColumn _column;
        private FilterDescriptor _filter;

        public void Prepare(GridViewColumn column)
        {
            _column = column;
        }

        public void ClearFilter()
        {
            if (_filter != null)
                _column.DataControl.FilterDescriptors.Remove(_filter);
            _filter = null;
        }

        public void SetFilter(object value)
        {
            var column = _column;
            _filter = new FilterDescriptor(item => Equals(column.GetValueForItem(item), value));
            column.DataControl.FilterDescriptors.Add(_filter);
        }
    }
}
