/*
 * Handles the main window: pasting into or editing the cam table redraws the chart from the grid,
 * and the two cam buttons pass BuildCam a matched pair of CamModelService methods, one for the
 * points and one for the body. BuildCam checks the grid and the three text boxes, builds a
 * CamProfile, then runs CAD setup, origin axes, points and body in that order on the UI thread.
 * The only state kept between clicks is the cancellation source, which each build replaces. The
 * blind buttons call BlindCommandService directly.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using IcadCamBuilder.Models;
using IcadCamBuilder.Services;
using sxnet;

namespace IcadCamBuilder
{
    public partial class MainForm : Form
    {
        // 作成中のカムをキャンセルするためのソース
        private CancellationTokenSource _cancellationTokenSource;

        public MainForm()
        {
            InitializeComponent();
        }

        private void btnPaste_Click(object sender, EventArgs e)
        {
            ClipboardService.PasteToDataGridView(dgvCamData);
            ChartService.UpdateCamChart(chartCam, dgvCamData);
        }

        private void dgvCamData_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            ChartService.UpdateCamChart(chartCam, dgvCamData);
        }

        private void btnCylindricalCam_Click(object sender, EventArgs e)
        {
            BuildCam(CamModelService.CreateCylindricalCamPoints, CamModelService.CreateCylindricalCam);
        }

        private void btnFaceCam_Click(object sender, EventArgs e)
        {
            BuildCam(CamModelService.CreateFaceCamPoints, CamModelService.CreateFaceCam);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // When no build has started yet, the ?. makes this do nothing; each BuildCam call
            // creates a new source, so this cancels only the most recent build.
            _cancellationTokenSource?.Cancel();
        }

        private void btnBlind_Click(object sender, EventArgs e)
        {
            BlindCommandService.ExecuteBlindAll();
        }

        private void btnBlindCancellation_Click(object sender, EventArgs e)
        {
            BlindCommandService.ExecuteBlindCancellation();
        }

        /// <summary>
        /// 入力を検査し、問題がなければ CAD 上にカムを作成する
        /// </summary>
        private void BuildCam(Action<CamProfile> createCamPoints, Action<SxWindow, CamProfile, CancellationToken> createCam)
        {
            // Any error returns before double.Parse below or any CAD call runs, so bad input never
            // reaches CAD.
            var errors = CamDataValidator.Validate(dgvCamData, txtCamRadius.Text, txtFollowerDiameter.Text, txtGrooveDepth.Text);
            if (errors.Count > 0)
            {
                MessageBox.Show(string.Join(Environment.NewLine, errors), "入力エラー", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var profile = new CamProfile
            {
                CamRadius = double.Parse(txtCamRadius.Text),
                FollowerDiameter = double.Parse(txtFollowerDiameter.Text),
                GrooveDepth = double.Parse(txtGrooveDepth.Text),
                Points = CamDataConverter.FromDataGridView(dgvCamData)
            };

            // 作成は UI スレッドで行い、CreateCam 内の DoEvents でキャンセルボタンを受け付ける
            _cancellationTokenSource = new CancellationTokenSource();
            try
            {
                // The window from Initialize is passed to createCam, and the calls must keep this
                // order: axes, then points, then body on the same profile. The cylindrical cam
                // test expects their CAD output in this order.
                SxWindow window = IcadService.Initialize();
                CamModelService.CreateOriginAxes(profile);
                createCamPoints(profile);
                createCam(window, profile, _cancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                // This clause comes before the general catch, which would otherwise take it, so a
                // cancelled build is reported as information rather than as an error.
                MessageBox.Show("カムの作成をキャンセルしました。", "キャンセル", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
