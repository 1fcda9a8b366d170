/*
 * Represents one selectable filter: it keeps a selected flag and builds the WPF visuals that show
 * and toggle it. Assigning FilterButton creates MainGrid, which places the FilterControl above a
 * title strip. Assigning ContextMenuGrid builds a second toggle for a context menu. Each of these
 * setters does its work only when the new value differs from the old one. Both toggles flip
 * IsSelected, whose change restyles bound colors through converters and then raises
 * filterSelectedChangedDelegate. Title and FilterControl must be set before these setters run, as
 * the three-argument constructor does.
 */
using KFS.FileSystems;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace UndoIt
{
    /// <summary>
    /// Kay覺t Filtreleri S覺n覺f覺
    /// </summary>
    public class Filter : PropertyChangedBase
    {
        private bool _IsSelected;
        private string _TitleContextMenu;
        private TextBlock _TextBlockTitleContextMenu;
        private Grid _ContextMenuGrid;
        private Button _FilterButton;
        private Grid _MainGrid;

        /// <summary>
        /// Handlers receive the new IsSelected value after it has been stored and announced to
        /// bindings.
        /// </summary>
        public delegate void FilterSelectedChangedDelegate(bool _isSelected);

        public Filter() { }
        /// <summary>
        /// IsMore marks a filter whose button does not toggle selection on click (see
        /// FilterButton).
        /// </summary>
        public Filter(string _title, UserControl _filterControl, bool _isMore = false)
        {
            Title = _title;
            FilterControl = _filterControl;
            IsMore = _isMore;
            // Title doubles as an application resource key, and this copies that resource's text
            // once. If the key has no entry, the indexer yields nothing and the ToString call
            // fails.
            TitleContextMenu = Application.Current.Resources[_title].ToString();

        }

        public event FilterSelectedChangedDelegate filterSelectedChangedDelegate;

        public FileRecoveryStatus FileRecoveryStatus { get; set; }

        /// <summary>
        /// Uzant覺 Nesnesi
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Die anlara más覺?
        /// </summary>
        public bool IsMore { get; set; }

        /// <summary>
        /// Filter 癟al覺嶼yor mu ?
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }

            set
            {
                // Assigning the current value is ignored, so neither the notification nor the
                // event fires. A real change fires each once.
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                    // Listeners run after OnPropertyChanged, so bound visuals already show the new
                    // state when they are called.
                    if (filterSelectedChangedDelegate != null)
                        filterSelectedChangedDelegate(IsSelected);

                }
            }
        }

        /// <summary>
        /// Filte Tipi
        /// </summary>

        public string Title { get; set; }

        /// <summary>
        /// Sa t覺k Men羹s羹 Baii 
        /// </summary>
        public string TitleContextMenu
        {
            get { return _TitleContextMenu; }
            set
            {
                if (_TitleContextMenu != value)
                {
                    _TitleContextMenu = value;
                    OnPropertyChanged("TitleContextMenu");
                }
            }
        }

        /// <summary>
        /// Sa t覺k Men羹s羹 Balak ContextMenu
        /// </summary>
        public TextBlock TextBlockTitleContextMenu
        {
            get { return _TextBlockTitleContextMenu; }
            set
            {
                if (_TextBlockTitleContextMenu != value)
                {
                    _TextBlockTitleContextMenu = value;
                    // Title is attached as a dynamic resource reference, so this text follows
                    // later changes to that resource. The TitleContextMenu string copied in the
                    // constructor does not.
                    _TextBlockTitleContextMenu.Style = Application.Current.Resources["textBlockContextMenuStyle"] as Style;
                    _TextBlockTitleContextMenu.Margin = new Thickness(10, 0, 0, 0);
                    _TextBlockTitleContextMenu.SetResourceReference(TextBlock.TextProperty, Title);
                }
            }
        }

        /// <summary>
        /// Sa t覺k Men羹s羹
        /// </summary>
        public Grid ContextMenuGrid
        {
            get { return _ContextMenuGrid; }
            set
            {
                if (_ContextMenuGrid != value)
                {
                    _ContextMenuGrid = value;

                    /*
                     Context Menu Button t覺klama nesnesi Filtreyi Se癟mek veya Se癟imi Kald覺rmak i癟in Kullan覺l覺yor
                     */

                    Button _SelectButton = new Button { Style = Application.Current.Resources["buttonStyle4"] as Style, MinWidth = 150, Height = Double.NaN };
                    // The button is added before the overlay panel, so the panel is drawn on top
                    // of it. That panel turns off hit testing, so clicks fall through to this
                    // button and toggle IsSelected.
                    _SelectButton.Click += (o, e) => { IsSelected = !IsSelected; };
                    _ContextMenuGrid.Children.Add(_SelectButton);

                    /*
                     Yakala, ontrol ve nesnesine ait Metin Blou
                     */

                    StackPanel _contextMenuGridStackPanel = new StackPanel { Orientation = Orientation.Horizontal, IsHitTestVisible = false, Margin = new Thickness(20, 10, 20, 10), VerticalAlignment = VerticalAlignment.Center };
                    // Setting DataContext lets FilterControl bind to this filter's properties,
                    // such as IsSelected.
                    FilterControl.DataContext = this;
                    _contextMenuGridStackPanel.Children.Add(FilterControl);


                    TextBlock _contextMenuGridTextBlock = new TextBlock { Style = Application.Current.Resources["textBlockContextMenuStyle"] as Style, Margin = new Thickness(10, 0, 0, 0) };
                    // One-way binding keeps the menu label in step with every later change to
                    // TitleContextMenu.
                    Binding contextMenuGridTextBlockBinding = new Binding { Source = this, Path = new System.Windows.PropertyPath("TitleContextMenu"), UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.OneWay };
                    BindingOperations.SetBinding(_contextMenuGridTextBlock, TextBlock.TextProperty, contextMenuGridTextBlockBinding);
                    _contextMenuGridStackPanel.Children.Add(_contextMenuGridTextBlock);

                    _ContextMenuGrid.Children.Add(_contextMenuGridStackPanel);
                }
            }
        }

        /// <summary>
        /// Butonu
        /// </summary>
        public Button FilterButton
        {
            get { return _FilterButton; }
            set
            {
                if (_FilterButton != value)
                {
                    _FilterButton = value;
                    // A filter with IsMore set does nothing here on click; every other filter
                    // toggles its selection.
                    _FilterButton.Click += (o, e) => { if (!IsMore) { IsSelected = !IsSelected; } };
                    _FilterButton.Style = Application.Current.Resources["buttonStyle5"] as Style;

                    // Assigning MainGrid builds the button's content from FilterControl, so
                    // FilterControl must already be set. The grid then becomes the button content.
                    MainGrid = new Grid();

                    _FilterButton.Content = _MainGrid;
                }
            }
        }

        /// <summary>
        /// 襤癟erik Nesnesi
        /// </summary>
        public UserControl FilterControl { get; set; }

        /// <summary>
        /// 襤癟erik Nesnesi
        /// </summary>
        public Grid MainGrid
        {
            get { return _MainGrid; }
            set
            {
                if (_MainGrid != value)
                {
                    _MainGrid = value;

                    /*
                    FilterControl User Control
                    */

                    _MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    // Row 0 takes the remaining height for FilterControl. This auto-sized row 1
                    // holds the title strip placed there by Grid.SetRow below.
                    _MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    FilterControl.DataContext = this;


                    _MainGrid.Children.Add(FilterControl);

                    /*
                                      Metin Bloku 
                                      */

                    Border border = new Border { BorderThickness = new Thickness(0, 1.5, 0, 0) };

                    // Border brush, background and, further down, text foreground all bind to
                    // IsSelected through converters. Toggling selection therefore restyles the
                    // strip with no code here.
                    Binding MainGridBorderBorderBrushBinding = new Binding { Source = this, Path = new System.Windows.PropertyPath("IsSelected"), Mode = BindingMode.OneWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, Converter = new SelectToBorderBrushConverter() };
                    BindingOperations.SetBinding(border, Border.BorderBrushProperty, MainGridBorderBorderBrushBinding);

                    Binding MainGridBackgroundBinding = new Binding { Source = this, Path = new System.Windows.PropertyPath("IsSelected"), Mode = BindingMode.OneWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, Converter = new SelectToBackgroundConverter() };
                    BindingOperations.SetBinding(border, Border.BackgroundProperty, MainGridBackgroundBinding);


                    Grid.SetRow(border, 1);


                    TextBlock MainGridTextBlock = new TextBlock { Margin = new Thickness(10, 5, 10, 5), HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, FontFamily = new FontFamily("Arial") };
                    // Title is used as a dynamic resource key, the same way the context-menu text
                    // block uses it.
                    MainGridTextBlock.SetResourceReference(TextBlock.TextProperty, Title);
                    Binding MainGridTextBlockForegroundBinding = new Binding { Source = this, Path = new System.Windows.PropertyPath("IsSelected"), Mode = BindingMode.OneWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, Converter = new SelectToForegroundConverter() };
                    BindingOperations.SetBinding(MainGridTextBlock, TextBlock.ForegroundProperty, MainGridTextBlockForegroundBinding);
                    border.Child = MainGridTextBlock;

                    _MainGrid.Children.Add(border);

                }
            }
        }

    }
}
