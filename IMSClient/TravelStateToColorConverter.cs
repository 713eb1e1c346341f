using System;
using System.Globalization;
using Xamarin.Forms;
using IMSCoreLib;
using IMSClient.Utilities;

namespace IMSClient
{
    public class TravelStateToColorConverter : IValueConverter
    {
        /// <summary>
        /// Maps a trip state to its list colour; a value that does not parse falls back to
        /// default(EN_TRAVEL_STATE).
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
           if(value != null)
            {
                Xamarin.Forms.Color retVal;
                EN_TRAVEL_STATE state = value.ToString().ToEnum<EN_TRAVEL_STATE>(default(EN_TRAVEL_STATE));
                switch (state)
                {
                    case EN_TRAVEL_STATE.CON: //viaggio con bolle tutte confermate
                        retVal = Xamarin.Forms.Color.Green;
                        break;
                    case EN_TRAVEL_STATE.DACON: //viaggio con bolle completamente non confermate
                        retVal = Xamarin.Forms.Color.Red;
                        break;
                    case EN_TRAVEL_STATE.BLO: //viaggio con bolle di sistema (da non visualizzare x i mandanti)
                        retVal = Xamarin.Forms.Color.Yellow;
                        break;
                    case EN_TRAVEL_STATE.PRO: //viaggio con bolle parzialmente confermate
                        retVal = Xamarin.Forms.Color.Blue;
                        break;
                    default: //viaggio di sistema x completezza
                        retVal = Xamarin.Forms.Color.Transparent;
                        break;
                }
                return retVal;
            }
            // A null value returns a double and not a Color.
            return 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
