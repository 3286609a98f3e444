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
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return TimeSpan.FromMinutes(System.Convert.ToDouble(value, culture));
        }
    }
    
}
