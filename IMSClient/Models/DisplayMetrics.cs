using Xamarin.Essentials;

namespace IMSClient.Models
{
    /// <summary>
    /// Plain holder for display orientation, rotation, size and density values.
    /// </summary>
    public class DisplayMetrics
    {
        //
        // Summary:
        //     Gets or sets the currentDisplayOrientation.
        public DisplayOrientation Orientation { get; set; }
        //
        // Summary:
        //     Gets or sets the dispay screen rotation.
        public DisplayRotation Rotation { get; set; }
        //
        // Summary:
        //     Gets or sets the Width of the display.
        public double Width { get; set; }
        //
        // Summary:
        //     Gets or sets the Height of the display.
        public double Height { get; set; }
        //
        // Summary:
        //     Gets or sets the Logical density of the display.
        public double Density { get; set; }

        /// <summary>
        /// Leaves all values at their defaults until set.
        /// </summary>
        public DisplayMetrics()
        {
        }
    }
}
