/*
 * Fills the chart's lift and velocity series from the grid's first three columns, read as angle,
 * lift and velocity text. Both series are cleared first, so each call redraws from the grid's
 * current contents.
 */
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using IcadCamBuilder.Models;

namespace IcadCamBuilder.Services
{
    public static class ChartService
    {
        /// <summary>
        /// カムの変位、速度等の図を作成する
        /// </summary>
        /// <param name="chart"></param>
        /// <param name="dgv"></param>
        public static void UpdateCamChart(Chart chart, DataGridView dgv)
        {
            chart.Series["CamLift"].Points.Clear();
            chart.Series["CamVelocity"].Points.Clear();

            foreach (DataGridViewRow row in dgv.Rows)
            {
                // The grid's placeholder row for new entries is skipped.
                if (row.IsNewRow) continue;

                // A null or unparsable cell, read in the current culture, only drops its own
                // point: a row with valid angle and lift but a blank velocity still plots its
                // lift.
                bool isAngle = double.TryParse(row.Cells[0].Value?.ToString(), out double angle);
                bool isLift = double.TryParse(row.Cells[1].Value?.ToString(), out double lift);
                bool isVelocity = double.TryParse(row.Cells[2].Value?.ToString(), out double velocity);

                if (isAngle && isLift)
                {
                    chart.Series["CamLift"].Points.AddXY(angle, lift);
                }

                if (isAngle && isVelocity)
                {
                    chart.Series["CamVelocity"].Points.AddXY(angle, velocity);
                }
            }
        }
    }
}
