// Stand-in for the Spine runtime's Skeleton: its clock and tint colour. It has no bones to pose.
namespace Spine
{
    public class Skeleton
    {
        internal readonly SkeletonData data;
        internal float r = 1, g = 1, b = 1, a = 1;
        /// <summary>Seconds advanced by Update.</summary>
        internal float time;

        public Skeleton(SkeletonData data)
        {
            this.data = data;
        }

        public void Update(float delta)
        {
            time += delta;
        }

        /// <summary>Nothing is drawn, so there are no world transforms to compute.</summary>
        public void UpdateWorldTransform()
        {
        }
    }
}
