/*
 * Turns a row-state value into a background colour for binding: a value whose integer form is zero
 * gets one green tint, any other value gets a yellow tint, and null gets transparent. Converting
 * back throws.
 */
using System;
using Xamarin.Forms;
using DalraRel;


//usato per avere gli exception logic
using IMSCoreLib;


namespace IMSClient
{
    public class CliRowStateToColorConverter : IValueConverter
    {
        public object Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // The value goes through its string form before ToInt, so a boxed number and a
                // numeric string pick the same colour.
                if (value.ToString().ToInt() == 0)
                    return Color.FromHex("#CFE2CA");
                else
                    return Color.FromHex("#F1F8AA");
            }
            return Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
