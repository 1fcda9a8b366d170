/*
 * Draws a horizontal progress bar from plain WPF elements stacked in one grid: a white shadowed
 * background, a grey fill and a centered label. The constructor assigns ParGrid, whose setter adds
 * those children in that order, so the label sits on top of the fill. PerCompleted is read as a
 * percentage. Setting it recomputes ChilGridWidth from the outer grid's rendered width, and the
 * fill's Width is bound to that value. The same recomputation runs whenever the outer grid is
 * resized.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace UndoIt
{
    /// <summary>
    /// Progressbar S覺n覺f覺
    /// </summary>
    public class ProgressBarCustom : PropertyChangedBase
    {
        private double _PerCompleted;
        private TextBlock _PerCompletedTextBlock;
        private Grid _ParGrid;
        private double _ChilGridWidth;
        private Grid _ChilGrid;

        /// <summary>
        /// Lock object around the width recomputation in ParGrid_SizeChanged.
        /// </summary>
        private object obj = new object();

        /// <summary>
        /// Sekle 襤lenen Par癟a覺
        /// </summary>
        public ProgressBarCustom()
        {
            ParGrid = new Grid();
        }

        /// <summary>
        /// Tamamland Y羹zdesi
        /// </summary>
        public double PerCompleted
        {
            get { return _PerCompleted; }
            set
            {
                if (_PerCompleted != value)
                {
                    _PerCompleted = value;
                    OnPropertyChanged("PerCompleted");

                    // Recomputes the fill width at once. The handler does not read its arguments,
                    // so nulls are passed.
                    ParGrid_SizeChanged(null, null);
                }
            }
        }

        /// <summary>
        /// Y羹zde Baii Grid in癟inde StackPanel Nesnesi
        /// </summary>
        public TextBlock PerCompletedTextBlock
        {
            get
            {
                return _PerCompletedTextBlock;
            }
            set
            {
                if (_PerCompletedTextBlock != value)
                {
                    _PerCompletedTextBlock = value;

                    _PerCompletedTextBlock.FontSize = 14;
                    _PerCompletedTextBlock.VerticalAlignment = VerticalAlignment.Center;
                    _PerCompletedTextBlock.HorizontalAlignment = HorizontalAlignment.Center;

                    // Foreground color comes from PerCompleted through PercentToColorConverter, so
                    // the label recolors as progress changes.
                    Binding textBlockForegroundBinding = new Binding { Source = this, Path = new System.Windows.PropertyPath("PerCompleted"), Mode = BindingMode.OneWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, Converter = new PercentToColorConverter() };
                    BindingOperations.SetBinding(_PerCompletedTextBlock, TextBlock.ForegroundProperty, textBlockForegroundBinding);

                    Run run = new Run();

                    // The first run shows the number and stays bound; the second run is fixed
                    // text.
                    Binding textBlockRunTextBinding = new Binding { Source = this, Path = new System.Windows.PropertyPath("PerCompleted"), Mode = BindingMode.OneWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged };
                    BindingOperations.SetBinding(run, Run.TextProperty, textBlockRunTextBinding);

                    _PerCompletedTextBlock.Inlines.Add(run);

                    // Produces "% " followed by the "complete" resource, looked up once with
                    // FindResource. A later change to that resource does not reach this run, and a
                    // missing key makes FindResource throw.
                    Run PerCompletedTextBlockComplateRun = new Run(string.Format("% {0}", Application.Current.FindResource("complete").ToString()));

                    _PerCompletedTextBlock.Inlines.Add(PerCompletedTextBlockComplateRun);

                }
            }
        }

        /// <summary>
        /// Par癟a Grid
        /// </summary>
        public Grid ParGrid
        {
            get { return _ParGrid; }
            set
            {
                if (_ParGrid != value)
                {
                    _ParGrid = value;

                    _ParGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                    _ParGrid.VerticalAlignment = VerticalAlignment.Center;
                    _ParGrid.Height = 35;

                    // Resizing the outer grid recomputes the fill so it keeps the same proportion
                    // of the new width.
                    _ParGrid.SizeChanged += new SizeChangedEventHandler(ParGrid_SizeChanged);

                    Grid _ParGridBackGrid = new Grid();

                    DropShadowEffect ParGridDropShadowEffect = new DropShadowEffect
                    {
                        ShadowDepth = 0.5,
                        Opacity = 0.5,
                        Color = Colors.Black,
                        BlurRadius = 5,
                        Direction = 270
                    };


                    _ParGridBackGrid.Background = Brushes.White;
                    _ParGridBackGrid.Effect = ParGridDropShadowEffect;

                    // Child order sets drawing order: background first, then the fill, then the
                    // label on top.
                    _ParGrid.Children.Add(_ParGridBackGrid);

                    ChilGrid = new Grid();

                    _ParGrid.Children.Add(_ChilGrid);

                    PerCompletedTextBlock = new TextBlock();

                    _ParGrid.Children.Add(_PerCompletedTextBlock);

                }
            }
        }

        private void ParGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lock (obj)
            {
                // Example: an ActualWidth of 400 and a PerCompleted of 25 give 400 * 25 / 100 =
                // 100. Before the first layout pass ActualWidth is 0, so the fill stays at 0 until
                // SizeChanged fires.
                ChilGridWidth = (_ParGrid.ActualWidth * PerCompleted) / 100;
            }

        }

        /// <summary>
        /// ilerleyen 癟izgi geni i
        /// </summary>
        public double ChilGridWidth
        {
            get { return _ChilGridWidth; }
            set
            {
                // An unchanged width raises no notification, so repeated size events with the same
                // result leave the binding alone.
                if (_ChilGridWidth != value)
                {
                    _ChilGridWidth = value;
                    OnPropertyChanged("ChilGridWidth");
                }
            }
        }

        /// <summary>
        /// 襤lerleme 癟izgisi 襤癟Grid in癟inde Metin bloku
        /// </summary>
        public Grid ChilGrid
        {
            get { return _ChilGrid; }
            set
            {
                if (_ChilGrid != value)
                {
                    _ChilGrid = value;

                    _ChilGrid.VerticalAlignment = VerticalAlignment.Stretch;
                    // Left alignment anchors the fill at the left edge, so a growing Width extends
                    // it to the right.
                    _ChilGrid.HorizontalAlignment = HorizontalAlignment.Left;
                    _ChilGrid.Background = Application.Current.Resources["grey757575"] as Brush;


                    Binding ChilGridWidthBinding = new Binding { Source = this, Path = new System.Windows.PropertyPath("ChilGridWidth"), Mode = BindingMode.OneWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged };
                    BindingOperations.SetBinding(_ChilGrid, Grid.WidthProperty, ChilGridWidthBinding);

                }
            }
        }
    }
}
