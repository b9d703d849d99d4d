/*
 * Tests for the clipboard paste, the chart update and the input validation services, each run
 * against a three-column grid from TestData.Grid and checked by cell values, chart points or the
 * exact list of error messages.
 */
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using IcadCamBuilder.Services;
using Xunit;

namespace IcadCamBuilder.Tests
{
    public class GridServicesTests
    {
        [Fact]
        public void Paste_ReplacesRowsWithClipboardLines_AndEmptyClipboardKeepsThem()
        {
            var dgv = TestData.Grid("9\t9\t9");

            // The trailing blank lines add no rows, so the one existing row is replaced by exactly
            // two.
            Clipboard.SetText("0\t0\t0\r\n30\t5\t0.5\r\n\r\n");
            ClipboardService.PasteToDataGridView(dgv);

            // The grid's placeholder row for new entries is left out of the count.
            Assert.Equal(2, dgv.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
            Assert.Equal("30", dgv.Rows[1].Cells[0].Value);
            Assert.Equal("0.5", dgv.Rows[1].Cells[2].Value);

            dgv.Rows[1].Cells[0].Value = "45";
            // With an empty clipboard the paste leaves the grid as it was, so the edited value
            // survives.
            Clipboard.Clear();
            ClipboardService.PasteToDataGridView(dgv);

            Assert.Equal("45", dgv.Rows[1].Cells[0].Value);
        }

        [Fact]
        public void UpdateCamChart_PlotsLiftAndVelocity_AndLiftOfRowWithoutVelocity()
        {
            var chart = new Chart { Series = { new Series { Name = "CamLift" }, new Series { Name = "CamVelocity" } } };
            // The empty Velocity in the last row keeps that row out of CamVelocity only, which
            // gives three lift points and two velocity points.
            var dgv = TestData.Grid("0\t0\t0", "30\t5\t0.5", "60\t10\t");

            ChartService.UpdateCamChart(chart, dgv);

            Assert.Equal(new[] { 0.0, 30, 60 }, chart.Series["CamLift"].Points.Select(p => p.XValue));
            Assert.Equal(new[] { 0.0, 5, 10 }, chart.Series["CamLift"].Points.Select(p => p.YValues[0]));
            Assert.Equal(new[] { 0.0, 0.5 }, chart.Series["CamVelocity"].Points.Select(p => p.YValues[0]));
        }

        [Fact]
        public void Validate_ReportsEveryBadSettingAndEmptyGridAtOnce()
        {
            // An empty radius, a zero diameter and a negative depth each get their own message,
            // and all setting messages come before the empty-grid one.
            var errors = CamDataValidator.Validate(TestData.Grid(), "", "0", "-1");

            Assert.Equal(new[]
            {
                "カム半径が数値として入力されていません。",
                "フォロワ径は0より大きい値を入力してください。",
                "溝深さは0より大きい値を入力してください。",
                "カムデータが1件も入力されていません。"
            }, errors);
        }

        [Fact]
        public void Validate_ReportsFirstBadCellOfRow_AndRepeatedAndDescendingAngles()
        {
            // Row 5 reports only its Angle even though Lift is also bad, rows are numbered from 1,
            // and cell errors are listed before duplicate and order errors.
            var dgv = TestData.Grid("0\t0\t0", "90\t1\t0", "90\t2\t0", "60\t3\t0", "x\ty\t0", "120\t4\t");

            var errors = CamDataValidator.Validate(dgv, "50", "10", "5");

            Assert.Equal(new[]
            {
                "行 5：Angleが数値として入力されていません。",
                "行 6：Velocityが数値として入力されていません。",
                "行 3：Angle 90° が重複しています。",
                "行 4：Angleが昇順になっていません。（前のAngle：90°、現在：60°）"
            }, errors);
        }
    }
}
