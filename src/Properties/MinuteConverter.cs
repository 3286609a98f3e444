using System;
using System.Windows;
using System.Windows.Controls;
using TriviaEngine;
using TriviaEngine.Abstract;

namespace EQL.Properties
{
    public class MinuteConverter : ConverterBase
    {
        /// <summary>
        /// Converts a TimeSpan to its total minutes as a double, so a 90-second span binds as 1.5.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((TimeSpan)value).TotalMinutes;
        }

        /// <summary>
        /// Takes the minutes back as the view gives them: a TextBox's text or a Slider's double.
        /// Text that isn't a number of minutes gives UnsetValue, so the setting stays as it is.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return TimeSpan.FromMinutes(System.Convert.ToDouble(value, culture));
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
            {
                return DependencyProperty.UnsetValue;
            }
        }
    }
    
}
