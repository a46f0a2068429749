using System.Drawing;

namespace BridaLor.Graphics3D
{
    /// <summary>
    /// One polygon of a mesh: indices into the mesh's vertices, running round its edge, and its
    /// outward normal (W = 0).
    /// </summary>
    public class Face
    {
        private int[] indices;
        private Vector4 normal;
        private Color fillColor = Color.White;
        private Color lineColor = Color.Black;

        public int[] Indices
        {
            get { return indices; }
        }

        public Vector4 Normal
        {
            get { return normal; }
            set { normal = value; }
        }

        public Color FillColor
        {
            get { return fillColor; }
            set { fillColor = value; }
        }

        public Color LineColor
        {
            get { return lineColor; }
            set { lineColor = value; }
        }

        public Face(int[] indices, Vector4 normal)
        {
            this.indices = indices;
            this.normal = normal;
        }
    }
}
