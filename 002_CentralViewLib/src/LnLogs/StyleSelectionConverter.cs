/*
 * A value converter that turns a bool into one of two styles: UserStyle for true and DefaultStyle
 * for false. It derives from FrameworkElement so both styles are dependency properties that can be
 * set or bound in XAML. It converts in one direction only.
 */
using System;
using System.Windows;
using System.Windows.Data;


namespace CentralViewLib.LnLogs
{
    public class StyleSelectionConverter: FrameworkElement, IValueConverter
    {
        public static readonly DependencyProperty DefaultStyleProperty =
            DependencyProperty.Register("DefaultStyle", typeof(Style),typeof(StyleSelectionConverter), null);

        public Style DefaultStyle
        {
            get { return (Style)GetValue(DefaultStyleProperty); }
            set { SetValue(DefaultStyleProperty, value); }
        }


        public static readonly DependencyProperty UserStyleProperty =
            DependencyProperty.Register("UserStyle", typeof(Style), typeof(StyleSelectionConverter), null);

        public Style UserStyle
        {
            get { return (Style)GetValue(UserStyleProperty); }
            set { SetValue(UserStyleProperty, value); }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed bool; null or any other type makes this cast throw.
            bool isUserItem = (bool)value;

            if ( isUserItem)
                return UserStyle;

            return DefaultStyle;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotSupportedException();
        }

    }
}
