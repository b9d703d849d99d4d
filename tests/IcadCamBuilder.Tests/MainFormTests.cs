/*
 * Drives the main form the way a user would: it fills the three setting boxes, pastes cam data,
 * checks the grid and chart, then clicks the two build buttons and checks the order of the CAD
 * calls written to standard output.
 */
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace IcadCamBuilder.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void MainForm_PastesDrawsAndBuildsAsAUserDrivesIt()
        {
            using (var form = new MainForm())
            {
                // PerformClick only raises Click on a button that can be selected, so the form
                // must be visible first.
                form.Show();
                // Searches nested containers too, and throws if no control has the name.
                Control Find(string name) => form.Controls.Find(name, true)[0];

                Find("txtCamRadius").Text = "50";
                Find("txtFollowerDiameter").Text = "10";
                Find("txtGrooveDepth").Text = "5";
                // These lines end in a bare newline, and the paste alone also redraws the chart,
                // giving five points in each series.
                Clipboard.SetText("0\t0\t0\n10\t0\t0\n20\t5\t0.5\n30\t10\t0.5\n40\t10\t0\n");
                ((Button)Find("btnPaste")).PerformClick();

                var grid = (DataGridView)Find("dgvCamData");
                var chart = (Chart)Find("chartCam");
                Assert.Equal("20", grid.Rows[2].Cells[0].Value);
                Assert.Equal(5, chart.Series["CamLift"].Points.Count);
                Assert.Equal(5, chart.Series["CamVelocity"].Points.Count);

                string output = TestData.CadOutput(() =>
                {
                    ((Button)Find("btnCylindricalCam")).PerformClick();
                    ((Button)Find("btnBlind")).PerformClick();
                });

                TestData.AssertInOrder(output, "\"Axis\"", "\"CamPoints\"", "createLoft3D", ";TD4MAK", ";BLDINV");
            }
        }
    }
}
