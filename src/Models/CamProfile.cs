/*
 * Holds a cam's radius, follower diameter and groove depth with its angle, lift and velocity
 * samples.
 */
using System.Collections.Generic;

namespace IcadCamBuilder.Models
{
    public class CamPoint
    {
        public double Angle { get; set; }
        public double Lift { get; set; }
        public double Velocity { get; set; } // 속도 선도용 추가 필드
    }

    public class CamProfile
    {
        public double CamRadius { get; set; }
        public double FollowerDiameter { get; set; }
        public double GrooveDepth { get; set; }
        /// <summary>
        /// Starts as an empty list, so points can be added without a null check.
        /// </summary>
        public List<CamPoint> Points { get; set; } = new List<CamPoint>();
    }
}
