/*
 * Helpers shared by the tests: a grid builder with the main screen's columns, a capture of console
 * output written during an action, and a check that substrings appear in a given order.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

// 標準出力とクリップボードはプロセスで 1 つなので、テストは順に実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IcadCamBuilder.Tests
{
    internal static class TestData
    {
        /// <summary>
        /// メイン画面と同じ Angle, Lift, Velocity の 3 列のグリッドを作り、タブ区切りの行を入れる
        /// </summary>
        public static DataGridView Grid(params string[] rows)
        {
            var dgv = new DataGridView();
            dgv.Columns.Add("Angle", "Angle");
            dgv.Columns.Add("Lift", "Lift");
            dgv.Columns.Add("Velocity", "Velocity");
            foreach (var row in rows)
            {
                // Each tab-separated string becomes one row, and a trailing tab gives an empty
                // last cell, as in the rows that test a missing Velocity.
                dgv.Rows.Add(row.Split('\t'));
            }
            return dgv;
        }

        /// <summary>
        /// スタンドインが標準出力に書いた CAD への呼び出しを集める
        /// </summary>
        public static string CadOutput(Action action)
        {
            var original = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                // The restore sits in finally so that an action which throws does not leave later
                // output going into this writer.
                Console.SetOut(original);
            }
            return writer.ToString();
        }

        /// <summary>
        /// 各部分が出力にこの順で現れることを確かめる
        /// </summary>
        public static void AssertInOrder(string output, params string[] parts)
        {
            int position = 0;
            foreach (var part in parts)
            {
                // The ordinal search starts just past the previous match, so parts must appear in
                // order without overlapping, and a part listed twice needs two occurrences.
                int found = output.IndexOf(part, position, StringComparison.Ordinal);
                Assert.True(found >= 0, $"\"{part}\" が位置 {position} 以降にありません。\n{output}");
                position = found + part.Length;
            }
        }
    }
}
