/*
 * Turns a bound DateTime into display text, choosing an Arabic or English default pattern from
 * Settings.IsArabic. A DateTimeFormat passed as the converter parameter replaces that default with
 * a pattern built from its date, day-name, month-name and time flags.
 */
using SyveRio.Helpers;
using System;
using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;

namespace SyveRio.Coverters
{
    public class DateTimeFormatConverter : IValueConverter
    {
        private const string englishDefaultFormat = "dddd,MMM dd,yyyy";
        private const string arabicDeaultFormat = "dddd dd MMMM yyyy";
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string format = "";
            if (value is DateTime date)
            {
                if (Settings.IsArabic)
                {
                    format = arabicDeaultFormat;
                }
                else
                {
                    format = englishDefaultFormat;
                }
                // Once a DateTimeFormat is given, the default pattern is dropped. If neither
                // ShowDate nor ShowTime is set, the pattern stays empty.
                if (parameter is DateTimeFormat f)
                {
                    format = "";

                    if (f.ShowDate)
                    {
                        if (f.ShowDayName || f.ShowMonthName)
                        {
                            if (f.ShowDayName)
                            {
                                // {0} is a slot for the month token filled in below; for English
                                // with both names shown it becomes "dddd, MMM dd, yyyy".
                                format = "dddd" + (Settings.IsArabic ? " dd {0} yyyy" : ", {0} dd, yyyy");
                                if (f.ShowMonthName)
                                {
                                    format = string.Format(format, Settings.IsArabic ? "MMMM" : "MMM");
                                }
                                else
                                {
                                    // Without the month name the month shows as a number.
                                    format = string.Format(format, "MM");
                                }
                            }
                            else if (f.ShowMonthName)
                            {
                                format += string.Format("dd {0} yyyy", Settings.IsArabic ? "MMMM" : "MMM");
                            }
                        }
                        else
                        {
                            format += string.Format("dd/{0}/yyyy", Settings.IsArabic ? "MMMM" : "MMM");
                        }
                    }
                    if (f.ShowTime)
                    {
                        // The space is added only when a date part already exists, so with
                        // ShowDate off the time stands alone.
                        format += format.Length > 0 ? " " : "";
                        format += f.Is24HourFormat ? "HH:mm" : "hh:mm ttt";
                    }

                }
                // This overload formats with the current culture, not the culture argument.
                return date.ToString(format);
            }
            // Null or non-DateTime values show as empty text.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way conversion is supported.
            throw new NotImplementedException();
        }

    }
}
