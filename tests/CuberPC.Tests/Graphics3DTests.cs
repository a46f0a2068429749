/*
 * Checks the 3D library the game draws with: matrix products and rotations, the camera's view
 * matrix, mapping between view and window coordinates, picking the face shown at a pixel, and the
 * shapes the mesh builders produce. Near compares vectors component by component to four decimal
 * places, while whole numbers and colours use plain equality. The picking test draws onto a 100 by
 * 100 bitmap first, then draws a highlight over the face before it picks.
 */
using System;
using System.Drawing;
using System.Linq;
using BridaLor.Graphics3D;
using Xunit;

namespace BridaLor.CuberPC.Tests
{
    /// <summary>
    /// The renderer's maths, picking and mesh builders.
    /// </summary>
    public class Graphics3DTests
    {
        /// <summary>
        /// Four decimal places absorb the rounding in float sines, cosines and divides; W is
        /// compared as well, so a point (W 1) never matches a direction (W 0).
        /// </summary>
        static void Near(Vector4 expected, Vector4 actual)
        {
            Assert.Equal(expected.X, actual.X, 4);
            Assert.Equal(expected.Y, actual.Y, 4);
            Assert.Equal(expected.Z, actual.Z, 4);
            Assert.Equal(expected.W, actual.W, 4);
        }

        [Fact]
        public void MultiplyAppliesTheRightHandMatrixFirst()
        {
            Vector4 p = new Vector4(1, 1, 1, 1);
            // Translate * Scale scales first: (1,1,1) doubles to (2,2,2) and then moves to
            // (3,4,5), while the other order moves to (2,3,4) and then doubles to (4,6,8).
            Near(new Vector4(3, 4, 5, 1), Vector4.Transform(p, Matrix.Translate(1, 2, 3) * Matrix.Scale(2, 2, 2)));
            Near(new Vector4(4, 6, 8, 1), Vector4.Transform(p, Matrix.Scale(2, 2, 2) * Matrix.Translate(1, 2, 3)));
            // Moved to (1, 2, 0), seen from 10 along -Z, then W carries the depth for the divide.
            Matrix view = Matrix.View(new Vector3(0, 0, -10), Vector3.Zero, Vector3.UnitY);
            Matrix projection = Matrix.Perspective((float)Math.PI / 2, 1, 1, 10);
            Near(new Vector4(1, 2, 10, 10), Vector4.Transform(new Vector4(0, 0, 0, 1), projection * view * Matrix.Translate(1, 2, 0)));
            // The orthographic box is 20 wide and 20 high, so x and y are divided by the half-size
            // 10, which gives 0.1 and 0.2; depth 10 lands on the far plane at 1, and W stays 1.
            Near(new Vector4(0.1f, 0.2f, 1, 1), Vector4.Transform(new Vector4(0, 0, 0, 1), Matrix.Orthographic(20, 20, 1, 10) * view * Matrix.Translate(1, 2, 0)));
        }

        [Fact]
        public void RotateTurnsAboutItsAxis()
        {
            float quarter = (float)Math.PI / 2;
            // A positive quarter turn carries X to Y about Z, Y to Z about X and Z to X about Y,
            // so each turn runs counterclockwise seen from the tip of its axis.
            Near(Vector4.UnitY, Vector4.Transform(Vector4.UnitX, Matrix.Rotate(0, 0, 1, quarter)));
            Near(Vector4.UnitZ, Vector4.Transform(Vector4.UnitY, Matrix.Rotate(1, 0, 0, quarter)));
            Near(Vector4.UnitX, Vector4.Transform(Vector4.UnitZ, Matrix.Rotate(0, 1, 0, quarter)));
            // The general axis form must agree with the single-axis RotateZ at an arbitrary angle,
            // not only at a quarter turn.
            Near(Vector4.Transform(Vector4.UnitX, Matrix.RotateZ(0.3f)), Vector4.Transform(Vector4.UnitX, Matrix.Rotate(0, 0, 1, 0.3f)));
        }

        [Fact]
        public void ViewPortMapsViewToWindowAndBack()
        {
            ViewPort viewPort = new ViewPort(100, 100, -10, 10, -10, 10);
            viewPort.WindowX = 20;
            viewPort.WindowY = 10;
            viewPort.WindowWidth = 100;
            viewPort.WindowHeight = 100;
            // View x 2 lies 12 of the 20 units from the left edge -10, which is 60 of 100 pixels,
            // and WindowX 20 makes 80; view y 3 lies 7 units below the top 10, which is 35 pixels,
            // and WindowY 10 makes 45, so window y grows downwards.
            Assert.Equal(new Point(80, 45), viewPort.ViewToWindow(2, 3));
            // WindowToView inverts the mapping, and its floats come back to 2 and 3.
            Vector2 back = viewPort.WindowToView(80, 45);
            Assert.Equal(2f, back.X, 4);
            Assert.Equal(3f, back.Y, 4);
        }

        [Fact]
        public void ViewMatrixOfACameraOnTheXAxis()
        {
            Matrix view = new Camera(new Vector3(10, 0, 0), Vector3.Zero, Vector3.UnitY).GetViewMatrix();
            // right = +Z, up = +Y, forward = -X, eye 10 along X
            Assert.Equal(new[] { 0f, 0f, 1f, 0f }, new[] { view.M11, view.M12, view.M13, view.M14 });
            Assert.Equal(new[] { 0f, 1f, 0f, 0f }, new[] { view.M21, view.M22, view.M23, view.M24 });
            // The fourth column holds minus each axis dotted with the eye: right and up are at
            // right angles to (10,0,0) and give 0, while forward (-1,0,0) gives -(-10) = 10.
            Assert.Equal(new[] { -1f, 0f, 0f, 10f }, new[] { view.M31, view.M32, view.M33, view.M34 });
            Assert.Equal(1f, view.M44);
        }

        [Fact]
        public void PickReturnsTheFaceDrawnOnTop()
        {
            Mesh front = Mesh.CreateCube(4);
            front.Transform(Matrix.Translate(0, 0, 5));
            front.Faces[4].FillColor = Color.Red;
            Mesh back = Mesh.CreateCube(4);
            // Off to the left, turned over so that its first four vertices make the side it shows.
            Mesh side = Mesh.CreateCube(4);
            // The right-hand matrix applies first, so the cube is flipped half a turn about X,
            // which swaps its +Z and -Z sides, and is then moved to x -6.
            side.Transform(Matrix.Translate(-6, 0, 0) * Matrix.RotateX((float)Math.PI));
            RendererGDI renderer = new RendererGDI();
            renderer.Meshes = new[] { side, front, back };
            using (Bitmap bitmap = new Bitmap(100, 100))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                renderer.Draw(g);
                // The front cube's +Z face, face 4 in the cube test below, shows at the centre,
                // although the back cube shares the same x and y.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
                // The game outlines the face it picked, and the next pick must still find the rest.
                renderer.DrawPolygonHighlight(g, front.Faces[4].Indices.Select(i => front.Vertices[i]).ToArray(), RendererGDI.HighlightStyle.Primary);
            }
            // Pick reports the mesh, the face object and that face's index within the mesh's
            // Faces.
            HitTestArgs hit = renderer.Pick(50, 50);
            Assert.Same(front, hit.Mesh);
            Assert.Same(front.Faces[4], hit.Face);
            Assert.Equal(4, hit.FaceIndex);
            // The flipped cube shows its former -Z side, Faces[5], facing the same way as the
            // front cube's face 4, and the corner pixel (2,2) touches no mesh, so it gives null.
            Assert.Same(side.Faces[5], renderer.Pick(20, 50).Face);
            Assert.Null(renderer.Pick(2, 2));
        }

        [Fact]
        public void CubeFacesRunPlusXMinusXPlusYMinusYPlusZMinusZ()
        {
            Mesh cube = Mesh.CreateCube(2);
            Vector4[] normals = { Vector4.UnitX, -Vector4.UnitX, Vector4.UnitY, -Vector4.UnitY, Vector4.UnitZ, -Vector4.UnitZ };
            Assert.Equal(8, cube.Vertices.Length);
            for (int i = 0; i < 6; i++)
            {
                Face face = cube.Faces[i];
                Assert.Equal(normals[i], face.Normal);
                // Size 2 is the full edge length, so each face centre sits 1 unit along its
                // normal; GetCentroid returns a point with W 1, hence the added (0,0,0,1).
                Near(normals[i] + new Vector4(0, 0, 0, 1), cube.GetCentroid(face.Indices));
                Vector4 a = cube.Vertices[face.Indices[1]] - cube.Vertices[face.Indices[0]];
                Vector4 b = cube.Vertices[face.Indices[2]] - cube.Vertices[face.Indices[1]];
                // Two consecutive edges meet at a right angle, so the indices go round the square
                // rather than across a diagonal; the corners are whole numbers, which makes the
                // dot product exactly 0.
                Assert.Equal(0f, a.X * b.X + a.Y * b.Y + a.Z * b.Z);
            }
            Near(new Vector4(0, 0, 0, 1), cube.GetCentroid());
        }

        [Fact]
        public void PolyhedraHaveTheirCornersAndOutwardFaces()
        {
            foreach (var (mesh, corners, faces) in new[] { (Mesh.CreateOctahedron(10), 6, 8), (Mesh.CreateIcosahedron(10), 12, 20) })
            {
                Assert.Equal(corners, mesh.Vertices.Length);
                Assert.Equal(faces, mesh.Faces.Length);
                Assert.All(mesh.Faces, f =>
                {
                    Assert.Equal(3, f.Indices.Length);
                    Vector4 c = mesh.GetCentroid(f.Indices);
                    // With the solid centred on the origin, an outward normal has a positive dot
                    // product with its face's centroid.
                    Assert.True(f.Normal.X * c.X + f.Normal.Y * c.Y + f.Normal.Z * c.Z > 0);
                });
            }
        }

        [Fact]
        public void TeapotIsThirtyTwoPatchesOfTheClassicShape()
        {
            Mesh[] teapot = Mesh.Teapot(1, 1);
            Assert.Equal(32, teapot.Length);
            Assert.All(teapot, m => Assert.Equal(16, m.Faces.Length));
            // Doubling the second argument gives each patch four times the faces, 64 instead of
            // 16.
            Assert.Equal(64, Mesh.Teapot(1, 2)[0].Faces.Length);

            Vector4[] points = teapot.SelectMany(m => m.Vertices).ToArray();
            // These bounds pin the overall size: x from -3 to somewhere between 3.3 and 3.6, y
            // from -1.5 to 1.65, z from -2 to 2; only the largest x is allowed a range.
            Assert.Equal(-3f, points.Min(p => p.X), 3);
            Assert.InRange(points.Max(p => p.X), 3.3f, 3.6f);
            Assert.Equal(-1.5f, points.Min(p => p.Y), 3);
            Assert.Equal(1.65f, points.Max(p => p.Y), 3);
            Assert.Equal(-2f, points.Min(p => p.Z), 3);
            Assert.Equal(2f, points.Max(p => p.Z), 3);
        }
    }
}
