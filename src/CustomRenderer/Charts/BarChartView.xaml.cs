/*
 * Draws a horizontal bar chart from the bound ChartModel into a Grid, and redraws when the binding
 * context or ChartSource changes. PopulateGraph clears the grid and its row and column
 * definitions. DrawX then lays out the value axis, and DrawY adds one labelled bar per data item.
 * Both use one scale: SPACE_MULTIPLIER star columns make up one Interval step. Grid column 0 holds
 * the item labels, and the star columns from grid column 1 onward measure the values.
 */
using System;
using DaltaLio.Models.Common;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.CustomRenderer.Charts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarChartView : ContentView
    {
        /// <summary>
        /// No default value is given, so ChartSource is null until it is set; PopulateGraph does
        /// nothing while it is null.
        /// </summary>
        public static readonly BindableProperty ChartSourceProperty =
          BindableProperty.Create("ChartSource", typeof(ChartModel), typeof(BarChartView));

        /// <summary>
        /// Star columns per Interval step; DrawX and DrawY must use the same value so the bars line
        /// up with the axis labels.
        /// </summary>
        int SPACE_MULTIPLIER = 5;

        public BarChartView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // A redraw also runs here, not only when ChartSource changes.
            base.OnBindingContextChanged(); PopulateGraph();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            if (propertyName == ChartSourceProperty.PropertyName)
                PopulateGraph();

            base.OnPropertyChanged(propertyName);
        }

        public ChartModel ChartSource
        {
            get => (ChartModel)GetValue(ChartSourceProperty); set => SetValue(ChartSourceProperty, value);
        }

        private void PopulateGraph()
        {
            if (ChartSource == null)
                return;

            chartTitle.Text = ChartSource.Title;

            // Clearing children and definitions first keeps repeated redraws from stacking old
            // labels and bars.
            chartGrid.Children.Clear();

            chartGrid.RowDefinitions = new RowDefinitionCollection();
            chartGrid.ColumnDefinitions = new ColumnDefinitionCollection();

            DrawX();
            DrawY();
        }

        void DrawX()
        {
            int firstValue = 0;
            int totalRow = ChartSource.GetData().Count;

            double totalColumn = ChartSource.MaxColumnCount * SPACE_MULTIPLIER;

            // Grid column 0 has a fixed width for the item labels; the star columns follow from
            // grid column 1.
            chartGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 120 });

            // The inclusive bound adds totalColumn + 1 star columns. For example, Interval 10 and
            // MaxColumnCount 3 give 16 star columns and axis labels at loop columns 0, 5, 10 and
            // 15, reading 0, 10K, 20K and 30K.
            for (int column = 0; column <= totalColumn; column++)
            {
                chartGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                if (column % SPACE_MULTIPLIER == 0)
                {
                    Label label = new Label
                    {
                        FontSize = 10
                    };
                    label.TextColor = Color.Black;
                    label.Text = firstValue.ToString() + (column == 0 ? "" : "K");
                    label.FontFamily = "AppFontMedium";
                    label.HorizontalOptions = LayoutOptions.Center;

                    Grid.SetColumn(label, (column > 0 ? column - 1 : 1));
                    Grid.SetColumnSpan(label, column > 0 ? 3 : 1);
                    // Axis labels sit in the row below the last data row.
                    Grid.SetRow(label, totalRow);

                    chartGrid.Children.Add(label);

                    BoxView verticalLine = new BoxView
                    {
                        BackgroundColor = Color.LightGray,
                        WidthRequest = 1,
                        HorizontalOptions = LayoutOptions.Start
                    };

                    Grid.SetColumn(verticalLine, column + 1);
                    // Math.Max keeps the span at least 1 when there is no data.
                    Grid.SetRowSpan(verticalLine, Math.Max(totalRow, 1));
                    chartGrid.Children.Add(verticalLine);

                    firstValue += ChartSource.Interval;
                }
            }
        }

        void DrawY()
        {
            int row = 0;

            // The value one star column stands for.
            double rowUnit = (double)ChartSource.Interval / SPACE_MULTIPLIER;

            foreach (ChartDataModel data in ChartSource.GetData())
            {
                Label label = new Label
                {
                    FontSize = 14
                };
                label.TextColor = Color.DarkGray;
                label.Text = data.YValue;
                label.FontFamily = "AppFontMedium";
                label.LineBreakMode = LineBreakMode.TailTruncation;
                label.HorizontalOptions = LayoutOptions.End;
                label.VerticalOptions = LayoutOptions.Center;

                // The label takes the default column 0, the fixed-width one.
                Grid.SetRow(label, row);

                chartGrid.Children.Add(label);

                BoxView boxView = new BoxView
                {
                    BackgroundColor = Color.FromHex("2399D1"),
                    HeightRequest = 8,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // With Interval 10, rowUnit is 2. An XValue of 7 gives 3.5, which Convert.ToInt32
                // rounds to even as 4, and an XValue of 5 gives 2.5, which rounds to 2.
                int columnSpan = Convert.ToInt32(data.XValue / rowUnit);

                Grid.SetColumn(boxView, 1);
                // A zero figure spans no column: its bar is empty.
                boxView.IsVisible = columnSpan > 0;
                // Grid needs a span of at least 1, so a hidden bar still gets one.
                Grid.SetColumnSpan(boxView, Math.Max(columnSpan, 1));
                Grid.SetRow(boxView, row);
                chartGrid.Children.Add(boxView);
                row++;
            }
        }
    }
}
