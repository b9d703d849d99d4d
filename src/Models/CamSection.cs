using sxnet;

namespace IcadCamBuilder.Models
{
    /// <summary>
    /// 도식화 형상(세그먼트)을 하나로 묶고, 자동 생성된 원점을 관리하는 단면 객체
    /// </summary>
    public class CamSection
    {
        // 곡선 묶음
        public SxEntSeg[] Segments { get; set; }

        // 자동 생성된 임의의 원점 좌표
        public SxPos Origin { get; set; }

        // 기준 평면 판단을 위한 좌표 (메쉬 Z-up 판정용)
        public SxPos ReferencePos { get; set; }

        // 3D 곡면화(KnotsPlanarSurf) 후 생성되는 객체
        public SxAsmPlane AsmPlane { get; set; }

        public bool IsDeleted { get; private set; }

        // 단면 삭제 함수 (메모리 누수 방지)
        public void Delete()
        {
            // Repeat calls return here, so AsmPlane.delete() runs at most once per section.
            if (IsDeleted) return;

            // 3D 곡면 객체(Mesh/Plane) 삭제
            if (AsmPlane != null)
            {
                AsmPlane.delete();
                AsmPlane = null;
            }

            // Marked deleted even when no plane existed; Segments and Origin are left as they are.
            IsDeleted = true;
        }
    }
}
