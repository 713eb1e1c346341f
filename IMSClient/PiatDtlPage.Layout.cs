/*
 * Builds the page's view tree in code: a header showing the customer name, a refreshable
 * single-selection row list with an initially hidden filter panel over it, and a row-count footer.
 */
using System;

using Rg.Plugins.Popup.Services;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
    public partial class PiatDtlPage : ContentBasePage
    {
        private PiatDtlPage PiatDtlPageControl;
        private ToolbarItem cmdToolbarItem;
        private CollectionView PiatRowsCV;
        private Frame MenuFilterFrame;
        private ImageButton MenuFilterClearButton;
        private ImageButton MenuFilterStateButton;

        /// <summary>
        /// The filter check boxes bind through the page itself, so they follow whatever
        /// BindingContext is assigned later.
        /// </summary>
        private void InitializeComponent()
        {
            PiatDtlPageControl = this;
            if (StyleId == null)
                StyleId = "PiatDtlPageControl";

            Resources = new ResourceDictionary
            {
                { "inverseBoolConverter", new InverseBoolConverter() },
                { "objIsNullToBoolConverter", new ObjIsNullToBoolConverter() },
                { "objNotNullToBoolConverter", new ObjNotNullToBoolConverter() }
            };

            Title = "Arrivo da cliente";
            NavigationPage.SetHasNavigationBar(this, false);

            var dateToolbarItem = new ToolbarItem();
            dateToolbarItem.SetBinding(MenuItem.TextProperty, "CurrentDateOut");
            dateToolbarItem.SetBinding(MenuItem.CommandProperty, "DateCommand");
            ToolbarItems.Add(dateToolbarItem);

            cmdToolbarItem = new ToolbarItem
            {
                Text = "FILTRO",
                IconImageSource = "filter.png"
            };
            if (cmdToolbarItem.StyleId == null)
                cmdToolbarItem.StyleId = "cmdToolbarItem";
            ToolbarItems.Add(cmdToolbarItem);

            // Header with the customer's name
            var headerLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            headerLabel.SetBinding(Label.TextProperty, "PiatDtl.RagioneSociale");

            var headerStack = new StackLayout
            {
                BackgroundColor = Color.Brown,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            headerStack.Children.Add(headerLabel);

            // Row list
            PiatRowsCV = new CollectionView
            {
                Margin = new Thickness(3),
                ItemsLayout = LinearItemsLayout.Vertical,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(CreatePiatRowTemplate)
            };
            if (PiatRowsCV.StyleId == null)
                PiatRowsCV.StyleId = "PiatRowsCV";
            Grid.SetRow(PiatRowsCV, 1);
            PiatRowsCV.SetBinding(ItemsView.ItemsSourceProperty, "PiatDtlToShow");
            PiatRowsCV.SelectionChanged += Doc_SelectionChanged;

            var refreshView = new RefreshView
            {
                Content = PiatRowsCV
            };
            Grid.SetRow(refreshView, 1);
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "MovsAreRefreshing");
            refreshView.SetBinding(RefreshView.CommandProperty, "ReloadCommand");

            // Filter panel
            var chkDocEnd = new CheckBoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(2, 10)
            };
            Grid.SetColumnSpan(chkDocEnd, 2);
            Grid.SetRow(chkDocEnd, 0);
            chkDocEnd.SetValue(CheckBoxView.TextProperty, "Completati");
            chkDocEnd.SetValue(CheckBoxView.ColorProperty, Color.Green);
            chkDocEnd.SetBinding(CheckBoxView.IsCheckedProperty, new Binding("BindingContext.ChkDocEnd", BindingMode.TwoWay, source: PiatDtlPageControl));

            var chkDocToDo = new CheckBoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(2, 10)
            };
            Grid.SetColumnSpan(chkDocToDo, 2);
            Grid.SetRow(chkDocToDo, 1);
            chkDocToDo.SetValue(CheckBoxView.TextProperty, "Da fare");
            chkDocToDo.SetValue(CheckBoxView.ColorProperty, Color.Gray);
            chkDocToDo.SetBinding(CheckBoxView.IsCheckedProperty, new Binding("BindingContext.ChkDocToDo", BindingMode.TwoWay, source: PiatDtlPageControl));

            MenuFilterClearButton = new ImageButton
            {
                Margin = new Thickness(5),
                HorizontalOptions = LayoutOptions.Center,
                Source = "eraser",
                HeightRequest = 50,
                WidthRequest = 50,
                BorderWidth = 0
            };
            if (MenuFilterClearButton.StyleId == null)
                MenuFilterClearButton.StyleId = "MenuFilterClearButton";
            Grid.SetRow(MenuFilterClearButton, 0);
            Grid.SetColumn(MenuFilterClearButton, 0);
            MenuFilterClearButton.SetDynamicResource(VisualElement.StyleProperty, "imageButtonStyle");

            MenuFilterStateButton = new ImageButton
            {
                Margin = new Thickness(5),
                HorizontalOptions = LayoutOptions.Center,
                Source = "check",
                HeightRequest = 50,
                WidthRequest = 50,
                BorderWidth = 0
            };
            if (MenuFilterStateButton.StyleId == null)
                MenuFilterStateButton.StyleId = "MenuFilterStateButton";
            Grid.SetRow(MenuFilterStateButton, 0);
            Grid.SetColumn(MenuFilterStateButton, 1);
            MenuFilterStateButton.SetDynamicResource(VisualElement.StyleProperty, "imageButtonStyle");

            var filterButtonsGrid = new Grid
            {
                Margin = new Thickness(5, 0),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(filterButtonsGrid, 4);
            Grid.SetColumnSpan(filterButtonsGrid, 2);
            filterButtonsGrid.Children.Add(MenuFilterClearButton);
            filterButtonsGrid.Children.Add(MenuFilterStateButton);

            var filterGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.AliceBlue,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filterGrid.Children.Add(chkDocEnd);
            filterGrid.Children.Add(chkDocToDo);
            filterGrid.Children.Add(filterButtonsGrid);

            MenuFilterFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                WidthRequest = 200,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 200,
                Margin = new Thickness(0, -5, 0, 0),
                Padding = new Thickness(2),
                BorderColor = Color.Black,
                CornerRadius = 2,
                Content = filterGrid
            };
            if (MenuFilterFrame.StyleId == null)
                MenuFilterFrame.StyleId = "MenuFilterFrame";
            Grid.SetRow(MenuFilterFrame, 1);
            RelativeLayout.SetXConstraint(MenuFilterFrame, Constraint.RelativeToParent(parent => parent.Width * 1 - 204));

            var listGrid = new Grid();
            listGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            listGrid.Children.Add(headerStack);
            listGrid.Children.Add(refreshView);
            listGrid.Children.Add(MenuFilterFrame);

            var contentStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contentStack.Children.Add(listGrid);

            // Footer with the row count
            var countLabel = new Label
            {
                Margin = new Thickness(5),
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Italic,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(countLabel, 1);
            countLabel.SetBinding(Label.TextProperty, new Binding("PiatDtlToShow.Count", stringFormat: "doc: {0}"));

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0)
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            mainGrid.Children.Add(contentStack);
            mainGrid.Children.Add(countLabel);

            var rootStack = new StackLayout();
            rootStack.Children.Add(mainGrid);

            var pageView = new ContentView
            {
                Content = rootStack
            };
            pageView.SetDynamicResource(TemplatedView.ControlTemplateProperty, "DefaultPageTemplate");

            Content = pageView;
        }

        /// <summary>
        /// One row of the list, laid out in PiatDtlRowView.xaml.
        /// </summary>
        private object CreatePiatRowTemplate() => new PiatDtlRowView();
    }
}
