namespace BridaLor.Graphics3D
{
    /// <summary>
    /// A plane given by its normal and a point on it, used to tell on which side a point lies.
    /// </summary>
    public class Plane
    {
        private Vector3 normal;
        private float distance;

        public Plane(float nx, float ny, float nz, float px, float py, float pz)
            : this(new Vector3(nx, ny, nz), new Vector3(px, py, pz))
        {
        }

        public Plane(Vector3 normal, Vector3 point)
        {
            this.normal = normal;
            distance = Vector3.Dot(normal, point);
        }

        /// <summary>
        /// True only strictly on the side the normal points to; a point on the plane is behind it.
        /// </summary>
        public bool IsPointInFront(float x, float y, float z)
        {
            return Vector3.Dot(normal, new Vector3(x, y, z)) > distance;
        }
    }
}
