/*
 * WPF value converters that turn bound values into what the views show: a slice of the player
 * list, a tinted brush for a response, the winner at a given place, a visibility for the tie
 * display, the bound values as one array, and a caption for score-based victory. Several read the
 * shared PlayerSettings state (Players, Winners) at conversion time instead of the bound value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using EQL.Properties;
using TriviaEngine;
using TriviaEngine.Abstract;

namespace EQL
{
    public class PlayerSubsetConverter : ConverterBase
    {
        /// <summary>
        /// The bound value must be an int from zero up to the player count, or GetRange throws; 3
        /// yields the first three players.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            PlayerSettings.Instance.Players.GetRange(0, (int)value);
    }

    public class ResponseBackgroundConverter : ConverterBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var incorrect = Color.FromScRgb(0.4f, 1f, 0f, 0f);
            var correct = Color.FromScRgb(0.4f, 0f, 1f, 0f);
            var highlight = Color.FromScRgb(0.4f, 1f, 1f, 0f);
            // The first value being Incorrect while the last is not gives yellow; otherwise green
            // if the last value's flags contain the first, else red.
            var result = values.First().Equals(Transceiver.Button.Incorrect) && !values.Last().Equals(Transceiver.Button.Incorrect) ? highlight
                : ((Enum)values.Last()).HasFlag((Enum)values.First()) ? correct
                : incorrect;

            return new SolidColorBrush(result);
        }
    }

    public class WinnerConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a boxed int, a zero-based place among the winners.
            var index = (int)parameter;
            if (value is bool haveWinner && haveWinner)
            {
                var winners = Properties.PlayerSettings.Winners?.ToList();
                if (winners != null && winners.Count > index)
                {
                    return winners[index];
                }
            }
            return null;
        }
    }

    public class TieConverter : ConverterBase
    {
        /// <summary>
        /// Hidden only when the bound value is true and Winners is set.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value.IsTrue() && PlayerSettings.Winners != null ? Visibility.Hidden : Visibility.Visible;
    }

    /// <summary>
    /// Hands the bound values on together, as a command's parameter.
    /// </summary>
    public class ValuesConverter : ConverterBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
            values.ToArray();
    }

    public class DeclareConverter : ConverterBase
    {
        /// <summary>
        /// Zero or less yields the hint; 10 gives "Declare Winner At 10 Points".
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            (int)value > 0
                ? $"Declare Winner At {value} Points"
                : "> 0 For Score-Based Victory";
    }
}
