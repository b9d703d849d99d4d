/*
 * Checks cam input before it is used: the three cam setting texts must parse as positive numbers,
 * every grid row must have numeric Angle, Lift and Velocity cells, and the parsed rows' angles
 * must rise strictly. Every problem is appended as a message to one shared list instead of
 * stopping at the first, so an empty returned list means the input passed. Validate drives the
 * steps in order, and only rows that GetDataRows parsed reach the angle check.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IcadCamBuilder.Services
{
    public static class CamDataValidator
    {
        // Velocityの誤差率の許容範囲[%]
        // 例: 5 なら誤差5%までOK
        private const double VELOCITY_TOLERANCE_PERCENT = 5.0;

        /// <summary>
        /// Messages come in the order settings, row parsing, angle order; the angle step is skipped
        /// when no row parsed, whether the grid was empty or every row failed.
        /// </summary>
        public static List<string> Validate(
            DataGridView dgv,
            string camRadiusText,
            string followerDiameterText,
            string grooveDepthText)
        {
            var errors = new List<string>();

            // 1. カム設定値の検査
            ValidateCamParameters(
                camRadiusText,
                followerDiameterText,
                grooveDepthText,
                errors);

            // 2. データ行を取得
            var rows = GetDataRows(dgv, errors);

            if (rows.Count == 0)
                return errors;

            // 3. Angle検査
            ValidateAngles(rows, errors);

            return errors;
        }

        private static void ValidateCamParameters(
            string camRadiusText,
            string followerDiameterText,
            string grooveDepthText,
            List<string> errors)
        {
            // Each setting gets at most one message: unparseable text, including an empty box, is
            // reported first, and only a parsed value of zero or less gets the range message.
            if (!TryParseDouble(camRadiusText, out double camRadius))
            {
                errors.Add("カム半径が数値として入力されていません。");
            }
            else if (camRadius <= 0)
            {
                errors.Add("カム半径は0より大きい値を入力してください。");
            }

            if (!TryParseDouble(followerDiameterText, out double followerDiameter))
            {
                errors.Add("フォロワ径が数値として入力されていません。");
            }
            else if (followerDiameter <= 0)
            {
                errors.Add("フォロワ径は0より大きい値を入力してください。");
            }

            if (!TryParseDouble(grooveDepthText, out double grooveDepth))
            {
                errors.Add("溝深さが数値として入力されていません。");
            }
            else if (grooveDepth <= 0)
            {
                errors.Add("溝深さは0より大きい値を入力してください。");
            }
        }

        private static List<CamDataRow> GetDataRows(
            DataGridView dgv,
            List<string> errors)
        {
            var rows = new List<CamDataRow>();

            // Rows are counted first so that an empty grid yields the single no-data message
            // rather than nothing.
            int dataRowCount = 0;

            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (!row.IsNewRow)
                    dataRowCount++;
            }

            if (dataRowCount == 0)
            {
                errors.Add("カムデータが1件も入力されていません。");
                return rows;
            }

            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow)
                    continue;

                // Row.Index is zero-based, so the first grid row is reported as row 1.
                int rowNumber = row.Index + 1;

                string angleText = GetCellText(row, 0);
                string liftText = GetCellText(row, 1);
                string velocityText = GetCellText(row, 2);

                // Only the first non-numeric cell in a row is reported, and that row is left out
                // of the result, so the angle check later compares its neighbours directly.
                if (!TryParseDouble(angleText, out double angle))
                {
                    errors.Add(
                        $"行 {rowNumber}：Angleが数値として入力されていません。");
                    continue;
                }

                if (!TryParseDouble(liftText, out double lift))
                {
                    errors.Add(
                        $"行 {rowNumber}：Liftが数値として入力されていません。");
                    continue;
                }

                if (!TryParseDouble(velocityText, out double velocity))
                {
                    errors.Add(
                        $"行 {rowNumber}：Velocityが数値として入力されていません。");
                    continue;
                }

                rows.Add(new CamDataRow
                {
                    RowNumber = rowNumber,
                    Angle = angle,
                    Lift = lift,
                    Velocity = velocity
                });
            }

            return rows;
        }

        private static void ValidateAngles(
            List<CamDataRow> rows,
            List<string> errors)
        {
            // Only adjacent parsed rows are compared; for example angles 0, 30, 30, 20 give a
            // duplicate message on the third row and an order message on the fourth.
            for (int i = 1; i < rows.Count; i++)
            {
                var prev = rows[i - 1];
                var current = rows[i];

                if (current.Angle == prev.Angle)
                {
                    errors.Add(
                        $"行 {current.RowNumber}：Angle {current.Angle}° が重複しています。");
                    continue;
                }

                if (current.Angle < prev.Angle)
                {
                    errors.Add(
                        $"行 {current.RowNumber}：Angleが昇順になっていません。" +
                        $"（前のAngle：{prev.Angle}°、現在：{current.Angle}°）");
                }
            }
        }

        /// <summary>
        /// Estimates each interval's lift change as the average of the two velocities times the
        /// angle step, and flags a relative difference above VELOCITY_TOLERANCE_PERCENT; for
        /// example angles 0 to 10, velocities 1 and 3 and lift 0 to 21 give expected 20, error 1,
        /// base 21, about 4.76%, which passes.
        /// </summary>
        private static void ValidateVelocityAndLift(
            List<CamDataRow> rows,
            List<string> errors)
        {
            for (int i = 1; i < rows.Count; i++)
            {
                var prev = rows[i - 1];
                var current = rows[i];

                double deltaAngle = current.Angle - prev.Angle;

                // 角度条件が不正な時は別検査で報告済みなのでスキップ
                if (deltaAngle <= 0)
                    continue;

                double deltaLift = current.Lift - prev.Lift;

                // 区間平均Velocity × 角度差 で Lift変化量を推定
                double expectedDeltaLift =
                    ((prev.Velocity + current.Velocity) / 2.0) * deltaAngle;

                double absoluteError = Math.Abs(deltaLift - expectedDeltaLift);

                // 比較基準
                double baseValue = Math.Max(
                    Math.Abs(deltaLift),
                    Math.Abs(expectedDeltaLift));

                // 両方ほぼ0の場合はOK扱い
                if (baseValue < 1e-9)
                    continue;

                double errorPercent = (absoluteError / baseValue) * 100.0;

                if (errorPercent > VELOCITY_TOLERANCE_PERCENT)
                {
                    errors.Add(
                        $"行 {prev.RowNumber} ～ 行 {current.RowNumber}：" +
                        $"LiftとVelocityの整合性が取れていません。" +
                        Environment.NewLine +
                        $"  Angle：{prev.Angle}° ～ {current.Angle}°" +
                        Environment.NewLine +
                        $"  Lift変化量：{deltaLift}" +
                        Environment.NewLine +
                        $"  Velocityから計算した変化量：{expectedDeltaLift}" +
                        Environment.NewLine +
                        $"  誤差：{errorPercent:F2}%");
                }
            }
        }

        private static string GetCellText(
            DataGridViewRow row,
            int columnIndex)
        {
            // A null cell becomes an empty string, which then fails parsing and is reported as
            // non-numeric.
            object value = row.Cells[columnIndex].Value;

            if (value == null)
                return "";

            return value.ToString().Trim();
        }

        private static bool TryParseDouble(
            string text,
            out double value)
        {
            // NumberStyles.Float accepts a sign, decimal point, exponent and surrounding spaces
            // but not thousands separators, and CurrentCulture decides the decimal separator.
            return double.TryParse(
                text,
                System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.CurrentCulture,
                out value);
        }

        /// <summary>
        /// Holds one parsed grid row together with its 1-based grid row number for use in messages.
        /// </summary>
        private class CamDataRow
        {
            public int RowNumber { get; set; }

            public double Angle { get; set; }

            public double Lift { get; set; }

            public double Velocity { get; set; }
        }
    }
}
