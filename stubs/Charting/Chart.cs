// グラフコントロール（System.Windows.Forms.DataVisualization.Charting）の代用品（スタンドイン）。
// Mono の同名アセンブリは系列やチャートエリアを追加した時点で例外になるため、
// ChartService とメイン画面が使うメンバーだけをここに持つ。
// Chart は各系列を点を結ぶ線として、コントロールの大きさに合わせて描く。
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType
    {
        Line
    }

    public class ChartArea
    {
        public string Name { get; set; }
    }

    public class DataPoint
    {
        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }

        public double XValue { get; set; }

        public double[] YValues { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        // 点が変わったら再描画するコントロール
        internal Control Owner;

        public void AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
        }

        protected override void InsertItem(int index, DataPoint item)
        {
            base.InsertItem(index, item);
            Owner?.Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Owner?.Invalidate();
        }
    }

    public class Series
    {
        public string Name { get; set; }

        public SeriesChartType ChartType { get; set; }

        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class SeriesCollection : Collection<Series>
    {
        private readonly Control _owner;

        internal SeriesCollection(Control owner)
        {
            _owner = owner;
        }

        public Series this[string name] => this.First(s => s.Name == name);

        protected override void InsertItem(int index, Series item)
        {
            item.Points.Owner = _owner;
            base.InsertItem(index, item);
            _owner.Invalidate();
        }
    }

    public class Chart : Control
    {
        /// <summary>
        /// Series colours come from this fixed two-colour list, cycling by index, unlike the
        /// library's chart, which takes them from its palette.
        /// </summary>
        private static readonly Color[] LineColors = { Color.RoyalBlue, Color.OrangeRed };

        public Chart()
        {
            Series = new SeriesCollection(this);
            BackColor = Color.White;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public SeriesCollection Series { get; }

        public Collection<ChartArea> ChartAreas { get; } = new Collection<ChartArea>();

        /// <summary>
        /// 全系列の点が収まる範囲をコントロールの大きさに合わせ、系列ごとに線を描く
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var points = Series.SelectMany(s => s.Points).ToList();
            if (points.Count == 0) return;

            double minX = points.Min(p => p.XValue);
            double maxX = points.Max(p => p.XValue);
            double minY = points.Min(p => p.YValues[0]);
            double maxY = points.Max(p => p.YValues[0]);
            // 幅 0 の範囲で割らないように 1 とする
            double width = maxX > minX ? maxX - minX : 1;
            double height = maxY > minY ? maxY - minY : 1;

            // Only a grey frame and the lines are drawn, with no axes, labels or grid lines, and
            // ChartAreas is never read. The library's chart draws labelled axes in each chart
            // area.
            Rectangle area = Rectangle.Inflate(ClientRectangle, -10, -10);
            e.Graphics.DrawRectangle(Pens.Gray, area);

            for (int i = 0; i < Series.Count; i++)
            {
                PointF[] line = Series[i].Points
                    .Select(p => new PointF(
                        area.Left + (float)((p.XValue - minX) / width * area.Width),
                        area.Bottom - (float)((p.YValues[0] - minY) / height * area.Height)))
                    .ToArray();

                if (line.Length < 2) continue;

                using (var pen = new Pen(LineColors[i % LineColors.Length], 2))
                {
                    e.Graphics.DrawLines(pen, line);
                }
            }
        }
    }
}
