/*
 * Builds cylindrical and face cam solids in the CAD window from a CamProfile's points, using the
 * sxnet API and its command line. CreateCylindricalCam and CreateFaceCam both run the shared
 * CreateCam loop, each passing its own builder delegates. Spans of constant lift become swept
 * annular sectors, and runs of changing lift become lofts through rectangular cross-sections made
 * one per point. The first solid is then combined with the others by a boolean call, the
 * cylindrical kind also gets a groove ring, and a solid command runs at a point on the cam path.
 * Cancellation is checked between CAD steps, and leftover sections are deleted on any exit.
 */
using IcadCamBuilder.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using sxnet;

namespace IcadCamBuilder.Services
{
    /// <summary>
    /// カムの 3D モデルを CAD 上に作成するサービスクラス。
    /// </summary>
    public static class CamModelService
    {
        /// <summary>
        /// Builds one cross-section for a point: an assembly plane placed at the point plus four 2D
        /// lines forming a rectangle, returned as a CamSection for CreateLoft.
        /// </summary>
        private delegate CamSection CreateAssemblyPlaneDelegate(
            SxWindow window,
            CamPoint point,
            double radius,
            double followRadius,
            double depth);

        /// <summary>
        /// Builds the ring that is combined with the merged body using boolean mode 3. A null
        /// delegate skips that step, and CreateCam also uses null to choose the face view rotations
        /// and the face position for the final solid.
        /// </summary>
        private delegate SxEntSeg[] CreateGrooveCylinderDelegate(
            SxWindow window,
            double maxLift,
            double minLift,
            double radius,
            double followRadius,
            double depth);

        /// <summary>
        /// Builds a solid spanning startPoint to endPoint at startPoint's lift; CreateCam only
        /// calls it over spans whose lifts all match within 1e-6.
        /// </summary>
        private delegate SxEntSeg CreateSweptArcDelegate(
            SxWindow window,
            CamPoint startPoint,
            CamPoint endPoint,
            double radius,
            double followRadius,
            double depth);

        private static int _createCamCallCount;

        /// <summary>
        /// Throws OperationCanceledException once the token is cancelled; CreateCam calls it
        /// between CAD steps, so a cancel stops at the next step and the finally block there
        /// deletes leftover sections.
        /// </summary>
        private static void CheckCancellation(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// CAD 上で円柱カムを作成する本体処理。
        /// </summary>
        public static void CreateCylindricalCam(SxWindow window, CamProfile profile, CancellationToken token)
        {
            // The non-null groove delegate here also selects the cylindrical view rotations and
            // the cylinder-surface position used for the final solid command.
            CreateCam(
                window,
                profile,
                CreateCylindricalAssemblyPlane,
                CreateCylindricalSweptArc,
                CreateCylindricalGrooveCylinder,
                token
            );
        }

        public static void CreateFaceCam(SxWindow window, CamProfile profile, CancellationToken token)
        {
            // Passing null for the groove delegate skips the groove boolean and selects the face
            // view rotations and the radial position (radius + lift) for the final solid.
            CreateCam(
                window,
                profile,
                              CreateFaceAssemblyPlane,
              CreateFaceSweptArc,
              null,
              token
            );
        }

        /// <summary>
        /// Walks the points once, tracking a session of consecutive lift changes. Example with
        /// lifts 0,0,1,2,2,2 at P0..P5: at P2 a sweep P0→P1 is added and sections for P1 and P2
        /// open a session; P3 adds a section; at P4 the lift is flat after a change, so P1..P3 are
        /// lofted and startPoint becomes P3; after the loop a sweep P3→P5 finishes. An empty point
        /// list throws from Max before any geometry is made.
        /// </summary>
        private static void CreateCam(
            SxWindow window,
            CamProfile profile,
            CreateAssemblyPlaneDelegate createAssemblyPlane,
            CreateSweptArcDelegate createSweptArc,
            CreateGrooveCylinderDelegate createGrooveCylinder,
            CancellationToken token)
        {
            // Declared outside the try so the finally block can delete whatever sections remain
            // after a cancel or an exception.
            List<CamSection> sections = new List<CamSection>();

            Interlocked.Increment(ref _createCamCallCount);

            try
            {
                window.setDim(true);

                double radius = profile.CamRadius;
                // Half the follower diameter; it is the half-width of every section rectangle and
                // sweep band.
                double r = profile.FollowerDiameter / 2.0;
                double depth = profile.GrooveDepth;
                // maxLift and minLift only size the groove ring, so the face kind never uses them.
                double maxLift = profile.Points.Max(p => p.Lift);
                double minLift = profile.Points.Min(p => p.Lift);

                // Collects every swept and lofted solid in creation order; index 0 later becomes
                // the body the rest are combined into.
                List<SxEntSeg> sessionBuildSegments = new List<SxEntSeg>();

                // startPoint marks where the current constant-lift span begins; it moves to the
                // last changed point whenever a session ends.
                CamPoint startPoint = profile.Points[0];
                bool sectionSessionRecording = false;

                // Default view, kept when no loft changes it and restored again at the very end.
                SxMatrix3 initialMatrix = CreateRotationMatrixAbsoluteXThenYThenZ(-30.0, 30.0, 0.0);

                for (int i = 0; i < profile.Points.Count; i++)
                {
                    // Checked once per point, so a cancel takes effect before the next point's
                    // geometry is built.
                    CheckCancellation(token);

                    // With the 1e-6 tolerance, lifts 2.0 and 2.0000005 count as unchanged, so tiny
                    // rounding differences neither open nor close a session.
                    CamPoint currentPoint = profile.Points[i];
                    // 直前の点から Lift が変化している場合、接触の期待あり
                    bool hasLiftChanged = i > 0 && (Math.Abs(currentPoint.Lift - profile.Points[i - 1].Lift) > 1e-6);
                    // 前の点が2点目以上あり、Lift が変化している場合、前の点から接触の期待あり
                    bool hasPreviousLiftChanged = i > 1 && (Math.Abs(profile.Points[i - 1].Lift - profile.Points[i - 2].Lift) > 1e-6);

                    // 接触の期待がきっかけの場合
                    if (!sectionSessionRecording && hasLiftChanged)
                    {
                        if (i > 0)
                        {
                            CamPoint previousPoint = profile.Points[i - 1];

                            // When the first change comes right after startPoint, for example
                            // between P0 and P1, both refer to the same point and no zero-length
                            // sweep is made.
                            if (!ReferenceEquals(startPoint, previousPoint))
                            {
                                // セッション開始点から接触の期待点までのスイープを作成する
                                // 開始点<-> 接触の期待点 のスイープ
                                SxEntSeg sessionStartCapSolid = createSweptArc(
                                    window,
                                    startPoint,
                                    previousPoint,
                                    radius,
                                    r,
                                    depth
                                );
                                sessionBuildSegments.Add(sessionStartCapSolid);
                            }
                        }

                        sectionSessionRecording = true;

                        if (i > 0)
                        {
                            // The point before the first changed one opens the section list, so
                            // the loft starts on the last flat point, where the preceding sweep
                            // ended.
                            CamPoint transitionStartPoint = profile.Points[i - 1];

                            // 先行点を含めて X 断面形状を初期化する
                            CamSection transitionStartSection = createAssemblyPlane(
                                window,
                                transitionStartPoint,
                                radius,
                                r,
                                depth
                            );

                            sections.Add(transitionStartSection);
                        }

                    }
                    // 接触の期待がある場合（ホールド状態）
                    if (sectionSessionRecording && hasLiftChanged)
                    {
                        // Each point whose lift differs from its predecessor adds one section; on
                        // the opening step this is the second section, after the one for the
                        // previous point.
                        CamSection section = createAssemblyPlane(
                            window,
                            currentPoint,
                            radius,
                            r,
                            depth
                        );

                        sections.Add(section);
                    }

                    bool crossedSectionBoundary = false;

                    // 角度が 45 * n の位置をまたいで点が移動する場合、区間を区切る（長時間のスイープに対応するため）
                    if (i > 0)
                    {
                        // Compares the 45° bands of the previous and current angle: 44° → 46°
                        // crosses, 45° → 50° does not.
                        crossedSectionBoundary = Is45DegreeBoundaryCrossed(profile.Points[i - 1].Angle, currentPoint.Angle);
                    }

                    // 断面が 2 以上あり、45° 境界をまたいだか断面数が 64 以上になったら、区間を区切る
                    if (sectionSessionRecording && hasLiftChanged == true && sections.Count >= 2 && (sections.Count >= 64 || crossedSectionBoundary))
                    {
                        // Splitting keeps each loft to at most 64 sections or to one 45° band. The
                        // view first turns toward the band's center (100° gives 112.5°): the
                        // cylindrical kind tilts 15° about X and turns about Y, the face kind
                        // tilts 60° about X and turns about Z.
                        double directionAngle = Get45DegreeAreaCenter(currentPoint.Angle);

                        if (createGrooveCylinder != null) { initialMatrix = CreateRotationMatrixAbsoluteXThenYThenZ(15.0, directionAngle, 0.0); }
                        else { initialMatrix = CreateRotationMatrixAbsoluteXThenYThenZ(60.0, 0.0, directionAngle); }

                        window.rotate(initialMatrix);
                        window.zoomful();

                        SxEntSeg sectionSolid = CreateLoft(sections);
                        sessionBuildSegments.Add(sectionSolid);
                        // Lets pending window messages run before the cancellation check that
                        // follows.
                        Application.DoEvents();
                        CheckCancellation(token);

                        // The last section is kept as the first section of the next loft, so
                        // consecutive lofts share a boundary profile; all earlier ones are deleted
                        // once lofted.
                        CamSection lastSection = sections[sections.Count - 1];

                        for (int index = 0; index < sections.Count - 1; index++)
                        {
                            sections[index].Delete();
                        }
                        sections.Clear();
                        sections.Add(lastSection);
                    }

                    // 接触の期待があり、かつ、 今の点に遷移した場合
                    // 前の点の切り替わりから接触の終わりの可能性
                    if (sectionSessionRecording && hasLiftChanged == false && hasPreviousLiftChanged == true)
                    {
                        // Ends the session on the first flat step after a change. Only one section
                        // can be left here after a split has kept just its last section; no loft
                        // can be built from one, so it is discarded.
                        if (sections.Count >= 2)
                        {
                            double directionAngle = Get45DegreeAreaCenter(currentPoint.Angle);

                            if (createGrooveCylinder != null) { initialMatrix = CreateRotationMatrixAbsoluteXThenYThenZ(15.0, directionAngle, 0.0); }
                            else { initialMatrix = CreateRotationMatrixAbsoluteXThenYThenZ(60.0, 0.0, directionAngle); }

                            // 積み上げられた X 断面形状からロフトソリッドを作成する
                            window.rotate(initialMatrix);
                            window.zoomful();

                            SxEntSeg sectionSolid = CreateLoft(sections);
                            sessionBuildSegments.Add(sectionSolid);
                            Application.DoEvents();
                            CheckCancellation(token);

                            foreach (var section in sections)
                            {
                                section.Delete();
                            }
                            sections.Clear();
                        }
                        else
                        {
                            // 区間の断面が 1 つだけの場合は、ロフトを作らずに断面を削除する
                            foreach (var section in sections)
                            {
                                section.Delete();
                            }
                            sections.Clear();
                        }

                        // Closing the session lets the next lift change open a new one, starting
                        // with a sweep from startPoint.
                        sectionSessionRecording = false;

                        // Points[i - 1] is the last changed point, where the loft ended, so the
                        // next sweep starts there; i is at least 2 here because
                        // hasPreviousLiftChanged requires it.
                        startPoint = profile.Points[i - 1];
                    }
                }

                CheckCancellation(token);

                // When the points end inside a session, the remaining sections are lofted as a
                // last piece; a single leftover section is left for the finally block.
                if (sectionSessionRecording)
                {
                    // グループ区間が 2 点以上ならば、最後の点までのスイープを作成する
                    if (sections.Count >= 2)
                    {
                        window.zoomful();
                        window.rotate(initialMatrix);

                        SxEntSeg finalSectionSolid = CreateLoft(sections);
                        sessionBuildSegments.Add(finalSectionSolid);
                        Application.DoEvents();
                        CheckCancellation(token);

                        foreach (var section in sections)
                        {
                            section.Delete();
                        }
                        sections.Clear();
                    }
                }
                else
                {
                    // 表示切替用にrotate/zoomfulを追加
                    window.zoomful();
                    // With no open session, the flat run from startPoint to the last point gets
                    // one more sweep; for a profile whose lift never changes this is the only
                    // solid, from P0 to the last point.
                    window.rotate(initialMatrix);

                    // 単独カム面の側面のスイープを作成する
                    CamPoint lastPoint = profile.Points[profile.Points.Count - 1];
                    if (!ReferenceEquals(startPoint, lastPoint))
                    {
                        SxEntSeg sessionLastJoinSolid = createSweptArc(
                            window,
                            startPoint,
                            lastPoint,
                            radius,
                            r,
                            depth
                        );
                        sessionBuildSegments.Add(sessionLastJoinSolid);
                    }
                }

                CheckCancellation(token);

                // Sets the view once more before the boolean steps; initialMatrix holds the last
                // rotation chosen during lofting, or the default.
                window.zoomful();
                window.rotate(initialMatrix);

                // Reached when no sweep or loft was produced, for example with a single-point
                // profile; a message box is shown and nothing further is built.
                if (sessionBuildSegments.Count == 0)
                {
                    MessageBox.Show("形状が作成できませんでした。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The first solid becomes the body; every later one is passed together to
                // execBoolean on it with mode 1.
                SxEntSeg fullSolid = sessionBuildSegments[0];
                SxEntSeg[] subtractTargets = new SxEntSeg[sessionBuildSegments.Count - 1];
                for (int i = 1; i < sessionBuildSegments.Count; i++)
                    subtractTargets[i - 1] = sessionBuildSegments[i];

                if (subtractTargets.Length > 0)
                {
                    fullSolid.execBoolean(subtractTargets, 1, true);
                    CheckCancellation(token);
                }

                if (createGrooveCylinder != null)
                {
                    // Reuses the array for the groove ring, which is applied to the body with mode
                    // 3.
                    subtractTargets = createGrooveCylinder(
                        window,
                        maxLift,
                        minLift,
                        radius,
                        r,
                        depth
                    );

                    fullSolid.execBoolean(subtractTargets, 3, true);

                    CheckCancellation(token);
                }

                // 速度が 0 でない最初の点を抽出する
                var nonZeroVelocityPoint = profile.Points.FirstOrDefault(p => Math.Abs(p.Velocity) > 1e-6);
                // Falls back to the first point when every velocity is within 1e-6 of zero.
                if (nonZeroVelocityPoint == null) nonZeroVelocityPoint = profile.Points[0];
                double rotationRadians = nonZeroVelocityPoint.Angle * Math.PI / 180.0;

                SxPos pos;
                // The cylindrical position lies on the cylinder of the cam radius at the point's
                // lift, the same mapping CreateCylindricalCamPoints uses; angle 90°, radius 50,
                // lift 10 gives about (0, 10, −50).
                if (createGrooveCylinder != null)
                {
                    pos = new SxPos(
                         Math.Cos(rotationRadians) * radius,
                         nonZeroVelocityPoint.Lift,
                        -Math.Sin(rotationRadians) * radius
                    );
                }
                else
                {
                    // The face position lies in the z = 0 plane at radius + lift from the origin;
                    // radius 50, lift 10 at 0° gives (60, 0, 0).
                    double rotationRadius = radius + nonZeroVelocityPoint.Lift;

                    pos = new SxPos(
                        Math.Cos(rotationRadians) * rotationRadius,
                        Math.Sin(rotationRadians) * rotationRadius,
                        0
                     );
                }

                // ソリッドを作成する
                CheckCancellation(token);
                // Runs the solid command at the chosen point; the script below reuses the same
                // coordinates.
                CreateSolid(pos);

                CheckCancellation(token);

                // Only the coordinate line is formatted, through FormattableString.Invariant, so
                // its decimal separator is a point under any locale; every other line is fixed
                // text sent as written.
                string grooveCommand =
                    ";TD4MAK;JKT0\n" +
                    "@IOFF ;OPNPD\n" +
                    "@IOFF ;OUTCRT\n" +
                    FormattableString.Invariant($"{pos.x} {pos.y} {pos.z} ,\n") +
                    "@GO\n" +
                    ".SHORI /1/\n" +
                    ".PARTSNAME /Groove                                  /\n" +
                    ".LAYER /  0/\n" +
                    ".COMMENT1 /                                        /\n" +
                    ".COMMENT2 /         /\n" +
                    ";GXDMY";

                CheckCancellation(token);

                // Sent through SxSys.command with false, as every command in this class is.
                SxSys.command(grooveCommand, false);

                CheckCancellation(token);

                // 座標系に戻し直す
                initialMatrix = CreateRotationMatrixAbsoluteXThenYThenZ(-30.0, 30.0, 0.0);

                // Restores the same default view as at the start, whatever rotation the lofts left
                // behind.
                window.rotate(initialMatrix);

                CheckCancellation(token);

                window.zoomful();
            }
            finally
            {
                // Runs on success, cancellation or error; each leftover section's Delete is tried,
                // and an exception from it is swallowed so it cannot replace an exception already
                // in flight.
                foreach (var section in sections)
                {
                    if (section != null)
                    {
                        try { section.Delete(); }
                        catch (Exception) { }
                    }
                }
                sections.Clear();
            }
        }

        /// <summary>
        /// 円柱カム用の点フィギュア（１つのPart）作成
        /// </summary>
        public static void CreateCylindricalCamPoints(CamProfile profile)
        {
            double radius = profile.CamRadius;

            SxEnt[] points = new SxEnt[profile.Points.Count];

            for (int i = 0; i < profile.Points.Count; i++)
            {
                CamPoint p = profile.Points[i];

                // 角度ラジアンに変換する
                double angleRad = p.Angle * Math.PI / 180.0;

                // Angle θ goes around the Y axis at the cam radius and lift becomes the height; 0°
                // gives (radius, lift, 0).
                SxPos pos = new SxPos
                {
                    x = Math.Cos(angleRad) * radius,
                    y = p.Lift,
                    z = -Math.Sin(angleRad) * radius
                };

                points[i] = SxEntSeg.createPoint3D(pos);
            }

            // ポイント結合
            SxEntPart.create(points, "CamPoints", "", 0);
        }

        /// <summary>
        /// 断面平面の作成
        /// SweptSolidArc を作成する
        /// 開始点から、終了点までの円筒面・断面形状のスイープを作成する
        /// </summary>
        private static SxEntSeg CreateCylindricalSweptArc(SxWindow window, CamPoint startPoint, CamPoint endPoint, double radius, double followRadius, double depth)
        {
            // Created inside the try so the finally block can delete the plane whether the sweep
            // succeeds or throws.
            SxAsmPlane asmPlane = null;
            try
            {

                // 垂直投影用に座標系を変更する
                window.setSysView(1);
                window.zoomful();


                // 断面平面の作成
                SxPos o = new SxPos(0, 0, 0);
                SxVec dh = new SxVec(0, 1, 0);
                SxVec dv = new SxVec(1, 0, 0);
                // The plane sits at the origin with the Y and X direction vectors; it exists only
                // while the sector is drawn and swept.
                asmPlane = SxAsmPlane.create(o, dh, dv);

                // The band runs from 1.2·depth inside to 0.2·depth outside the cam radius, the
                // same radial range as the cylindrical section rectangle; radius 50, depth 10
                // gives 38 to 52.
                double outerRadius = radius + depth * 0.2;
                double innerRadius = radius - depth * 1.2;

                double radStart = Math.Round(startPoint.Angle * Math.PI / 180.0, 8);
                double radEnd = Math.Round(endPoint.Angle * Math.PI / 180.0, 8);
                // sweep is the signed angle difference, so 30° → 90° gives about 1.0472 rad; both
                // arcs start at the start points and turn by this amount about o.
                double sweep = Math.Round(radEnd - radStart, 8);

                SxPos innerStart = new SxPos(
                    Math.Round(Math.Cos(radStart) * innerRadius, 8),
                    Math.Round(Math.Sin(radStart) * innerRadius, 8),
                    0
                );

                SxPos outerStart = new SxPos(
                    Math.Round(Math.Cos(radStart) * outerRadius, 8),
                    Math.Round(Math.Sin(radStart) * outerRadius, 8),
                    0
                );

                SxPos innerEnd = new SxPos(
                    Math.Round(Math.Cos(radEnd) * innerRadius, 8),
                    Math.Round(Math.Sin(radEnd) * innerRadius, 8),
                    0
                );

                SxPos outerEnd = new SxPos(
                    Math.Round(Math.Cos(radEnd) * outerRadius, 8),
                    Math.Round(Math.Sin(radEnd) * outerRadius, 8),
                    0
                );

                SxEntSeg line1 = SxEntSeg.createLine2D(innerStart, outerStart);
                SxEntSeg line3 = SxEntSeg.createLine2D(innerEnd, outerEnd);

                SxEntSeg arc1 = SxEntSeg.createArc2DRad(o, innerStart, sweep);        // 0,0 中心で開始点から sweep 角度だけ回転した円弧
                SxEntSeg arc2 = SxEntSeg.createArc2DRad(o, outerStart, sweep);       // 0,0 中心で開始点から sweep 角度だけ回転した円弧

                // Two radial lines and two arcs close an annular sector between the start and end
                // angles.
                SxEntSeg[] path = { line1, line3, arc1, arc2 };

                // The sector is swept 2·followRadius from height lift − followRadius, so it covers
                // lift ± followRadius, the same band as the section rectangle; lift 10 and
                // follower radius 5 cover 5 to 15.
                SxPos support = new SxPos
                {
                    x = 0,
                    y = startPoint.Lift - followRadius,
                    z = 0
                };

                double sweepDistance = followRadius * 2;

                SxEntSeg[] objects = SxEntSeg.createSwept(path, sweepDistance, support, false);
                if (objects == null || objects.Length == 0)
                    throw new Exception("垂直投影の作成に失敗しました。");

                // Only the first returned segment is used.
                return objects[0];
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {

                // 後始末
                try { asmPlane?.delete(); }
                catch (Exception) { throw; }
            }
        }

        private static CamSection CreateCylindricalAssemblyPlane(SxWindow window, CamPoint point, double radius, double followRadius, double depth)
        {
            double rotationRadians = point.Angle * Math.PI / 180.0;

            // Origin on the cam-radius cylinder at the point's lift, the same mapping as the point
            // figure and the final cylindrical position.
            SxPos origin = new SxPos
            {
                x = Math.Cos(rotationRadians) * radius,
                y = point.Lift,
                z = -1 * Math.Sin(rotationRadians) * radius

            };

            // The normal's horizontal part (sin θ, cos θ) is perpendicular to the radial direction
            // (cos θ, −sin θ) set below, so it runs around the circumference. Its Y part divides
            // Velocity by the arc length per degree, 2πR/360: with R 50 that is 0.8727, so
            // Velocity 0.8727 gives Y = −1.
            double x = Math.Sin(rotationRadians);
            double y = -1 * point.Velocity / (Math.PI * 2 * radius / 360.0);
            double z = Math.Cos(rotationRadians);

            SxVec normal = new SxVec(x, y, z);

            x = Math.Cos(rotationRadians);
            y = 0;
            z = -1 * Math.Sin(rotationRadians);

            SxVec developed = new SxVec(x, y, z);

            // Picks view 2 or 3 by 90° bands centered on multiples of 90°: 30° and 150° give view
            // 2, 60° gives view 3.
            if ((int)Math.Floor((point.Angle + 45) / 90) % 2 == 0)
            {
                window.setSysView(2);
            }
            else
            {
                window.setSysView(3);
            }

            window.zoomful();

            // Plane through the point with the tilted normal and the radial direction; a null
            // result stops the build with the angle in the message.
            SxAsmPlane asmPlane = SxAsmPlane.create(origin, normal, developed);

            if (asmPlane == null) throw new Exception($"組立平面の作成に失敗しました。 Angle={point.Angle}°");

            // Rectangle corners in plane coordinates: x from 0.2·depth to −1.2·depth, y
            // ±followRadius; with depth 10 and follower radius 5 they are (2, 5), (2, −5), (−12,
            // −5), (−12, 5), joined in that order and back.
            SxPos refPos = new SxPos();
            refPos.x = depth * 0.2;
            refPos.y = followRadius;
            refPos.z = 0;

            SxPos pos2 = new SxPos();
            pos2.x = depth * 0.2;
            pos2.y = followRadius * -1;
            pos2.z = 0;

            SxPos pos3 = new SxPos();
            pos3.x = depth * -1.2;
            pos3.y = followRadius * -1;
            pos3.z = 0;

            SxPos pos4 = new SxPos();
            pos4.x = depth * -1.2;
            pos4.y = followRadius;
            pos4.z = 0;

            SxEntSeg[] segments =
            {
                SxEntSeg.createLine2D(refPos, pos2),
                SxEntSeg.createLine2D(pos2, pos3),
                SxEntSeg.createLine2D(pos3, pos4),
                SxEntSeg.createLine2D(pos4, refPos),
            };

            // All four lines must exist; the message numbers the failed one from 1.
            for (int i = 0; i < segments.Length; i++)
            {
                if (segments[i] == null)
                {
                    throw new ArgumentException(
                        $"2D線分セグメント{i + 1}の作成に失敗しました。");
                }
            }

            // ReferencePos is the first corner; CreateLoft passes it as this section's support
            // point alongside Origin.
            CamSection section = new CamSection
            {
                Segments = segments,
                Origin = origin,
                ReferencePos = refPos,
                AsmPlane = asmPlane
            };

            return section;
        }

        private static SxEntSeg[] CreateCylindricalGrooveCylinder(SxWindow window, double maxHeight, double minHeight, double radius, double followRadius, double depth)
        {
            // 表示の切り替え
            window.setSysView(1);

            window.zoomful();

            // 外側の円筒の作成
            SxPos origin = new SxPos(0, minHeight - followRadius * 2, 0);
            SxVec normal = new SxVec(0, 1, 0);
            SxVec developed = new SxVec(1, 0, 0);

            // The ring starts 2·followRadius below minLift and is maxLift − minLift +
            // 4·followRadius high, spanning minLift − 2f to maxLift + 2f; lifts 0..20 with f 5
            // give −10 to 30. The size arguments are twice radius and twice (radius − depth).
            SxEntSeg cylinder1 = SxEntSeg.createCylinder3D(origin, radius * 2, maxHeight - minHeight + followRadius * 4, normal, developed);

            // 内側の円筒の作成
            SxEntSeg[] innerCylinders = new SxEntSeg[1];
            innerCylinders[0] = SxEntSeg.createCylinder3D(origin, (radius - depth) * 2, maxHeight - minHeight + followRadius * 4, normal, developed);

            // 円筒の差し引き
            cylinder1.execBoolean(innerCylinders, 2, true);

            // Returned as a one-element array to match the boolean call in CreateCam.
            return new SxEntSeg[] { cylinder1 };
        }

        public static void CreateOriginAxes(CamProfile profile)
        {
            double radius = profile.CamRadius;

            SxPos origin = new SxPos(0, 0, 0);

            // Each axis line is half the cam radius long, from the origin along +X, +Y and +Z.
            SxPos p1 = new SxPos(radius / 2, 0, 0);
            SxPos p2 = new SxPos(0, radius / 2, 0);
            SxPos p3 = new SxPos(0, 0, radius / 2);

            SxEntSeg[] entlist =
            {
                SxEntSeg.createLine3D(origin, p1),
                SxEntSeg.createLine3D(origin, p2),
                SxEntSeg.createLine3D(origin, p3)
            };

            // 座標軸（１つのPart）作成
            SxEntPart.create(entlist, "Axis", "", 0);
        }

        /// <summary>
        /// 断面平面の作成
        /// SweptSolidArc を作成する
        /// 開始点から、終了点までの円筒面・断面形状のスイープを作成する
        /// </summary>
        private static SxEntSeg CreateFaceSweptArc(SxWindow window, CamPoint startPoint, CamPoint endPoint, double radius, double followRadius, double depth)
        {
            SxAsmPlane asmPlane = null;
            try
            {
                SxPos o = new SxPos(0, 0, 0);
                SxVec dh = new SxVec(0, 0, 1);
                SxVec dv = new SxVec(1, 0, 0);
                // Plane at the origin with Z and X direction vectors, deleted again in the finally
                // block.
                asmPlane = SxAsmPlane.create(o, dh, dv);

                // The band is centered on radius + lift, the path radius at startPoint, and spans
                // ± followRadius; radius 50, lift 10, follower radius 5 give 55 to 65.
                double center = Math.Round(radius + startPoint.Lift, 8);
                double outerRadius = Math.Round(center + followRadius, 8);
                double innerRadius = Math.Round(center - followRadius, 8);

                double radStart = Math.Round(startPoint.Angle * Math.PI / 180.0, 8);
                double radEnd = Math.Round(endPoint.Angle * Math.PI / 180.0, 8);
                double sweep = Math.Round(radEnd - radStart, 8);

                SxPos innerStart = new SxPos(
                    Math.Round(Math.Cos(radStart) * innerRadius, 8),
                    Math.Round(Math.Sin(radStart) * innerRadius, 8),
                    0
                );

                SxPos outerStart = new SxPos(
                    Math.Round(Math.Cos(radStart) * outerRadius, 8),
                    Math.Round(Math.Sin(radStart) * outerRadius, 8),
                    0
                );

                SxPos innerEnd = new SxPos(
                    Math.Round(Math.Cos(radEnd) * innerRadius, 8),
                    Math.Round(Math.Sin(radEnd) * innerRadius, 8),
                    0
                );

                SxPos outerEnd = new SxPos(
                    Math.Round(Math.Cos(radEnd) * outerRadius, 8),
                    Math.Round(Math.Sin(radEnd) * outerRadius, 8),
                    0
                );

                SxEntSeg line1 = SxEntSeg.createLine2D(innerStart, outerStart);
                SxEntSeg line3 = SxEntSeg.createLine2D(innerEnd, outerEnd);

                SxEntSeg arc1 = SxEntSeg.createArc2DRad(o, innerStart, sweep);        // 0,0 中心で開始点から sweep 角度だけ回転した円弧
                SxEntSeg arc2 = SxEntSeg.createArc2DRad(o, outerStart, sweep);       // 0,0 中心で開始点から sweep 角度だけ回転した円弧

                SxEntSeg[] path = { line1, line3, arc1, arc2 };

                // The support sits at z = −depth with a sweep distance of depth, matching the face
                // section rectangle's local x range of 0 to −depth.
                SxPos support = new SxPos
                {
                    x = 0,
                    y = 0,
                    z = Math.Round(-depth, 8)
                };

                double sweepDistance = Math.Round(depth, 8);

                SxEntSeg[] objects = SxEntSeg.createSwept(path, sweepDistance, support, false);
                if (objects == null || objects.Length == 0)
                    throw new Exception("正面カムの垂直投影の作成に失敗しました。");

                return objects[0];
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // An exception while deleting the plane is swallowed, so it cannot replace the
                // sweep's result or its error.
                if (asmPlane != null)
                {
                    try { asmPlane.delete(); }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// 断面平面の作成
        /// </summary>
        /// <param name="window">カム CAD の SxWindow</param>
        /// <param name="point">断面を作成する点</param>
        /// <param name="radius">ベースサークル半径</param>
        /// <param name="followRadius">フォロア半径</param>
        /// <param name="depth">カム厚</param>
        /// <returns></returns>
        private static CamSection CreateFaceAssemblyPlane(SxWindow window, CamPoint point, double radius, double followRadius, double depth)
        {
            double rotationRadians = point.Angle * Math.PI / 180.0;
            // Path radius at this point: cam radius plus lift.
            double currentRadius = radius + point.Lift;

            SxPos origin = new SxPos
            {
                x = Math.Cos(rotationRadians) * currentRadius,
                y = Math.Sin(rotationRadians) * currentRadius,
                z = 0
            };

            // The tangent is the derivative of (r cos θ, r sin θ) with respect to the angle in
            // degrees: the radius term carries π/180, and Velocity enters as the rate of change of
            // r. Angle 0, r 60, Velocity 0 gives (0, 1.047), normalized to (0, 1).
            double currentRadiusVelocity = currentRadius * Math.PI / 180.0;
            double dXdTheta = point.Velocity * Math.Cos(rotationRadians) - currentRadiusVelocity * Math.Sin(rotationRadians);
            double dYdTheta = point.Velocity * Math.Sin(rotationRadians) + currentRadiusVelocity * Math.Cos(rotationRadians);
            double tangentLength = Math.Sqrt(dXdTheta * dXdTheta + dYdTheta * dYdTheta);

            // The squared length is Velocity² plus (r·π/180)², so this only fails when both r and
            // Velocity are near zero.
            if (tangentLength < 1e-6)
                throw new Exception(
                    $"カム曲線の接線方向を計算できませんでした。 Angle={point.Angle}°, " +
                    $"Lift={point.Lift}, " +
                    $"Velocity={point.Velocity}");

            dXdTheta /= tangentLength;
            dYdTheta /= tangentLength;

            // 断面平面の法線方向
            SxVec normal = new SxVec(0, 0, 1);

            // 断面平面の展開方向
            SxVec developed = new SxVec(dYdTheta, -dXdTheta, 0);

            // カム曲線の接線方向
            SxVec perpendicular = new SxVec(dXdTheta, dYdTheta, 0);

            // The matrix rows hold the components of three columns: developed, the Z normal and
            // the negated tangent. For tangent (0, 1) the columns are (1, 0, 0), (0, 0, 1) and (0,
            // −1, 0).
            SxVec rotationX = new SxVec(developed.x, 0, -perpendicular.x);
            SxVec rotationY = new SxVec(developed.y, 0, -perpendicular.y);
            SxVec rotationZ = new SxVec(0, normal.z, 0);

            SxMatrix3 rotationMatrix = new SxMatrix3();
            rotationMatrix.vec[0] = rotationX;
            rotationMatrix.vec[1] = rotationY;
            rotationMatrix.vec[2] = rotationZ;

            // The view is turned before the plane is made, so every section changes the window
            // rotation.
            window.rotate(rotationMatrix);

            // Plane through the path point built from the tangent and the Z axis.
            SxAsmPlane asmPlane = SxAsmPlane.create(origin, perpendicular, normal);

            if (asmPlane == null) throw new Exception($"組立平面の作成に失敗しました。 Angle={point.Angle}°");

            // Rectangle from x 0 to −depth and y ±followRadius, the same extent as the face sweep
            // band.
            SxPos refPos = new SxPos();
            refPos.x = 0;
            refPos.y = followRadius;
            refPos.z = 0;

            SxPos pos2 = new SxPos();
            pos2.x = 0;
            pos2.y = -followRadius;
            pos2.z = 0;

            SxPos pos3 = new SxPos();
            pos3.x = -depth;
            pos3.y = -followRadius;
            pos3.z = 0;

            SxPos pos4 = new SxPos();
            pos4.x = -depth;
            pos4.y = followRadius;
            pos4.z = 0;

            SxEntSeg[] segments =
            {
                SxEntSeg.createLine2D(refPos, pos2),
                SxEntSeg.createLine2D(pos2, pos3),
                SxEntSeg.createLine2D(pos3, pos4),
                SxEntSeg.createLine2D(pos4, refPos),
            };

            for (int i = 0; i < segments.Length; i++)
            {
                if (segments[i] == null)
                {
                    throw new ArgumentException(
                        $"2D線分セグメント{i + 1}の作成に失敗しました。" +
                        $" Angle={point.Angle}°"
                    );
                }
            }

            CamSection section = new CamSection
            {
                Segments = segments,
                Origin = origin,
                ReferencePos = refPos,
                AsmPlane = asmPlane
            };

            return section;
        }

        /// <summary>
        /// 正面カム用の点フィギュア（１つのPart）作成
        /// </summary>
        /// <param name="profile"></param>
        public static void CreateFaceCamPoints(CamProfile profile)
        {
            double radius = profile.CamRadius;

            SxEnt[] points = new SxEnt[profile.Points.Count];

            for (int i = 0; i < profile.Points.Count; i++)
            {
                CamPoint p = profile.Points[i];

                // 角度ラジアンに変換する
                double angleRad = p.Angle * Math.PI / 180.0;

                // Each point lies in z = 0 at radius + lift, the same mapping as the face
                // sections.
                double currentRadius = radius + p.Lift;

                SxPos pos = new SxPos
                {
                    x = Math.Cos(angleRad) * currentRadius,
                    y = Math.Sin(angleRad) * currentRadius,
                    z = 0
                };

                points[i] = SxEntSeg.createPoint3D(pos);
            }

            // ポイント結合
            SxEntPart.create(points, "FaceCamPoints", "", 0);
        }

        /// <summary>
        /// 正面カム用のグルーブ円筒の作成
        /// 外側の円筒から内側の円筒を差し引いた形状を返す
        /// </summary>
        /// <param name="maxLift"></param>
        /// <param name="minLift"></param>
        /// <param name="radius"></param>
        /// <param name="followRadius"></param>
        /// <param name="depth"></param>
        /// <returns></returns>
        private static SxEntSeg[] CreateFaceGrooveCylinder(double maxLift, double minLift, double radius, double followRadius, double depth)
        {
            // Outer radius clears the largest lift plus the follower, inner radius the smallest
            // lift minus it; radius 50, lifts 0..10, follower 5 give 65 and 45.
            double outerRadius = radius + maxLift + followRadius;
            double innerRadius = radius + minLift - followRadius;

            // A non-positive outer radius cannot form a cylinder, so it is rejected.
            if (outerRadius <= 0)
            {
                throw new ArgumentException(
                    "正面カムの外側半径が0以下です。"
                );
            }

            // A negative inner radius is clamped to 0; then no inner cylinder is made and only the
            // outer one is returned.
            if (innerRadius < 0)
            {
                innerRadius = 0;
            }

            // Height 4·depth from an origin at z −2·depth.
            double height = depth * 4;

            SxPos origin = new SxPos(0, 0, -depth * 2);
            SxVec normal = new SxVec(0, 0, 1);
            SxVec developed = new SxVec(1, 0, 0);

            // 外側の円筒
            SxEntSeg outerCylinder = SxEntSeg.createCylinder3D
            (
                origin,
                outerRadius * 2,
                height,
                normal,
                developed
            );

            // Each CAD cylinder call is checked for null before its result is used.
            if (outerCylinder == null)
            {
                throw new Exception("正面カム用の外側円筒の作成に失敗しました。");
            }

            if (innerRadius > 0)
            {
                // 内側の円筒
                SxEntSeg innerCylinder = SxEntSeg.createCylinder3D
                (
                    origin,
                    innerRadius * 2,
                    height,
                    normal,
                    developed
                );

                if (innerCylinder == null)
                {
                    throw new Exception("正面カム用の内側円筒の作成に失敗しました。");
                }

                SxEntSeg[] subtractObjects = { innerCylinder };

                outerCylinder.execBoolean(
                    subtractObjects,
                    2, // 差し引き
                    true
                );
            }

            return new SxEntSeg[] { outerCylinder };
        }

        /// <summary>
        /// Loft（ロフト）3D－ソリッド
        /// 与えられた状態で、ロフトソリッドを作成する
        /// </summary>
        /// <param name="sections"></param>
        /// <returns></returns>
        private static SxEntSeg CreateLoft(List<CamSection> sections)
        {
            // Parallel arrays filled in list order, so index i of each array describes the same
            // section.
            SxEntSeg[][] pathList = new SxEntSeg[sections.Count][];
            SxPos[] origins = new SxPos[sections.Count];
            SxPos[] supports = new SxPos[sections.Count];

            for (int i = 0; i < sections.Count; i++)
            {
                CamSection section = sections[i];

                // A section with missing or empty segments stops the loft with its index in the
                // message.
                if (section.Segments == null)
                {
                    throw new Exception(
                        $"Section[{i}] の Segments が null です。");
                }

                if (section.Segments.Length == 0)
                {
                    throw new Exception(
                        $"Section[{i}] の Segments が空です。");
                }

                pathList[i] = section.Segments;
                origins[i] = section.Origin;
                supports[i] = section.ReferencePos;
            }

            SxEntSeg entity = SxEntSeg.createLoft3D(
                pathList,
                supports,
                origins,
                true,
                true,
                true,
                false
            );

            // A null loft result is raised as an exception, so CreateCam never adds a null solid.
            if (entity == null)
            {
                throw new Exception(
                    "ロフト作成に失敗しました。");
            }

            return entity;
        }

        #region 補助関数の定義

        private static void CreateSolid(SxPos pos)
        {
            // Coordinates are written with the invariant culture, so the decimal separator is a point
            // under any locale and does not clash with the comma after them.
            SxSys.command($"" +
                $";SOLID\n" +
                FormattableString.Invariant($"{pos.x} {pos.y} {pos.z} ,\n") +
                $"@GO"
                , false
            );
        }

        /// <summary>
        /// Sends a single script with both endpoints written in the invariant culture, each
        /// followed by " ," and a line break.
        /// </summary>
        private static void CreateLineWire(SxPos pos1, SxPos pos2)
        {
            // 線分の作成
            SxSys.command($"" +
                $";WIRE" +
                $";BSLN3" +
                $";PTP3;LLIN\n" +
                $"@IOFF ;TRN" +
                FormattableString.Invariant($"{pos1.x} {pos1.y} {pos1.z} ,\n") +
                 FormattableString.Invariant($"{pos2.x} {pos2.y} {pos2.z} ,\n"),
                false
            );
        }

        /// <summary>
        /// 絶対座標系の X/Y/Z 軸まわりに、X → Y → Z の順で回転する行列を作る
        /// </summary>
        private static SxMatrix3 CreateRotationMatrixAbsoluteXThenYThenZ(
            double alpha,
            double beta,
            double gamma
        )
        {
            // 度をラジアンに変換する
            double alphaRadians = alpha * Math.PI / 180.0;
            double betaRadians = beta * Math.PI / 180.0;
            double gammaRadians = gamma * Math.PI / 180.0;

            double ca = Math.Cos(alphaRadians);
            double sa = Math.Sin(alphaRadians);

            double cb = Math.Cos(betaRadians);
            double sb = Math.Sin(betaRadians);

            double cg = Math.Cos(gammaRadians);
            double sg = Math.Sin(gammaRadians);

            // Row i of the result is row i of Rz(γ)·Ry(β)·Rx(α), so X is applied first, then Y,
            // then Z, all about fixed axes. (0, 0, 0) gives the identity; (0, 0, 90) gives rows
            // (0, −1, 0), (1, 0, 0), (0, 0, 1).
            SxMatrix3 matrix = new SxMatrix3();

            matrix.vec[0].x = cg * cb;
            matrix.vec[1].x = sg * cb;
            matrix.vec[2].x = -sb;

            matrix.vec[0].y = cg * sb * sa - sg * ca;
            matrix.vec[1].y = sg * sb * sa + cg * ca;
            matrix.vec[2].y = cb * sa;

            matrix.vec[0].z = cg * sb * ca + sg * sa;
            matrix.vec[1].z = sg * sb * ca - cg * sa;
            matrix.vec[2].z = cb * ca;

            return matrix;
        }

        /// <summary>
        /// 2 つの角度の間で 45 度の境界をまたいだかを判定する
        /// </summary>
        /// <param name="previousAngle"></param>
        /// <param name="currentAngle"></param>
        /// <returns>45 度区間の番号が異なる場合 true</returns>
        private static bool Is45DegreeBoundaryCrossed(double previousAngle, double currentAngle)
        {
            // Floor puts each angle in a 45° band, negative angles in negative bands: −10° is band
            // −1 and 10° band 0, so −10° → 10° counts as crossed.
            int previousSectionIndex = (int)Math.Floor(previousAngle / 45.0);
            int currentSectionIndex = (int)Math.Floor(currentAngle / 45.0);
            return previousSectionIndex != currentSectionIndex;

        }

        /// <summary>
        /// 45度角の中心を調べる
        /// </summary>
        /// <param name="angle"></param>
        /// <returns>角度が属する 45 度区間の中心角度（境界上の角度は前の区間として扱い、0 度は最初の区間とする）</returns>
        private static double Get45DegreeAreaCenter(double angle)
        {
            // Zero, within 1e-6, maps to the first band's center, 22.5°.
            if (Math.Abs(angle) < 1e-6)
            {
                return 45.0 * 0.5;
            }

            // Subtracting 1e-6 puts an angle exactly on a boundary in the band below: 90° → 67.5°,
            // 100° → 112.5°, −10° → −22.5°.
            return Math.Floor((angle - 1e-6) / 45.0) * 45.0 + (45.0 * 0.5);
        }

        #endregion

    }
}
