/*
 * Turns each filled grid row into a CamPoint, reading columns 0, 1 and 2 as Angle, Lift and
 * Velocity and keeping the grid's row order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IcadCamBuilder.Models;

namespace IcadCamBuilder.Services
{
    /// <summary>
    /// DataGridViewのカムデータをCamPointリストに変換するクラス
    /// </summary>
    public static class CamDataConverter
    {
        /// <summary>
        /// DataGridViewからカムデータのリストを生成します。
        /// </summary>
        /// <param name="dgv">対象のDataGridView</param>
        /// <returns>カムポイントのリスト</returns>
        public static List<CamPoint> FromDataGridView(DataGridView dgv)
        {
            var camPoints = new List<CamPoint>();

            // 行をループして値を取り出す
            foreach (DataGridViewRow row in dgv.Rows)
            {
                // 新規行（空の入力枠）はスキップ
                if (row.IsNewRow || row.Cells[0].Value == null) continue;

                CamPoint point = new CamPoint
                {
                    Angle    = Convert.ToDouble(row.Cells[0].Value),
                    Lift     = Convert.ToDouble(row.Cells[1].Value),
                    Velocity = Convert.ToDouble(row.Cells[2].Value)
                };

                camPoints.Add(point);
            }
            // The list is empty when every row was skipped.
            return camPoints;
        }
    }
}
