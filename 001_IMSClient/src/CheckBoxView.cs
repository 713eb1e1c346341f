using Xamarin.Forms;

namespace IMSClient
{
    /// <summary>
    /// A check box in the given colour with its text beside it; tapping the text toggles it too.
    /// </summary>
    public class CheckBoxView : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CheckBoxView));
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(CheckBoxView), Color.Default);
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBoxView), false, BindingMode.TwoWay);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

        public CheckBoxView()
        {
            var checkBox = new CheckBox();
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(IsChecked), BindingMode.TwoWay, source: this));
            checkBox.SetBinding(CheckBox.ColorProperty, new Binding(nameof(Color), source: this));
            var label = new Label { VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => IsChecked = !IsChecked;
            label.GestureRecognizers.Add(tap);
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { checkBox, label } };
        }
    }
}
