/*
 * Builds the list cell for a travel entry: a ViewCell holding a StackLayout that wraps a
 * four-column, four-row Grid whose controls bind to the item's State, Autista, NotAVV2, Targa,
 * TotDoneInt, Tot and IDViaggio properties. The bindings name no source, so they resolve against
 * whatever BindingContext the cell is given. The two State bindings get their converters from
 * FindConverter, which searches the page resources and then the application resources. If neither
 * has the key, the binding is built with no converter.
 */
using Xamarin.Forms;

namespace IMSClient
{
    public partial class ArrDepPage : ContentBasePage
    {
        /// <summary>
        /// Each call builds a fresh control tree, so no control is shared between cells.
        /// </summary>
        private object LoadTravelTemplate()
        {
            ViewCell cell = new ViewCell();

            StackLayout container = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Grid grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(1, 1, 2, 1),
                BackgroundColor = new Color(1, 1, 1, 0.8),
                RowSpacing = 1,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Column 0 is a fixed 24 units for the state marker, and the others split the
            // remaining width 2:2:1. For example, if 200 units remain after the fixed column and
            // spacing, the star columns get 80, 80 and 40.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Row 0 takes the leftover height, row 1 sizes to the notes, row 2 is a fixed 40 for
            // the plate, counter and trip number, and row 3 is a 5-unit spacer that no child
            // occupies.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

            // State marker and icon
            StackLayout stateLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center
            };
            // The marker stays in the default column 0 and spans rows 0 to 2, so it runs beside
            // the driver, notes and plate rows.
            Grid.SetRowSpan(stateLayout, 3);

            // A 20 by 20 button with CornerRadius 10 renders as a filled circle, and its
            // background colour comes from the converted State value.
            Button stateButton = new Button
            {
                WidthRequest = 20,
                BorderWidth = 0,
                HeightRequest = 20,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.Center
            };
            stateButton.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("State", converter: FindConverter("travelStateToColorConverter")));
            stateLayout.Children.Add(stateButton);

            Image stateImage = new Image
            {
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(stateImage, 3);
            stateImage.SetBinding(Image.SourceProperty,
                new Binding("State", converter: FindConverter("travelStateToImageConverter")));
            stateLayout.Children.Add(stateImage);
            grid.Children.Add(stateLayout);

            // Driver
            Label driverLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 14,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            };
            // Column 1 with a span of 3 covers columns 1 to 3, giving the driver name the full
            // width to the right of the marker.
            Grid.SetColumnSpan(driverLabel, 3);
            Grid.SetColumn(driverLabel, 1);
            driverLabel.SetBinding(Label.TextProperty, new Binding("Autista"));
            // Values set in the initializer above are local values, so they take precedence over
            // matching setters in the dynamically looked-up style.
            driverLabel.SetDynamicResource(VisualElement.StyleProperty, "labelListStyle");
            grid.Children.Add(driverLabel);

            // Notes
            Label notesLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 12,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontAttributes = FontAttributes.Italic,
                TextColor = Color.Gray
            };
            Grid.SetColumnSpan(notesLabel, 3);
            Grid.SetRow(notesLabel, 1);
            Grid.SetColumn(notesLabel, 1);
            notesLabel.SetBinding(Label.TextProperty, new Binding("NotAVV2"));
            notesLabel.SetDynamicResource(VisualElement.StyleProperty, "labelListStyle");
            grid.Children.Add(notesLabel);

            // Plate badge
            Frame plateFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 3,
                Padding = new Thickness(1),
                Margin = new Thickness(0, 1, 0, 1),
                BackgroundColor = Color.Blue,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(plateFrame, 1);
            Grid.SetRow(plateFrame, 2);

            Grid plateGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0
            };
            // The two 5-unit side columns pad the star-sized centre column so the plate text does
            // not touch the frame edges.
            plateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            plateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            plateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });

            // The transparent boxes only occupy the side columns and draw nothing visible.
            BoxView leftBox = new BoxView
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Color = Color.Transparent
            };
            Grid.SetColumn(leftBox, 0);
            plateGrid.Children.Add(leftBox);

            Label plateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(2, 0, 2, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.White
            };
            Grid.SetColumn(plateLabel, 1);
            plateLabel.SetBinding(Label.TextProperty, new Binding("Targa"));
            plateGrid.Children.Add(plateLabel);

            BoxView rightBox = new BoxView
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Color = Color.Transparent
            };
            Grid.SetColumn(rightBox, 2);
            plateGrid.Children.Add(rightBox);

            plateFrame.Content = plateGrid;
            grid.Children.Add(plateFrame);

            // Progress counter
            StackLayout countLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 2
            };
            Grid.SetColumn(countLayout, 2);
            Grid.SetRow(countLayout, 2);

            Label doneLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.Black
            };
            doneLabel.SetBinding(Label.TextProperty, new Binding("TotDoneInt"));
            countLayout.Children.Add(doneLabel);

            Label totalLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.Black
            };
            // The "/{0}" format prefixes the total with a slash, so TotDoneInt 5 and Tot 12 read
            // as "5/12" across the two labels.
            totalLabel.SetBinding(Label.TextProperty, new Binding("Tot", stringFormat: "/{0}"));
            countLayout.Children.Add(totalLabel);
            grid.Children.Add(countLayout);

            // Trip number
            Label travelIdLabel = new Label
            {
                TextColor = Color.DarkViolet,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Italic
            };
            // The trip number shares row 2 with the plate and counter and is right-aligned in the
            // narrow column 3.
            Grid.SetRow(travelIdLabel, 2);
            Grid.SetColumn(travelIdLabel, 3);
            travelIdLabel.SetBinding(Label.TextProperty, new Binding("IDViaggio"));
            grid.Children.Add(travelIdLabel);

            container.Children.Add(grid);
            // The StackLayout wrapper is the cell's single view, and the grid fills it through
            // FillAndExpand.
            cell.View = container;
            return cell;
        }

        /// <summary>
        /// Returns the resource stored under key as a converter, or null. A page-level entry
        /// shadows an application-level one. If the page has the key but its value is not an
        /// IValueConverter, the `as` cast yields null and the method returns without checking
        /// application resources.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            object value;
            // Either Resources dictionary may be null, so each is checked before TryGetValue is
            // called.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
