/*
 * Horizontal pair of a CheckBox and a Label whose values come from the view's own bindable
 * properties. Each child binds with the view itself as its source, so a page binds to Text, Color
 * and IsChecked on the view and the children follow.
 */
using Xamarin.Forms;

namespace IMSClient
{
    /// <summary>
    /// A check box with its text beside it; Color tints the box.
    /// </summary>
    public class CheckBoxView : StackLayout
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CheckBoxView));
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(CheckBoxView), Color.Default);
        /// <summary>
        /// TwoWay by default, so a page binding to IsChecked gets the user's tick written back
        /// without asking for it.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBoxView), false, BindingMode.TwoWay);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

        public CheckBoxView()
        {
            Orientation = StackOrientation.Horizontal;
            var box = new CheckBox();
            box.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(IsChecked), BindingMode.TwoWay, source: this));
            box.SetBinding(CheckBox.ColorProperty, new Binding(nameof(Color), source: this));
            // The label's colour is fixed black, and Color only tints the box.
            var label = new Label { VerticalOptions = LayoutOptions.Center, TextColor = Color.Black };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            Children.Add(box);
            Children.Add(label);
        }
    }
}
