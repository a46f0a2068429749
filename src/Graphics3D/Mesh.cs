using System;
using System.Collections.Generic;

namespace BridaLor.Graphics3D
{
    /// <summary>
    /// Vertices (W = 1) with the faces that index them. World is applied at draw time only;
    /// Transform changes the vertices themselves.
    /// </summary>
    public class Mesh
    {
        private Vector4[] vertices;
        private Face[] faces;
        private Matrix world = Matrix.Identity();

        public Vector4[] Vertices
        {
            get { return vertices; }
        }

        public Face[] Faces
        {
            get { return faces; }
        }

        public Matrix World
        {
            get { return world; }
            set { world = value; }
        }

        public Mesh(Vector4[] vertices, Face[] faces)
        {
            this.vertices = vertices;
            this.faces = faces;
        }

        /// <summary>
        /// Moves the vertices and turns the face normals by the matrix.
        /// </summary>
        public void Transform(Matrix matrix)
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = Vector4.Transform(vertices[i], matrix);
            }
            for (int i = 0; i < faces.Length; i++)
            {
                faces[i].Normal = Vector4.Transform(faces[i].Normal, matrix);
            }
        }

        public Vector4 GetCentroid()
        {
            int[] indices = new int[vertices.Length];
            for (int i = 0; i < indices.Length; i++)
            {
                indices[i] = i;
            }
            return GetCentroid(indices);
        }

        public Vector4 GetCentroid(int[] indices)
        {
            Vector4 sum = Vector4.Empty;
            for (int i = 0; i < indices.Length; i++)
            {
                sum += vertices[indices[i]];
            }
            return new Vector4(sum.X / indices.Length, sum.Y / indices.Length, sum.Z / indices.Length, sum.W / indices.Length);
        }

        /// <summary>
        /// Builds a face whose normal follows its winding: counter-clockwise seen from outside
        /// points out. The diagonals are used, so a quad with two equal corners still works.
        /// </summary>
        private static Face CreateFace(Vector4[] vertices, params int[] indices)
        {
            Vector4 normal = Vector4.Cross(
                vertices[indices[2]] - vertices[indices[0]],
                vertices[indices[indices.Length - 1]] - vertices[indices[1]]);
            normal.Normalize();
            return new Face(indices, normal);
        }

        /// <summary>
        /// A cube centred on the origin. Its quads come in the order +X, -X, +Y, -Y, +Z, -Z.
        /// </summary>
        public static Mesh CreateCube(float size)
        {
            float h = size / 2;
            Vector4[] v = new Vector4[8];
            for (int i = 0; i < 8; i++)
            {
                // Corners 0-3 run round the -Z side, 4-7 round the +Z side.
                v[i] = new Vector4(((i + 1) & 2) == 0 ? -h : h, (i & 2) == 0 ? -h : h, i < 4 ? -h : h, 1);
            }
            return new Mesh(v, new Face[] {
                CreateFace(v, 1, 2, 6, 5), CreateFace(v, 0, 4, 7, 3),
                CreateFace(v, 3, 7, 6, 2), CreateFace(v, 0, 1, 5, 4),
                CreateFace(v, 4, 5, 6, 7), CreateFace(v, 0, 3, 2, 1) });
        }

        /// <summary>
        /// An octahedron with its six corners on the axes, size/2 from the origin.
        /// </summary>
        public static Mesh CreateOctahedron(float size)
        {
            float h = size / 2;
            Vector4[] v = new Vector4[] {
                new Vector4(h, 0, 0, 1), new Vector4(-h, 0, 0, 1), new Vector4(0, h, 0, 1),
                new Vector4(0, -h, 0, 1), new Vector4(0, 0, h, 1), new Vector4(0, 0, -h, 1) };
            return CreateTriangleHull(v, h * (float)Math.Sqrt(2));
        }

        /// <summary>
        /// An icosahedron centred on the origin, its corners at most size/2 from it on any axis.
        /// </summary>
        public static Mesh CreateIcosahedron(float size)
        {
            float b = size / 2;
            float a = b / ((1 + (float)Math.Sqrt(5)) / 2);
            List<Vector4> v = new List<Vector4>();
            for (int i = 0; i < 4; i++)
            {
                float s = (i & 1) == 0 ? a : -a;
                float t = (i & 2) == 0 ? b : -b;
                v.Add(new Vector4(0, s, t, 1));
                v.Add(new Vector4(s, t, 0, 1));
                v.Add(new Vector4(t, 0, s, 1));
            }
            return CreateTriangleHull(v.ToArray(), 2 * a);
        }

        /// <summary>
        /// Makes a triangle of every three corners that lie one edge apart from each other, wound
        /// to face away from the origin. This fits solids centred on the origin whose edges are
        /// all one length.
        /// </summary>
        private static Mesh CreateTriangleHull(Vector4[] v, float edge)
        {
            List<Face> faces = new List<Face>();
            for (int i = 0; i < v.Length; i++)
            {
                for (int j = i + 1; j < v.Length; j++)
                {
                    for (int k = j + 1; k < v.Length; k++)
                    {
                        if (IsEdge(v[i], v[j], edge) && IsEdge(v[j], v[k], edge) && IsEdge(v[i], v[k], edge))
                        {
                            Face face = CreateFace(v, i, j, k);
                            Vector4 centre = v[i] + v[j] + v[k];
                            if (face.Normal.X * centre.X + face.Normal.Y * centre.Y + face.Normal.Z * centre.Z < 0)
                            {
                                face = CreateFace(v, i, k, j);
                            }
                            faces.Add(face);
                        }
                    }
                }
            }
            return new Mesh(v, faces.ToArray());
        }

        private static bool IsEdge(Vector4 v1, Vector4 v2, float edge)
        {
            Vector4 d = v1 - v2;
            return Math.Abs(Math.Sqrt(d.X * d.X + d.Y * d.Y + d.Z * d.Z) - edge) < edge * 0.001f;
        }

        #region Teapot

        // The teapot's Bezier patches (Newell's data, z up): ten patches of 4x4 control points.
        // The first six (rim, body, lid, bottom) are mirrored into all four quarters, the handle
        // and spout into both halves.
        private static readonly int[,] TeapotPatches = {
            { 102, 103, 104, 105, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 },
            { 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27 },
            { 24, 25, 26, 27, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40 },
            { 96, 96, 96, 96, 97, 98, 99, 100, 101, 101, 101, 101, 0, 1, 2, 3 },
            { 0, 1, 2, 3, 106, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117 },
            { 118, 118, 118, 118, 124, 122, 119, 121, 123, 126, 125, 120, 40, 39, 38, 37 },
            { 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56 },
            { 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 28, 65, 66, 67 },
            { 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83 },
            { 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 93, 94, 95 } };

        private static readonly float[,] TeapotPoints = {
            { 0.2f, 0, 2.7f }, { 0.2f, -0.112f, 2.7f }, { 0.112f, -0.2f, 2.7f }, { 0, -0.2f, 2.7f },
            { 1.3375f, 0, 2.53125f }, { 1.3375f, -0.749f, 2.53125f }, { 0.749f, -1.3375f, 2.53125f }, { 0, -1.3375f, 2.53125f },
            { 1.4375f, 0, 2.53125f }, { 1.4375f, -0.805f, 2.53125f }, { 0.805f, -1.4375f, 2.53125f }, { 0, -1.4375f, 2.53125f },
            { 1.5f, 0, 2.4f }, { 1.5f, -0.84f, 2.4f }, { 0.84f, -1.5f, 2.4f }, { 0, -1.5f, 2.4f },
            { 1.75f, 0, 1.875f }, { 1.75f, -0.98f, 1.875f }, { 0.98f, -1.75f, 1.875f }, { 0, -1.75f, 1.875f },
            { 2, 0, 1.35f }, { 2, -1.12f, 1.35f }, { 1.12f, -2, 1.35f }, { 0, -2, 1.35f },
            { 2, 0, 0.9f }, { 2, -1.12f, 0.9f }, { 1.12f, -2, 0.9f }, { 0, -2, 0.9f },
            { -2, 0, 0.9f }, { 2, 0, 0.45f }, { 2, -1.12f, 0.45f }, { 1.12f, -2, 0.45f },
            { 0, -2, 0.45f }, { 1.5f, 0, 0.225f }, { 1.5f, -0.84f, 0.225f }, { 0.84f, -1.5f, 0.225f },
            { 0, -1.5f, 0.225f }, { 1.5f, 0, 0.15f }, { 1.5f, -0.84f, 0.15f }, { 0.84f, -1.5f, 0.15f },
            { 0, -1.5f, 0.15f }, { -1.6f, 0, 2.025f }, { -1.6f, -0.3f, 2.025f }, { -1.5f, -0.3f, 2.25f },
            { -1.5f, 0, 2.25f }, { -2.3f, 0, 2.025f }, { -2.3f, -0.3f, 2.025f }, { -2.5f, -0.3f, 2.25f },
            { -2.5f, 0, 2.25f }, { -2.7f, 0, 2.025f }, { -2.7f, -0.3f, 2.025f }, { -3, -0.3f, 2.25f },
            { -3, 0, 2.25f }, { -2.7f, 0, 1.8f }, { -2.7f, -0.3f, 1.8f }, { -3, -0.3f, 1.8f },
            { -3, 0, 1.8f }, { -2.7f, 0, 1.575f }, { -2.7f, -0.3f, 1.575f }, { -3, -0.3f, 1.35f },
            { -3, 0, 1.35f }, { -2.5f, 0, 1.125f }, { -2.5f, -0.3f, 1.125f }, { -2.65f, -0.3f, 0.9375f },
            { -2.65f, 0, 0.9375f }, { -2, -0.3f, 0.9f }, { -1.9f, -0.3f, 0.6f }, { -1.9f, 0, 0.6f },
            { 1.7f, 0, 1.425f }, { 1.7f, -0.66f, 1.425f }, { 1.7f, -0.66f, 0.6f }, { 1.7f, 0, 0.6f },
            { 2.6f, 0, 1.425f }, { 2.6f, -0.66f, 1.425f }, { 3.1f, -0.66f, 0.825f }, { 3.1f, 0, 0.825f },
            { 2.3f, 0, 2.1f }, { 2.3f, -0.25f, 2.1f }, { 2.4f, -0.25f, 2.025f }, { 2.4f, 0, 2.025f },
            { 2.7f, 0, 2.4f }, { 2.7f, -0.25f, 2.4f }, { 3.3f, -0.25f, 2.4f }, { 3.3f, 0, 2.4f },
            { 2.8f, 0, 2.475f }, { 2.8f, -0.25f, 2.475f }, { 3.525f, -0.25f, 2.49375f }, { 3.525f, 0, 2.49375f },
            { 2.9f, 0, 2.475f }, { 2.9f, -0.15f, 2.475f }, { 3.45f, -0.15f, 2.5125f }, { 3.45f, 0, 2.5125f },
            { 2.8f, 0, 2.4f }, { 2.8f, -0.15f, 2.4f }, { 3.2f, -0.15f, 2.4f }, { 3.2f, 0, 2.4f },
            { 0, 0, 3.15f }, { 0.8f, 0, 3.15f }, { 0.8f, -0.45f, 3.15f }, { 0.45f, -0.8f, 3.15f },
            { 0, -0.8f, 3.15f }, { 0, 0, 2.85f }, { 1.4f, 0, 2.4f }, { 1.4f, -0.784f, 2.4f },
            { 0.784f, -1.4f, 2.4f }, { 0, -1.4f, 2.4f }, { 0.4f, 0, 2.55f }, { 0.4f, -0.224f, 2.55f },
            { 0.224f, -0.4f, 2.55f }, { 0, -0.4f, 2.55f }, { 1.3f, 0, 2.55f }, { 1.3f, -0.728f, 2.55f },
            { 0.728f, -1.3f, 2.55f }, { 0, -1.3f, 2.55f }, { 1.3f, 0, 2.4f }, { 1.3f, -0.728f, 2.4f },
            { 0.728f, -1.3f, 2.4f }, { 0, -1.3f, 2.4f }, { 0, 0, 0 }, { 1.425f, -0.798f, 0 },
            { 1.5f, 0, 0.075f }, { 1.425f, 0, 0 }, { 0.798f, -1.425f, 0 }, { 0, -1.5f, 0.075f },
            { 0, -1.425f, 0 }, { 1.5f, -0.84f, 0.075f }, { 0.84f, -1.5f, 0.075f } };

        /// <summary>
        /// The Bezier-patch teapot, one mesh a patch, each patch cut into 4*level by 4*level
        /// quads. It stands with +Y up, its base 1.5*size below the origin.
        /// </summary>
        public static Mesh[] Teapot(float size, int level)
        {
            List<Mesh> meshes = new List<Mesh>();
            for (int p = 0; p < TeapotPatches.GetLength(0); p++)
            {
                // Mirror copies: sign of x, sign of y; a mirrored copy reads its columns backwards
                // so that its faces keep facing out.
                int copies = p < 6 ? 4 : 2;
                for (int c = 0; c < copies; c++)
                {
                    float sx = c < 2 ? 1 : -1;
                    float sy = c == 1 || c == 2 ? -1 : 1;
                    bool reversed = sx * sy < 0;
                    Vector4[] control = new Vector4[16];
                    for (int i = 0; i < 16; i++)
                    {
                        int point = TeapotPatches[p, reversed ? i / 4 * 4 + 3 - i % 4 : i];
                        // z up becomes y up: (x, y, z) turns into (x, z, -y).
                        control[i] = new Vector4(sx * TeapotPoints[point, 0] * size,
                            (TeapotPoints[point, 2] - 1.5f) * size, -sy * TeapotPoints[point, 1] * size, 1);
                    }
                    meshes.Add(CreateBezierPatch(control, 4 * level));
                }
            }
            return meshes.ToArray();
        }

        private static Mesh CreateBezierPatch(Vector4[] control, int steps)
        {
            Vector4[] v = new Vector4[(steps + 1) * (steps + 1)];
            for (int i = 0; i <= steps; i++)
            {
                float[] bu = Bernstein((float)i / steps);
                for (int j = 0; j <= steps; j++)
                {
                    float[] bv = Bernstein((float)j / steps);
                    Vector4 point = Vector4.Empty;
                    for (int k = 0; k < 16; k++)
                    {
                        float weight = bu[k / 4] * bv[k % 4];
                        point += new Vector4(control[k].X * weight, control[k].Y * weight, control[k].Z * weight, control[k].W * weight);
                    }
                    v[i * (steps + 1) + j] = point;
                }
            }

            Face[] faces = new Face[steps * steps];
            for (int i = 0; i < steps; i++)
            {
                for (int j = 0; j < steps; j++)
                {
                    int corner = i * (steps + 1) + j;
                    faces[i * steps + j] = CreateFace(v, corner, corner + 1, corner + steps + 2, corner + steps + 1);
                }
            }
            return new Mesh(v, faces);
        }

        private static float[] Bernstein(float t)
        {
            float s = 1 - t;
            return new float[] { s * s * s, 3 * t * s * s, 3 * t * t * s, t * t * t };
        }

        #endregion Teapot
    }
}
