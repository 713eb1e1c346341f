/*
 * Builds the page in code: a searchable list, an empty-list panel with day stepping, a hidden
 * filter frame, and count and button bars.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Rg.Plugins.Popup.Services;

using Xamarin.Essentials;
using DalraRel;
using IMSCoreLib;
using System.Threading;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
	public partial class ArrDepPage : ContentBasePage
	{
		/// <summary>
		/// Set to the page itself so the filter check boxes can bind two-way to BindingContext
		/// properties.
		/// </summary>
		private ArrDepPage ArrDepPageControl;
		private ToolbarItem cmdToolbarItem;
		private DatePicker DatePicketCtrl;
		private Frame MenuFilterFrame;
		private ImageButton MenuFilterClearButton;
		private ImageButton MenuFilterStateButton;

		private void InitializeComponent()
		{
			ArrDepPageControl = this;

			Resources = new ResourceDictionary();
			Resources.Add("travelStateToColorConverter", new TravelStateToColorConverter());
			Resources.Add("travelStateToImageConverter", new TravelStateToImageConverter());

			NavigationPage.SetHasNavigationBar(this, false);

			var dateToolbarItem = new ToolbarItem();
			dateToolbarItem.SetBinding(MenuItem.TextProperty, "CurrentDateOut");
			dateToolbarItem.SetBinding(MenuItem.CommandProperty, "DateCommand");
			ToolbarItems.Add(dateToolbarItem);

			cmdToolbarItem = new ToolbarItem { Text = "FILTRO", IconImageSource = "filter.png" };
			ToolbarItems.Add(cmdToolbarItem);

			var mainGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = 25 });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = App.BottomBarHeight });

			DatePicketCtrl = new DatePicker { IsVisible = false, BackgroundColor = Color.White };
			DatePicketCtrl.SetBinding(DatePicker.DateProperty, "DateRif");
			mainGrid.Children.Add(DatePicketCtrl);

			var contentGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(1) };
			var relativeLayout = new RelativeLayout { VerticalOptions = LayoutOptions.FillAndExpand };

			// list with search bar
			var listGrid = new Grid();
			listGrid.SetBinding(VisualElement.IsVisibleProperty, "ListVisible");
			listGrid.RowDefinitions.Add(new RowDefinition { Height = 50 });
			listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			var searchLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
			var searchBar = new SearchBar
			{
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(SearchBar)),
				HeightRequest = 50,
				MinimumWidthRequest = 200,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetRow(searchBar, 0);
			searchBar.SetBinding(SearchBar.TextProperty, "SearchText");
			searchBar.TextChanged += SearchBar_TextChanged;
			searchLayout.Children.Add(searchBar);

			var clearSearchButton = new Button
			{
				Text = "CLR",
				WidthRequest = 70,
				BorderWidth = 0,
				HeightRequest = 46,
				Margin = new Thickness(2),
				TextColor = Color.White,
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.End
			};
			clearSearchButton.SetDynamicResource(VisualElement.StyleProperty, "buttonBaseStyle");
			clearSearchButton.Clicked += ClrSearchButton_Clicked;
			searchLayout.Children.Add(clearSearchButton);
			listGrid.Children.Add(searchLayout);

			var docsListView = new ListView(ListViewCachingStrategy.RecycleElement)
			{
				Margin = new Thickness(5),
				RowHeight = 92,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.Transparent,
				SeparatorVisibility = SeparatorVisibility.Default,
				VerticalOptions = LayoutOptions.StartAndExpand,
				SeparatorColor = Color.Black,
				IsPullToRefreshEnabled = true,
				ItemTemplate = new DataTemplate(LoadTravelTemplate)
			};
			Grid.SetRow(docsListView, 1);
			docsListView.SetBinding(ListView.ItemsSourceProperty, "ArrDepToShow");
			docsListView.SetBinding(ListView.RefreshCommandProperty, "ReloadCommand");
			docsListView.SetBinding(ListView.IsRefreshingProperty, "MovsAreRefreshing");
			docsListView.ItemSelected += DocsListView_ItemSelected;
			listGrid.Children.Add(docsListView);

			relativeLayout.Children.Add(listGrid,
				Constraint.Constant(0),
				Constraint.Constant(0),
				Constraint.RelativeToParent(parent => parent.Width),
				Constraint.RelativeToParent(parent => parent.Height));

			// empty list message
			var emptyLayout = new StackLayout
			{
				Spacing = 5,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(10, 50, 10, 20)
			};
			Grid.SetRow(emptyLayout, 0);
			emptyLayout.SetBinding(VisualElement.IsVisibleProperty, "EmptyMessageVisible");

			emptyLayout.Children.Add(new Label
			{
				Text = "LISTA VUOTA",
				FontAttributes = FontAttributes.Bold,
				Margin = new Thickness(20),
				HorizontalOptions = LayoutOptions.Center,
				TextColor = Color.Black
			});

			var reloadButton = new ImageButton
			{
				Source = "refresh.png",
				VerticalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0),
				BorderWidth = 0,
				HeightRequest = 70
			};
			Grid.SetColumn(reloadButton, 1);
			reloadButton.SetDynamicResource(VisualElement.StyleProperty, "imageButtonStyle");
			reloadButton.SetBinding(ImageButton.CommandProperty, "ReloadCommand");
			emptyLayout.Children.Add(reloadButton);

			var dayLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(0, 80, 0, 20),
				Spacing = 20,
				VerticalOptions = LayoutOptions.EndAndExpand
			};

			var dayBackButton = new ImageButton { Source = "Back", BackgroundColor = Color.Transparent, WidthRequest = 24 };
			dayBackButton.SetBinding(ImageButton.CommandProperty, "DayBackCommand");
			dayLayout.Children.Add(dayBackButton);

			var dateLabel = new Label { VerticalOptions = LayoutOptions.Center, FontAttributes = FontAttributes.Bold };
			dateLabel.SetBinding(Label.TextProperty, "CurrentDateOut", stringFormat: "{0}");
			dayLayout.Children.Add(dateLabel);

			var dayForwardButton = new ImageButton { Source = "Back", BackgroundColor = Color.Transparent, WidthRequest = 24, Rotation = 180 };
			dayForwardButton.SetBinding(ImageButton.CommandProperty, "DayForwardCommand");
			dayLayout.Children.Add(dayForwardButton);

			emptyLayout.Children.Add(dayLayout);

			relativeLayout.Children.Add(emptyLayout,
				widthConstraint: Constraint.RelativeToParent(parent => parent.Width - 10));

			// filter menu
			MenuFilterFrame = new Frame
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsVisible = false,
				WidthRequest = 200,
				VerticalOptions = LayoutOptions.Start,
				HeightRequest = 300,
				Padding = new Thickness(2),
				BorderColor = Color.Black,
				CornerRadius = 2,
				BackgroundColor = Color.White
			};

			var filterGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.AliceBlue,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			for (int i = 0; i < 5; i++)
				filterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			CheckBoxView CreateFilterCheckBox(int row, string text, Color color, string checkedPath)
			{
				var checkBox = new CheckBoxView
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Margin = new Thickness(2, 10)
				};
				Grid.SetColumnSpan(checkBox, 2);
				Grid.SetRow(checkBox, row);
				checkBox.SetValue(CheckBoxView.TextProperty, text);
				checkBox.SetValue(CheckBoxView.ColorProperty, color);
				checkBox.SetBinding(CheckBoxView.IsCheckedProperty, new Binding(checkedPath, BindingMode.TwoWay, source: ArrDepPageControl));
				return checkBox;
			}

			filterGrid.Children.Add(CreateFilterCheckBox(0, "Completati", Color.Green, "BindingContext.ChkDocEnd"));
			filterGrid.Children.Add(CreateFilterCheckBox(1, "Bloccati", Color.Red, "BindingContext.ChkDocLock"));
			filterGrid.Children.Add(CreateFilterCheckBox(2, "Da fare", Color.Yellow, "BindingContext.ChkDocToDo"));

			var idLabel = new Label
			{
				Text = "ID:",
				VerticalOptions = LayoutOptions.Center,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				TextColor = Color.Black,
				Margin = new Thickness(10, 0, 0, 0),
				HorizontalOptions = LayoutOptions.End
			};
			filterGrid.Children.Add(idLabel, 0, 3);

			var idEntry = new Entry
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry))
			};
			idEntry.SetBinding(Entry.TextProperty, "IDViaggioToFilter");
			idEntry.Completed += FilterEntry_Completed;
			filterGrid.Children.Add(idEntry, 1, 3);

			var filterButtonsGrid = new Grid
			{
				BackgroundColor = new Color(1, 1, 1, 0.8),
				Margin = new Thickness(5, 0),
				VerticalOptions = LayoutOptions.End
			};
			Grid.SetRow(filterButtonsGrid, 4);
			Grid.SetColumnSpan(filterButtonsGrid, 2);

			MenuFilterClearButton = new ImageButton
			{
				Margin = new Thickness(5),
				HorizontalOptions = LayoutOptions.Center,
				Source = "eraser",
				HeightRequest = 50,
				WidthRequest = 50,
				BorderWidth = 0
			};
			MenuFilterClearButton.SetDynamicResource(VisualElement.StyleProperty, "imageButtonStyle");
			filterButtonsGrid.Children.Add(MenuFilterClearButton, 0, 0);

			MenuFilterStateButton = new ImageButton
			{
				Margin = new Thickness(5),
				HorizontalOptions = LayoutOptions.Center,
				Source = "check",
				HeightRequest = 50,
				WidthRequest = 50,
				BorderWidth = 0
			};
			MenuFilterStateButton.SetDynamicResource(VisualElement.StyleProperty, "imageButtonStyle");
			filterButtonsGrid.Children.Add(MenuFilterStateButton, 1, 0);

			filterGrid.Children.Add(filterButtonsGrid);
			MenuFilterFrame.Content = filterGrid;

			relativeLayout.Children.Add(MenuFilterFrame,
				xConstraint: Constraint.RelativeToParent(parent => parent.Width - 204));

			contentGrid.Children.Add(relativeLayout);
			mainGrid.Children.Add(contentGrid);

			// info row
			var infoLayout = new StackLayout
			{
				Margin = new Thickness(3),
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.End
			};
			Grid.SetRow(infoLayout, 1);

			var magLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				FontAttributes = FontAttributes.Italic
			};
			magLabel.SetBinding(Label.TextProperty, "Mag");
			infoLayout.Children.Add(magLabel);

			var countLabel = new Label
			{
				HorizontalOptions = LayoutOptions.End,
				FontAttributes = FontAttributes.Italic,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				VerticalOptions = LayoutOptions.End
			};
			countLabel.SetBinding(Label.TextProperty, "ArrDepToShow.Count", stringFormat: "doc: {0}");
			infoLayout.Children.Add(countLabel);

			mainGrid.Children.Add(infoLayout);

			// bottom bar
			var bottomBar = new Grid
			{
				HeightRequest = App.BottomBarHeight,
				Padding = new Thickness(3),
				ColumnSpacing = 5
			};
			Grid.SetRow(bottomBar, 2);
			bottomBar.SetDynamicResource(VisualElement.BackgroundColorProperty, "Primary");
			bottomBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			bottomBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
			bottomBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

			var cancelButton = new ImageButton
			{
				BackgroundColor = Color.White,
				Source = "back",
				Padding = new Thickness(5),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			cancelButton.SetDynamicResource(VisualElement.StyleProperty, "imageButtonStyle");
			cancelButton.SetBinding(ImageButton.CommandProperty, "CancelCommand");
			bottomBar.Children.Add(cancelButton, 0, 0);

			var toDoButton = new Button
			{
				FontAttributes = FontAttributes.Bold,
				BorderWidth = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			toDoButton.SetDynamicResource(VisualElement.StyleProperty, "buttonWhiteStyle");
			toDoButton.SetBinding(Button.TextProperty, "ArrCounter");
			toDoButton.SetBinding(Button.CommandProperty, "ToDoCommand");
			toDoButton.SetBinding(VisualElement.BackgroundColorProperty, "ToDoBackground");
			toDoButton.SetBinding(Button.BorderColorProperty, "DoneBackground");
			toDoButton.SetBinding(Button.TextColorProperty, "ToDoForeground");
			bottomBar.Children.Add(toDoButton, 1, 0);

			var doneButton = new Button
			{
				FontAttributes = FontAttributes.Bold,
				BorderWidth = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			doneButton.SetDynamicResource(VisualElement.StyleProperty, "buttonWhiteStyle");
			doneButton.SetBinding(Button.TextProperty, "DepCounter");
			doneButton.SetBinding(Button.CommandProperty, "DoneCommand");
			doneButton.SetBinding(VisualElement.BackgroundColorProperty, "DoneBackground");
			doneButton.SetBinding(Button.BorderColorProperty, "ToDoBackground");
			doneButton.SetBinding(Button.TextColorProperty, "DoneForeground");
			bottomBar.Children.Add(doneButton, 2, 0);

			mainGrid.Children.Add(bottomBar);

			var pageContent = new ContentView { Content = mainGrid };
			pageContent.SetDynamicResource(TemplatedView.ControlTemplateProperty, "DefaultPageTemplate");
			Content = pageContent;
		}
	}
}
