/*
 * Runs the cam and blind services against the sxnet stub and checks the text that
 * TestData.CadOutput returns for each action, one line per CAD call. The cam tests check the order
 * of calls with TestData.AssertInOrder. The culture test checks how numbers are written, the split
 * test counts loft sections, the cancel test checks that planes are cleaned up, and the blind
 * tests check how part IDs are batched into commands.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using IcadCamBuilder.Models;
using IcadCamBuilder.Services;
using sxnet;
using Xunit;

namespace IcadCamBuilder.Tests
{
    public class CadServicesTests
    {
        // 停留 0°–10°、上昇 10°–30°（1 つの 45° 区間内）、停留 30°–40°
        private static readonly string[] DwellRiseDwell = { "0\t0\t0", "10\t0\t0", "20\t5\t0.5", "30\t10\t0.5", "40\t10\t0" };

        /// <summary>
        /// Each row is tab-separated angle, lift and velocity, the column order of the grid. The
        /// dimensions are fixed so the expected seed positions can use radius 50, or 55 = 50 + lift
        /// 5 for the face cam.
        /// </summary>
        private static CamProfile Profile(params string[] rows)
        {
            return new CamProfile
            {
                CamRadius = 50,
                FollowerDiameter = 10,
                GrooveDepth = 5,
                Points = CamDataConverter.FromDataGridView(TestData.Grid(rows))
            };
        }

        /// <summary>
        /// メイン画面の円柱カム作成と同じ順にサービスを呼ぶ
        /// </summary>
        private static void BuildCylindricalCam(CamProfile profile, CancellationToken token)
        {
            SxWindow window = IcadService.Initialize();
            CamModelService.CreateOriginAxes(profile);
            CamModelService.CreateCylindricalCamPoints(profile);
            CamModelService.CreateCylindricalCam(window, profile, token);
        }

        [Fact]
        public void CylindricalCam_SendsSweepLoftSweepUnionGrooveAndSeedCommands()
        {
            string output = TestData.CadOutput(() => BuildCylindricalCam(Profile(DwellRiseDwell), CancellationToken.None));

            // 速度が 0 でない最初の点（20°、Lift 5）がシード点になる
            double angle = 20 * Math.PI / 180;
            // "mode 1/2/3" match the execBoolean lines. SxSys.command prints a newline inside a
            // command as backslash-n, which is why the expected seed text carries \\n. Here the
            // seed is about (46.985, 5, -17.101).
            TestData.AssertInOrder(output,
                "SxModel.createNew", "\"Axis\"", "\"CamPoints\"",
                "createSwept", "createLoft3D sections 3", "createSwept", "mode 1",
                "createCylinder3D", "createCylinder3D", "mode 2", "mode 3",
                $";SOLID\\n{Math.Cos(angle) * 50} 5 {-Math.Sin(angle) * 50} ,", ";TD4MAK");
            // There is only one loft because the rise has three points (10°, 20°, 30°) inside one
            // 45° interval, far fewer than 64.
            Assert.Single(Regex.Matches(output, "createLoft3D"));
        }

        [Fact]
        public void CylindricalCam_WritesSeedPointWithDecimalPointUnderCommaLocale()
        {
            // The profile is built before the culture switch, so only the CAD build runs under
            // de-DE, where the decimal separator is a comma.
            var profile = Profile(DwellRiseDwell);
            var original = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            string output;
            try
            {
                output = TestData.CadOutput(() => BuildCylindricalCam(profile, CancellationToken.None));
            }
            finally
            {
                // Restoring the culture in finally keeps a failing build from leaving the thread
                // culture changed for later tests.
                CultureInfo.CurrentCulture = original;
            }

            // ;SOLID と ;TD4MAK の座標はどちらも小数点で書かれ、区切りのカンマと混ざらない
            double angle = 20 * Math.PI / 180;
            // FormattableString.Invariant writes the expected numbers with a decimal point
            // whatever the culture. Regex.Escape is needed because the backslashes and dots are
            // regex metacharacters.
            string seed = FormattableString.Invariant($"\\n{Math.Cos(angle) * 50} 5 {-Math.Sin(angle) * 50} ,\\n");
            Assert.Equal(2, Regex.Matches(output, Regex.Escape(seed)).Count);
        }

        [Fact]
        public void FaceCam_SendsSweepLoftSweepUnionWithoutGroove()
        {
            var profile = Profile(DwellRiseDwell);

            string output = TestData.CadOutput(() =>
            {
                SxWindow window = IcadService.Initialize();
                CamModelService.CreateOriginAxes(profile);
                CamModelService.CreateFaceCamPoints(profile);
                CamModelService.CreateFaceCam(window, profile, CancellationToken.None);
            });

            // シード点は半径 CamRadius + Lift = 55 の位置
            double angle = 20 * Math.PI / 180;
            // Unlike the cylindrical cam, the seed lies in the XY plane with a positive sine:
            // about (51.683, 18.811, 0).
            TestData.AssertInOrder(output,
                "\"Axis\"", "\"FaceCamPoints\"",
                "createSwept", "createLoft3D sections 3", "createSwept", "mode 1",
                $";SOLID\\n{Math.Cos(angle) * 55} {Math.Sin(angle) * 55} 0 ,", ";TD4MAK");
            Assert.DoesNotContain("createCylinder3D", output);
        }

        [Fact]
        public void CreateCam_SplitsRiseAt64SectionsAndAt45DegreeBoundary()
        {
            // 0°–50° を 0.5° 刻みで上昇し続ける
            var rows = Enumerable.Range(0, 101).Select(i => $"{i * 0.5}\t{i * 0.5}\t1").ToArray();

            string output = TestData.CadOutput(() => BuildCylindricalCam(Profile(rows), CancellationToken.None));

            // 64 断面で区切り、45° で区切り、残りを最後にロフトする
            Assert.Equal(new[] { "64", "28", "11" },
                Regex.Matches(output, @"createLoft3D sections (\d+)").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void CancelledBuild_StopsAtNextCheckAndDeletesEveryPlane()
        {
            var source = new CancellationTokenSource();
            var control = new Control();
            // The handle must exist before BeginInvoke. The posted cancel then waits in the
            // message queue until the build pumps messages.
            control.CreateControl();
            // キャンセルボタンのクリックと同じく、作成中の DoEvents で処理されるメッセージとして送る
            control.BeginInvoke(new Action(source.Cancel));

            string output = TestData.CadOutput(() =>
                Assert.Throws<OperationCanceledException>(() => BuildCylindricalCam(Profile(DwellRiseDwell), source.Token)));

            var created = Regex.Matches(output, @"SxAsmPlane\.create .* -> ID (\d+)").Cast<Match>().Select(m => m.Groups[1].Value);
            var deleted = Regex.Matches(output, @"SxAsmPlane\.delete ID (\d+)").Cast<Match>().Select(m => m.Groups[1].Value);
            Assert.Contains("createLoft3D", output);
            // Both ID lists are sorted the same way, so they are equal only if every plane that
            // was created was also deleted, even though the build stopped after a loft and before
            // any union.
            Assert.Equal(created.OrderBy(id => id), deleted.OrderBy(id => id));
            Assert.DoesNotContain("execBoolean", output);
        }

        [Fact]
        public void BlindAll_Sends250PartsAsCommandsOf100_100_50()
        {
            string created = TestData.CadOutput(() =>
            {
                // Initialize runs first so that a model is active, since the stub's
                // SxEntPart.create adds a part to the tree only when one is active.
                IcadService.Initialize();
                Enumerable.Range(0, 250).ToList().ForEach(i => SxEntPart.create(new SxEnt[0], "Part" + i, "", 0));
            });

            string output = TestData.CadOutput(BlindCommandService.ExecuteBlindAll);

            var commands = output.Split('\n').Where(line => line.Contains(";BLDINV")).ToList();
            // The 250 part IDs are split into commands of at most 100 picks: 100, 100, then 50.
            Assert.Equal(new[] { 100, 100, 50 }, commands.Select(c => Regex.Matches(c, "@PICKID ID").Count));
            // The last ID in the creation log belongs to the 250th part, and it must close the
            // third command just before IDEND.
            Assert.Contains(Regex.Match(created, @"-> ID (\d+)\s*$").Groups[1].Value + " IDEND | @GO", commands[2]);
        }

        [Fact]
        public void BlindCancellation_SendsShowBlindedAndDeleteDummy()
        {
            string output = TestData.CadOutput(BlindCommandService.ExecuteBlindCancellation);

            // This is one command string whose newline is printed as backslash-n.
            Assert.Contains(";BLDAVS @GO\\n;GXDMY", output);
        }
    }
}
