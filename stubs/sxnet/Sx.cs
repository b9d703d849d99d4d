// CAD システムの .NET API（sxnet）の代用品（スタンドイン）。
// CAD 本体はここにはない。呼び出しごとに引数を標準出力へ 1 行書き、作られた要素には順に ID を振る。
// 形状の計算はしない。プログラムのコードを CAD なしで動かし、CAD が受け取る内容を見せるためのもの。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace sxnet
{
    public class SxPos
    {
        public double x;
        public double y;
        public double z;

        public SxPos() { }

        public SxPos(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", x, y, z);
        }
    }

    public class SxVec : SxPos
    {
        public SxVec() { }

        public SxVec(double x, double y, double z) : base(x, y, z) { }
    }

    public class SxMatrix3
    {
        public SxVec[] vec = { new SxVec(), new SxVec(), new SxVec() };

        public override string ToString()
        {
            return string.Join(" ", vec.Select(v => v.ToString()));
        }
    }

    public class SxEnt
    {
        private static int _lastId;

        public int ID { get; private set; }

        /// <summary>
        /// 新しい ID を振り、呼び出しと引数を 1 行で出力する
        /// </summary>
        protected static T Create<T>(T ent, string call) where T : SxEnt
        {
            ent.ID = ++_lastId;
            SxSys.Print(call + " -> ID " + ent.ID);
            return ent;
        }

        internal static string Ids(IEnumerable<SxEnt> ents)
        {
            return "[" + string.Join(",", ents.Select(e => e?.ID.ToString() ?? "null")) + "]";
        }
    }

    public class SxEntSeg : SxEnt
    {
        public static SxEntSeg createPoint3D(SxPos pos)
        {
            return Create(new SxEntSeg(), $"SxEntSeg.createPoint3D {pos}");
        }

        public static SxEntSeg createLine2D(SxPos start, SxPos end)
        {
            return Create(new SxEntSeg(), $"SxEntSeg.createLine2D {start} {end}");
        }

        public static SxEntSeg createLine3D(SxPos start, SxPos end)
        {
            return Create(new SxEntSeg(), $"SxEntSeg.createLine3D {start} {end}");
        }

        public static SxEntSeg createArc2DRad(SxPos center, SxPos start, double angle)
        {
            return Create(new SxEntSeg(), $"SxEntSeg.createArc2DRad center {center} start {start} angle {Num(angle)}");
        }

        public static SxEntSeg[] createSwept(SxEntSeg[] path, double distance, SxPos support, bool flag)
        {
            return new[] { Create(new SxEntSeg(), $"SxEntSeg.createSwept path {Ids(path)} distance {Num(distance)} support {support} {flag}") };
        }

        public static SxEntSeg createCylinder3D(SxPos origin, double diameter, double height, SxVec normal, SxVec developed)
        {
            return Create(new SxEntSeg(), $"SxEntSeg.createCylinder3D origin {origin} diameter {Num(diameter)} height {Num(height)} normal {normal} developed {developed}");
        }

        public static SxEntSeg createLoft3D(SxEntSeg[][] pathList, SxPos[] supports, SxPos[] origins, bool flag1, bool flag2, bool flag3, bool flag4)
        {
            return Create(new SxEntSeg(),
                $"SxEntSeg.createLoft3D sections {pathList.Length} paths {string.Join(" ", pathList.Select(Ids))} " +
                $"supports {string.Join(" ", supports.Select(p => p.ToString()))} origins {string.Join(" ", origins.Select(p => p.ToString()))} " +
                $"{flag1} {flag2} {flag3} {flag4}");
        }

        public void execBoolean(SxEntSeg[] targets, int mode, bool flag)
        {
            SxSys.Print($"SxEntSeg.execBoolean ID {ID} targets {Ids(targets)} mode {mode} {flag}");
        }

        internal static string Num(double value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }
    }

    public class SxEntPart : SxEnt
    {
        /// <summary>
        /// 要素を 1 つのパーツにまとめ、アクティブな図面のパーツツリーに加える
        /// </summary>
        public static SxEntPart create(SxEnt[] ents, string name, string comment, int mode)
        {
            var part = Create(new SxEntPart(), $"SxEntPart.create \"{name}\" \"{comment}\" {mode} ents {Ids(ents)}");
            SxWF.getActive()?.getInfPartTree().child_list.Add(new SxInfPartTree { entpart = part });
            return part;
        }
    }

    public class SxAsmPlane : SxEnt
    {
        public static SxAsmPlane create(SxPos origin, SxVec dirH, SxVec dirV)
        {
            return Create(new SxAsmPlane(), $"SxAsmPlane.create origin {origin} h {dirH} v {dirV}");
        }

        public void delete()
        {
            SxSys.Print($"SxAsmPlane.delete ID {ID}");
        }
    }

    public class SxSys
    {
        public static void init(int port)
        {
            Print($"SxSys.init {port}");
        }

        public static void command(string command, bool flag)
        {
            Print($"SxSys.command {flag} {command.Replace("\n", "\\n")}");
        }

        public static void command(string[] commands, bool flag)
        {
            Print($"SxSys.command {flag} {string.Join(" | ", commands)}");
        }

        internal static void Print(string line)
        {
            Console.WriteLine(line);
        }
    }

    public class SxModel
    {
        /// <summary>
        /// 新しい図面を作り、アクティブな図面とウィンドウにする
        /// </summary>
        public static void createNew(string template)
        {
            SxSys.Print($"SxModel.createNew {template ?? "null"}");
            SxWF.active = new SxWF();
            SxWindow.active = new SxWindow();
        }
    }

    public class SxWindow
    {
        internal static SxWindow active;

        public static SxWindow getActive()
        {
            return active;
        }

        public void setDim(bool dim)
        {
            SxSys.Print($"SxWindow.setDim {dim}");
        }

        public void rotate(SxMatrix3 matrix)
        {
            SxSys.Print($"SxWindow.rotate {matrix}");
        }

        public void zoomful()
        {
            SxSys.Print("SxWindow.zoomful");
        }

        public void setSysView(int view)
        {
            SxSys.Print($"SxWindow.setSysView {view}");
        }
    }

    public class SxWF
    {
        internal static SxWF active;

        private readonly SxInfPartTree _tree = new SxInfPartTree();

        public static SxWF getActive()
        {
            return active;
        }

        public SxInfPartTree getInfPartTree()
        {
            return _tree;
        }
    }

    public class SxInfPartTree
    {
        public SxEntPart entpart;

        public List<SxInfPartTree> child_list = new List<SxInfPartTree>();
    }
}
