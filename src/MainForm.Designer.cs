namespace IcadCamBuilder
{
    partial class MainForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.lblCamRadius = new System.Windows.Forms.Label();
            this.txtCamRadius = new System.Windows.Forms.TextBox();
            this.lblFollowerDiameter = new System.Windows.Forms.Label();
            this.txtFollowerDiameter = new System.Windows.Forms.TextBox();
            this.lblGrooveDepth = new System.Windows.Forms.Label();
            this.txtGrooveDepth = new System.Windows.Forms.TextBox();
            this.btnPaste = new System.Windows.Forms.Button();
            this.btnCylindricalCam = new System.Windows.Forms.Button();
            this.btnFaceCam = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnBlind = new System.Windows.Forms.Button();
            this.btnBlindCancellation = new System.Windows.Forms.Button();
            this.dgvCamData = new System.Windows.Forms.DataGridView();
            this.colAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLift = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVelocity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.chartCam = new System.Windows.Forms.DataVisualization.Charting.Chart();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCamData)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCamRadius
            // 
            this.lblCamRadius.AutoSize = true;
            this.lblCamRadius.Location = new System.Drawing.Point(12, 15);
            this.lblCamRadius.Name = "lblCamRadius";
            this.lblCamRadius.Text = "カム半径";
            // 
            // txtCamRadius
            // 
            this.txtCamRadius.Location = new System.Drawing.Point(80, 12);
            this.txtCamRadius.Name = "txtCamRadius";
            this.txtCamRadius.Size = new System.Drawing.Size(80, 19);
            // 
            // lblFollowerDiameter
            // 
            this.lblFollowerDiameter.AutoSize = true;
            this.lblFollowerDiameter.Location = new System.Drawing.Point(180, 15);
            this.lblFollowerDiameter.Name = "lblFollowerDiameter";
            this.lblFollowerDiameter.Text = "フォロワ径";
            // 
            // txtFollowerDiameter
            // 
            this.txtFollowerDiameter.Location = new System.Drawing.Point(250, 12);
            this.txtFollowerDiameter.Name = "txtFollowerDiameter";
            this.txtFollowerDiameter.Size = new System.Drawing.Size(80, 19);
            // 
            // lblGrooveDepth
            // 
            this.lblGrooveDepth.AutoSize = true;
            this.lblGrooveDepth.Location = new System.Drawing.Point(350, 15);
            this.lblGrooveDepth.Name = "lblGrooveDepth";
            this.lblGrooveDepth.Text = "溝深さ";
            // 
            // txtGrooveDepth
            // 
            this.txtGrooveDepth.Location = new System.Drawing.Point(410, 12);
            this.txtGrooveDepth.Name = "txtGrooveDepth";
            this.txtGrooveDepth.Size = new System.Drawing.Size(80, 19);
            // 
            // btnPaste
            // 
            this.btnPaste.Location = new System.Drawing.Point(12, 45);
            this.btnPaste.Name = "btnPaste";
            this.btnPaste.Size = new System.Drawing.Size(100, 28);
            this.btnPaste.Text = "貼り付け";
            this.btnPaste.Click += new System.EventHandler(this.btnPaste_Click);
            // 
            // btnCylindricalCam
            // 
            this.btnCylindricalCam.Location = new System.Drawing.Point(118, 45);
            this.btnCylindricalCam.Name = "btnCylindricalCam";
            this.btnCylindricalCam.Size = new System.Drawing.Size(100, 28);
            this.btnCylindricalCam.Text = "円柱カム作成";
            this.btnCylindricalCam.Click += new System.EventHandler(this.btnCylindricalCam_Click);
            // 
            // btnFaceCam
            // 
            this.btnFaceCam.Location = new System.Drawing.Point(224, 45);
            this.btnFaceCam.Name = "btnFaceCam";
            this.btnFaceCam.Size = new System.Drawing.Size(100, 28);
            this.btnFaceCam.Text = "正面カム作成";
            this.btnFaceCam.Click += new System.EventHandler(this.btnFaceCam_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(330, 45);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 28);
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnBlind
            // 
            this.btnBlind.Location = new System.Drawing.Point(436, 45);
            this.btnBlind.Name = "btnBlind";
            this.btnBlind.Size = new System.Drawing.Size(100, 28);
            this.btnBlind.Text = "ブラインド";
            this.btnBlind.Click += new System.EventHandler(this.btnBlind_Click);
            // 
            // btnBlindCancellation
            // 
            this.btnBlindCancellation.Location = new System.Drawing.Point(542, 45);
            this.btnBlindCancellation.Name = "btnBlindCancellation";
            this.btnBlindCancellation.Size = new System.Drawing.Size(100, 28);
            this.btnBlindCancellation.Text = "ブラインド解除";
            this.btnBlindCancellation.Click += new System.EventHandler(this.btnBlindCancellation_Click);
            // 
            // dgvCamData
            // 
            this.dgvCamData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dgvCamData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colAngle,
            this.colLift,
            this.colVelocity});
            this.dgvCamData.Location = new System.Drawing.Point(12, 85);
            this.dgvCamData.Name = "dgvCamData";
            this.dgvCamData.Size = new System.Drawing.Size(350, 460);
            this.dgvCamData.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCamData_CellValueChanged);
            // 
            // colAngle
            // 
            this.colAngle.HeaderText = "Angle";
            this.colAngle.Name = "colAngle";
            // 
            // colLift
            // 
            this.colLift.HeaderText = "Lift";
            this.colLift.Name = "colLift";
            // 
            // colVelocity
            // 
            this.colVelocity.HeaderText = "Velocity";
            this.colVelocity.Name = "colVelocity";
            // 
            // chartCam
            // 
            this.chartCam.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            chartArea1.Name = "ChartArea1";
            this.chartCam.ChartAreas.Add(chartArea1);
            this.chartCam.Location = new System.Drawing.Point(374, 85);
            this.chartCam.Name = "chartCam";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series1.Name = "CamLift";
            series2.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series2.Name = "CamVelocity";
            this.chartCam.Series.Add(series1);
            this.chartCam.Series.Add(series2);
            this.chartCam.Size = new System.Drawing.Size(500, 460);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(886, 557);
            this.Controls.Add(this.lblCamRadius);
            this.Controls.Add(this.txtCamRadius);
            this.Controls.Add(this.lblFollowerDiameter);
            this.Controls.Add(this.txtFollowerDiameter);
            this.Controls.Add(this.lblGrooveDepth);
            this.Controls.Add(this.txtGrooveDepth);
            this.Controls.Add(this.btnPaste);
            this.Controls.Add(this.btnCylindricalCam);
            this.Controls.Add(this.btnFaceCam);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnBlind);
            this.Controls.Add(this.btnBlindCancellation);
            this.Controls.Add(this.dgvCamData);
            this.Controls.Add(this.chartCam);
            this.Name = "MainForm";
            this.Text = "カム作成";
            ((System.ComponentModel.ISupportInitialize)(this.dgvCamData)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblCamRadius;
        private System.Windows.Forms.TextBox txtCamRadius;
        private System.Windows.Forms.Label lblFollowerDiameter;
        private System.Windows.Forms.TextBox txtFollowerDiameter;
        private System.Windows.Forms.Label lblGrooveDepth;
        private System.Windows.Forms.TextBox txtGrooveDepth;
        private System.Windows.Forms.Button btnPaste;
        private System.Windows.Forms.Button btnCylindricalCam;
        private System.Windows.Forms.Button btnFaceCam;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnBlind;
        private System.Windows.Forms.Button btnBlindCancellation;
        private System.Windows.Forms.DataGridView dgvCamData;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLift;
        private System.Windows.Forms.DataGridViewTextBoxColumn colVelocity;
        private System.Windows.Forms.DataVisualization.Charting.Chart chartCam;
    }
}
