/*
 * Value converters for XAML bindings: small bool, null and sign tests, the server's yyyyMMdd and
 * HHmm ints as text, and trip, row and document states as images or colours. Only
 * InverseBoolConverter converts back. Every other ConvertBack throws NotSupportedException, so
 * those converters suit one-way bindings only.
 */
using System;
using System.Globalization;
using IMSCoreLib;
using Xamarin.Forms;

namespace IMSClient
{
    public class InverseBoolConverter : IValueConverter
    {
        /// <summary>
        /// Anything that is not a boxed true, null included, gives true; ConvertBack does the same,
        /// so this converter also works in a two-way binding.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    public class ObjIsNullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value == null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A disabled area is shown faded.
    /// </summary>
    public class EnabledToOpacityConverter : IValueConverter
    {
        /// <summary>
        /// true gives full opacity 1.0, while false, null or a non-bool gives 0.4.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? 1.0 : 0.4;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class ObjNotNullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class DoubleToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Needs a boxed double: an int or decimal value gives false even when it is positive.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is double d && d > 0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class IntToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Needs a boxed int above zero; a long, a null or 0 gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int i && i > 0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A yyyyMMdd date of the server as text.
    /// </summary>
    public class OutDateConverter : IValueConverter
    {
        /// <summary>
        /// A non-int or null becomes a null int? and so null text; e.g. 20160330 gives "30/03/16".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as int?).ToDateString();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// An HHmm time of the server as text.
    /// </summary>
    public class OutTimeConverter : IValueConverter
    {
        /// <summary>
        /// e.g. 930 gives "09:30" and 1545 gives "15:45"; anything that is not an int gives null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int t ? t.ToTimeString() : null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A confirmed trip shows a check, a locked one a warning; the others show no image.
    /// </summary>
    public class TravelStateToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The constant cases match only a boxed EN_TRAVEL_STATE of that value; any other
            // state, any other type or null falls to default.
            switch (value)
            {
                case EN_TRAVEL_STATE.CON:
                    return ImageSource.FromFile("check.png");
                case EN_TRAVEL_STATE.BLO:
                    return ImageSource.FromFile("grayattention.png");
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The row's colour from its state: to confirm red, confirmed green, locked yellow.
    /// </summary>
    public class TravelRowStateToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must pass the whole TravelRowViewModel, not its state; another type or
            // null gives a null state and so Transparent.
            switch ((value as TravelRowViewModel)?.RowState)
            {
                case EN_TRAVELROW_STATE.DACON:
                    return Color.Red;
                case EN_TRAVELROW_STATE.CON:
                    return Color.Green;
                case EN_TRAVELROW_STATE.BLO:
                    return Color.Yellow;
                default:
                    return Color.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The document's colour from its state: to confirm red, confirmed green, locked yellow.
    /// </summary>
    public class ManDocStateToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the row converter, this one takes the EN_MANDOC_STATE value itself; anything
            // else gives Transparent.
            switch (value)
            {
                case EN_MANDOC_STATE.DACON:
                    return Color.Red;
                case EN_MANDOC_STATE.CON:
                    return Color.Green;
                case EN_MANDOC_STATE.BLO:
                    return Color.Yellow;
                default:
                    return Color.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
