/*
 * Holds a chart's title, its axis labels and its data points; AddData appends points and GetData
 * reads them.
 */
using System.Collections.Generic;

namespace DaltaLio.Models.Common
{
    public class ChartModel
    {
        private List<ChartDataModel> Data = new List<ChartDataModel>();

        public string Title { get; set; }
        public string XAxisLabel { get; set; }
        public string YAxisLabel { get; set; }
        /// <summary>
        /// Public fields with defaults that callers may overwrite.
        /// </summary>
        public int Interval = 50;
        public double MaxColumnCount = 5;

        public void AddData(ChartDataModel data)
        {
            Data.Add(data);
        }

        /// <summary>
        /// Returns the internal list itself, so a caller that changes it changes the chart's data.
        /// </summary>
        public List<ChartDataModel> GetData()
        {
            return Data;
        }
    }
    public class ChartDataModel
    {
        public double XValue { get; set; }
        public string YValue { get; set; }

        public ChartDataModel(double xValue, string yValue)
        {
            XValue = xValue;
            YValue = yValue;
        }

    }
}
