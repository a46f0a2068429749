using System;
using System.Drawing;
using System.Collections.Generic;

namespace BridaLor.Graphics3D
{
    /// <summary>
    /// Draws meshes back to front. All vertices go into one shared view-space array, faces are
    /// sorted by their average Z, and they are drawn from lowest to highest. Pick and
    /// DrawPolygonHighlight read the state built by Draw.
    /// </summary>
    public class RendererGDI
    {
        private Camera camera;
        private ViewPort viewPort;
        private Mesh[] meshes;
        private bool displayFrameRenderTime;
        private bool displayFaceNormals;
        private float lineWeight;
        /// <summary>
        /// Holds the vertices of all meshes one after another. FaceInfo.VertOffset marks where each
        /// mesh's vertices start.
        /// </summary>
        private Vector4[] transformed = null;
        private FaceInfo[] orderedFaces = null;
        private Font textFont = null;

        // Members to help cache the brushes and pens
        private Dictionary<Color, SolidBrush> brushCache
          = new Dictionary<Color, SolidBrush>();
        private Dictionary<Color, Pen> penCache
          = new Dictionary<Color, Pen>();

        // Cached array of screen points that is reused over and over
        private List<Point[]> screenPointArrayCache = new List<Point[]>(4);

        private Pen highlightPenPrimary = new Pen(Color.Cyan, 2f);
        private Pen highlightPenSecondary = new Pen(Color.DarkBlue, 2f);

        #region Public Properties

        public Camera Camera
        {
            get { return camera; }
            set { camera = value; }
        }

        public ViewPort ViewPort
        {
            get { return viewPort; }
            set { viewPort = value; }
        }

        public Mesh[] Meshes
        {
            get { return meshes; }
            set
            {
                // Overwrite the previously set Meshes array
                meshes = value;
                // Set the transformed vertices.
                transformed = null;
                // Clearing both forces the next Draw to rebuild them with sizes that fit the new
                // meshes. Changing the vertices or faces inside an existing mesh does not clear
                // them.
                orderedFaces = null;
            }
        }

        private bool fillEnable = true;
        public bool FillEnable
        {
            get { return fillEnable; }
            set { fillEnable = value; }
        }

        private bool lineEnable = true;
        public bool LineEnable
        {
            get { return lineEnable; }
            set { lineEnable = value; }
        }

        private bool drawBackFaces = true;
        public bool DrawBackFaces
        {
            get { return drawBackFaces; }
            set { drawBackFaces = value; }
        }

        private bool shadeBackFaces = true;
        public bool ShadeBackFaces
        {
            get { return shadeBackFaces; }
            set { shadeBackFaces = value; }
        }

        public bool DisplayFrameRenderTime
        {
            get { return displayFrameRenderTime; }
            set { displayFrameRenderTime = value; }
        }

        public bool DisplayFaceNormals
        {
            get { return displayFaceNormals; }
            set { displayFaceNormals = value; }
        }

        public float LineWeight
        {
            get { return lineWeight; }
            set
            {
                lineWeight = value;
                // Change line width of existing cached Pens
                foreach (KeyValuePair<Color, Pen> keyvalue in penCache)
                {
                    // Updating the cached pens keeps every pen at one width. Brushes do not depend
                    // on the weight.
                    keyvalue.Value.Width = lineWeight;
                }
            }
        }

        #endregion Public Properties

        #region Constructor

        public RendererGDI()
        {
            // Create a default rendering environment
            camera = new Camera(-Vector3.UnitZ, Vector3.Empty, Vector3.UnitY);
            // The default camera sits on -Z looking at the origin with +Y up. The window is
            // 100x100 pixels over a view of -10..10 on both axes.
            viewPort = new ViewPort(100, 100, -10, 10, -10, 10);
        }

        #endregion Constructor

        #region Control Methods

        public void SetWindowSize(int width, int height)
        {
            viewPort.WindowWidth = width;
            viewPort.WindowHeight = height;
        }

        public void SetViewSize(float left, float right, float bottom, float top)
        {
            viewPort.ViewLeft = left;
            viewPort.ViewRight = right;
            viewPort.ViewBottom = bottom;
            viewPort.ViewTop = top;
        }

        #endregion Control Methods

        #region Graphics Cache Methods

        private SolidBrush GetBrush(Color color)
        {
            // See if a brush with the desired color has already been created.
            // Retrieve the cached brush if available.
            SolidBrush brush;

            // The cache is keyed only by color. Brushes and pens are kept for the renderer's
            // lifetime and are not disposed here.
            if (!brushCache.TryGetValue(color, out brush))
            {
                // This brush does not already exist, so create it and store it 
                // in the cache
                brush = new SolidBrush(color);
                brushCache.Add(color, brush);
            }

            return brush;
        }

        private Pen GetPen(Color color)
        {
            // See if a pen with the desired color has already been created.
            // Retrieve the cached pen if available.
            Pen pen;

            if (!penCache.TryGetValue(color, out pen))
            {
                // This pen does not already exist, so create it and store it 
                // in the cache
                pen = new Pen(color, this.lineWeight);
                // Bevel joins cut corners off instead of extending a mitre point past the vertex.
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
                penCache.Add(color, pen);
            }

            return pen;
        }


        #endregion Graphics Cache Methods

        #region Projection

        // This is a helper method that turns a *preallocated* Vector4 of world 
        // points 
        // into a Vector4 array of projected screen points
        // Make sure that the viewport has been initialized before calling this method.
        public void Project(Vector4[] worldVerts, ref Vector4[] screenVerts)
        {
            // The parameters worldVerts and screenVerts must be the same length, but if they're
            // not then the method will still work correctly. The Vector4 passed as worldVerts
            // will be used as the source and the extra points in screenVerts will not be changed.

            // Create a projection matrix
            Matrix projMatrix = camera.GetViewMatrix();
            // Apply the projection
            Point windowPoint = Point.Empty;
            // screenVerts must be at least as long as worldVerts, or indexing throws. Only the
            // camera view matrix is applied, with no mesh World. Z and W keep their view-space
            // values, while X and Y are replaced by pixel coordinates.
            for (int index = 0; index < worldVerts.Length; index++)
            {
                // Get the projected point
                ref Vector4 screenVert = ref screenVerts[index];
                screenVert = Vector4.Transform(worldVerts[index], projMatrix);
                // Convert the view coordiantes to window coordinates
                windowPoint = viewPort.ViewToWindow(screenVerts[index].X, screenVerts[index].Y);
                screenVerts[index].X = windowPoint.X;
                screenVerts[index].Y = windowPoint.Y;
            }
        }

        // This is a lazy helper method version that *returns* an array of screen points.
        // To conserve object memory, be judicous about using this method when repetitively
        // projecting the same verts when the vert array has not been changed. In this case,
        // use the other version of this method.
        public Vector4[] Project(Vector4[] verts)
        {
            // Allocates a new array on every call.
            Vector4[] ret = new Vector4[verts.Length];
            Project(verts, ref ret);
            return ret;
        }

        #endregion Projection


        private void InitRenderData()
        {
            // Determines the total nummber of faces
            int faceCount = 0;
            int meshIndex;
            for (meshIndex = 0; meshIndex < meshes.Length; meshIndex++)
            {
                // Meshes must not be null, and every mesh must have Faces and Vertices arrays.
                faceCount += meshes[meshIndex].Faces.Length;
            }

            // Initialize the list of ordered faces
            this.orderedFaces = new FaceInfo[faceCount];

            // Populate the orderedFaces array
            int faceIndex = 0;
            int vertOffset = 0;
            for (meshIndex = 0; meshIndex < meshes.Length; meshIndex++)
            {
                for (int nFace = 0; nFace < meshes[meshIndex].Faces.Length; nFace++)
                {
                    ref FaceInfo fInfo = ref orderedFaces[faceIndex + nFace];
                    // Example: mesh 0 with 8 vertices and 6 faces, then mesh 1 with 4 vertices and
                    // 4 faces. That gives 10 entries, mesh 1's entries get VertOffset 8, and
                    // transformed gets length 12.
                    fInfo = new FaceInfo(meshIndex, nFace, vertOffset);
                }
                faceIndex += meshes[meshIndex].Faces.Length;
                vertOffset += meshes[meshIndex].Vertices.Length;
            }

            // Create the transformed vertices array
            this.transformed = new Vector4[vertOffset];
        }

        // for text rendering
        private Font TextFont
        {
            get
            {
                if (textFont == null)
                {
                    textFont = new Font("Arial", 10, FontStyle.Regular);
                }
                return textFont;
            }
        }

        // Returns a cached point array with pointCount elements, stored at index pointCount-1
        private Point[] GetScreenPointArray(int pointCount)
        {
            // The array for n points lives at index n-1 and is reused across faces and calls, so
            // its contents are overwritten on each use. A pointCount of 0 gives index -1, which
            // throws.
            int index = pointCount - 1;
            int currCount = screenPointArrayCache.Count;

            if (index >= currCount)
            {
                for (int i = currCount; i <= index; i++)
                {
                    screenPointArrayCache.Add(new Point[i + 1]);
                }
            }

            return screenPointArrayCache[index];
        }

        public void DrawPolygonHighlight(Graphics grfx,
          Vector4[] polyVerts, HighlightStyle style)
        {
            // Draw must have run first so that transformed exists. Nothing is drawn unless
            // transformed holds at least as many vertices as polyVerts. Project puts the window
            // positions into an array of its own, so Pick still finds the positions Draw left.
            if (transformed.Length >= polyVerts.Length)
            {
                // No World transform is applied here, so polyVerts must already be in world
                // coordinates.
                Vector4[] projected = Project(polyVerts);

                // Convert the transformed verts into an array of screen points
                Point[] screenPoints = GetScreenPointArray(polyVerts.Length);
                // Fill the array
                for (int i = 0; i < screenPoints.Length; i++)
                {
                    ref Point screenPoint = ref screenPoints[i];
                    screenPoint = new Point((int)projected[i].X, (int)projected[i].Y);
                }

                Pen pen = (style == HighlightStyle.Primary) ? highlightPenPrimary : highlightPenSecondary;
                grfx.DrawPolygon(pen, screenPoints);
            }
        }

        public void Draw(Graphics grfx)
        {
            grfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // This is for measuring frame-rate and can be removed
            long timer1 = System.Diagnostics.Stopwatch.GetTimestamp();

            // If there are no models to be drawn, return
            if (meshes == null)
            {
                return;
            }

            // The arrays are built once and reused every frame until Meshes is set again.
            if (transformed == null || orderedFaces == null)
            {
                InitRenderData();
            }

            // Create a view matrix to a uniform local variable
            Matrix viewMatrix = camera.GetViewMatrix();

            //// DRAWING

            // Transform the vertices
            int curVert = 0;
            // This loop must visit meshes and vertices in the same order as InitRenderData so that
            // VertOffset lines up. World is applied before view.
            for (int m = 0; m < meshes.Length; m++)
            {
                for (int i = 0; i < meshes[m].Vertices.Length; i++)
                {
                    ref Vector4 target = ref transformed[curVert++];
                    target = Vector4.Transform(meshes[m].Vertices[i], meshes[m].World);
                    target = Vector4.Transform(target, viewMatrix);
                }
            }

            // Determine the Z-value order of the faces
            SortFaces();

            // Create a buffer to hold the screen point values only as they're needed
            Point[] screenPoints = GetScreenPointArray(4);

            // Render all of the polygon surfaces
            for (int i = 0; i < orderedFaces.Length; i++)
            {
                // Faces are sorted by ascending average Z and drawn in that order, so later faces
                // paint over earlier ones.
                Mesh mesh = meshes[orderedFaces[i].MeshIndex];
                Face face = mesh.Faces[orderedFaces[i].FaceIndex];

                // Determine  if the face is pointing away from the camera
                bool isBackface = false;
                // The normal is needed only when culling or shading back faces. Otherwise
                // isBackface stays false, and every face gets an outline.
                if (!drawBackFaces || shadeBackFaces)
                {
                    Vector4 tempNormal = Vector4.Transform(face.Normal, mesh.World);
                    Vector3 normal = new Vector3(tempNormal.X, tempNormal.Y, tempNormal.Z);
                    // W is dropped, and TransformNormal applies the view rotation without the
                    // translation.
                    normal = Vector3.TransformNormal(normal, viewMatrix);

                    // The dot product of this face's normal and the camera's normal can
                    // be used to determine if the face is facing towards or away
                    Vector3 cameraLook = -Vector3.UnitZ;
                    float dot = Vector3.Dot(cameraLook, normal);

                    // The camera looks down -Z in view space, so a positive dot means the normal
                    // points away from the viewer. Example: normal (0,0,-1) gives a dot of 1,
                    // which marks a back face.
                    isBackface = dot > 0;
                    // Back-face culled prevents rendering
                    // Will remain as false when backface culling is disabled
                    if (!drawBackFaces)
                    {
                        if (isBackface)
                        {
                            // The face is facing away from the camera and back faces are
                            // configured to not be rendered, so skip this face
                            continue;
                        }
                    }
                }

                // Adjust the size of the screen points array as necessary
                if (screenPoints.Length != face.Indices.Length)
                {
                    // Each face needs an array of exactly its vertex count, because FillPolygon
                    // and DrawPolygon use the whole array.
                    screenPoints = GetScreenPointArray(face.Indices.Length);
                }

                // Fill the screen points array with coordinates
                for (int index = 0; index < screenPoints.Length; index++)
                {
                    Vector4 viewVertex = transformed[orderedFaces[i].VertOffset + face.Indices[index]];
                    ref Point curPoint = ref screenPoints[index];
                    // Convert view coordinates to window coordinates
                    curPoint = viewPort.ViewToWindow(viewVertex.X, viewVertex.Y);
                }

                // Draw the face
                if (fillEnable)
                {
                    Color color = face.FillColor;
                    // Shade the back faces with a custom shading method as an example
                    if (shadeBackFaces)
                    {
                        if (isBackface)
                        {
                            // Create a custom color shading for the back faces
                            color = Color.FromArgb(color.R / 3, color.G / 3, color.B / 3);
                        }
                    }
                    SolidBrush fillBrush = GetBrush(color);
                    grfx.FillPolygon(fillBrush, screenPoints);
                }
                if (lineEnable)
                {
                    // Back faces get no outline, but only when isBackface was computed above.
                    if (!isBackface)
                    {
                        Pen linePen = GetPen(face.LineColor);
                        grfx.DrawPolygon(linePen, screenPoints);
                    }
                }

                if (displayFaceNormals)
                {
                    // Calculate the normal's endpoint
                    Vector4 nBegin = mesh.GetCentroid(face.Indices);
                    // The normal is added in model space before the World transform, so scaling in
                    // World changes the drawn length.
                    Vector4 nEnd = nBegin + face.Normal;

                    // Transform the two normal vertex end points
                    Vector4 normBegin = Vector4.Transform(Vector4.Transform(nBegin, mesh.World), viewMatrix);
                    Vector4 normEnd = Vector4.Transform(Vector4.Transform(nEnd, mesh.World), viewMatrix);

                    // Project the normal endpoint points onto the view window
                    Point windowBegin = viewPort.ViewToWindow(normBegin.X, normBegin.Y);
                    Point windowEnd = viewPort.ViewToWindow(normEnd.X, normEnd.Y);

                    // Draw the normal line
                    Pen linePen = GetPen(Color.Blue);
                    grfx.DrawLine(linePen,
                      windowBegin.X, windowBegin.Y, windowEnd.X, windowEnd.Y);

                }
            }


            // This is for measuring frame-rate and can be removed
            if (displayFrameRenderTime)
            {
                Color tColor = Color.Black;
                long timer2 = System.Diagnostics.Stopwatch.GetTimestamp();
                // Measures only the work in this Draw call, in milliseconds. Example: 0.004 s is 4
                // ms, which shows as 250.0. A zero delta would give infinity.
                float delta = (float)(timer2 - timer1) / System.Diagnostics.Stopwatch.Frequency * 1000f;
                float fps = 1000f / delta;
                // Format the fps value to the desired precision
                string result = string.Format("{0:F1}", fps);
                // Draw the result
                grfx.DrawString(result, this.TextFont, GetBrush(tColor), 10, 10);
            }

        }


        private void SortFaces()
        {
            // Calcuate z-values 
            for (int i = 0; i < orderedFaces.Length; i++)
            {
                // The depth is recomputed every frame from the current view-space Z.
                orderedFaces[i].Depth = CalcFaceAvgZ(orderedFaces[i]);
            }

            // Sort the faces from lowest avg. Z to highest
            Array.Sort(orderedFaces, FaceInfoComparison);
        }

        private int FaceInfoComparison(FaceInfo a, FaceInfo b)
        {
            // This method is used as the delegate for the Array.Sort method
            // that is used by the SortFaces method.
            return a.Depth.CompareTo(b.Depth);
        }

        private float CalcFaceMinZ(FaceInfo info)
        {
            Face face = meshes[info.MeshIndex].Faces[info.FaceIndex];

            float first = transformed[info.VertOffset + face.Indices[0]].Z;
            for (int i = 1; i < face.Indices.Length; i++)
            {
                first = Math.Min(first, transformed[info.VertOffset + face.Indices[i]].Z);
            }

            return first;
        }

        private float CalcFaceAvgZ(FaceInfo info)
        {
            Face face = meshes[info.MeshIndex].Faces[info.FaceIndex];

            float avg = 0;
            for (int i = 0; i < face.Indices.Length; i++)
            {
                avg += transformed[info.VertOffset + face.Indices[i]].Z;
            }

            // A face with no indices divides by zero and yields NaN.
            return avg / face.Indices.Length;
        }

        public HitTestArgs Pick(int screenX, int screenY)
        {
            HitTestArgs htArgs = null;

            /* This method will be used for interactivity when the user clicks
             * on the screen to select an object. The X and Y parameters given
             * to this function represent the clicked point.
             * 
             * A good way to determine if a point lies within a polygon is to
             * use a test that projects an infinite line in the +X direction
             * from the point under test. For each segment of the target 
             * polygon that this line intersects, a "hit" is recorded. If the 
             * total number of hits for the infinite line is an odd number, 
             * the point is inside the polygon. 
             * In the CountHits helper method, the same analogy is used by 
             * projecting an infinite line in the +X direction and determining 
             * if each polygon edge intersects it. In this case, though, the 
             * number of total line intersections is not used, only the number 
             * of intersections that are to the right of the clicked point must 
             * be counted. Only these intersections can have potentially hit the 
             * polygon, so these are the ones that are counted. Other 
             * intersections would occur on a part of the "infinite line" that points 
             * in the -X direction, so the supposed intersection is behind the 
             * camera, which doesn't make sense and can safely be ignored.
            */

            if (orderedFaces != null)
            {
                // Walks from highest Z down, the reverse of drawing order, so the first hit is the
                // face drawn last, on top. It uses positions from the last Draw. Culled back faces
                // are still tested.
                for (int i = orderedFaces.Length - 1; i >= 0; i--)
                {
                    // For each face, run the PointInPolygon method to determine
                    // if the point lies within the face. If it is, create the
                    // HitTestArgs to return.
                    if (PointInPolygon(screenX, screenY, orderedFaces[i]))
                    {
                        Mesh mesh = meshes[orderedFaces[i].MeshIndex];
                        Face face = mesh.Faces[orderedFaces[i].FaceIndex];

                        htArgs = new HitTestArgs(mesh, face, orderedFaces[i].FaceIndex);
                        break;
                    }
                }
            }

            return htArgs;
        }

        private bool PointInPolygon(int x, int y, FaceInfo info)
        {
            /* We will project an infinite line toward +X as described in
             * the Pick method. In this method, only the infinite line needs
             * to be considered. The edges of the polygon will be considered
             * in the CountHits method where the line is tested against
             * each polygon edge.
            */

            // Convert the clicked point back to a view position
            Vector2 clickPos = viewPort.WindowToView(x, y);

            // Count the number of hits for the +X line
            Face face = meshes[info.MeshIndex].Faces[info.FaceIndex];
            int hits = 0;
            for (int i = 0; i < face.Indices.Length; i++)
            {
                // Get the current edge.
                Vector4 v0 = transformed[info.VertOffset + face.Indices[i]];
                // Wraps the last vertex to the first, closing the polygon.
                int next = (i + 1) % face.Indices.Length;
                Vector4 v1 = transformed[info.VertOffset + face.Indices[next]];

                // Only count hits for edges that span the Y before the point
                if ((v0.Y < clickPos.Y && v1.Y > clickPos.Y)
                  || (v0.Y > clickPos.Y && v1.Y < clickPos.Y))
                {
                    // Intersection is found.
                    // deltaY can't be zero because we've already checked that the Y value of
                    // the point spans the line segment

                    // Use linear interpolation to find the X value of the intersection
                    // which should be found using: 
                    // xInter = v0.X + (v0inter / v0v1) * deltaX
                    // where the ratio v0inter/v0v1 can be found by calculating the
                    // ratio of Y distances: (yInter-v0Y)/(v1Y-v0Y)
                    float xInter;
                    float deltaX = v1.X - v0.X;
                    // A near-vertical edge takes v0.X directly instead of dividing by a tiny
                    // deltaX.
                    if (Math.Abs(deltaX) < 0.0001f)
                    {
                        // Special case where deltaX is essentially zero
                        xInter = v0.X;

                    }
                    else
                    {
                        // Normal intersection is found. Calculate intersection X
                        float deltaY = v1.Y - v0.Y;
                        float slope = deltaY / deltaX;
                        // Example: edge (0,0) to (4,2) gives slope 0.5, so click y 1 crosses at x
                        // 2.
                        xInter = ((clickPos.Y - v0.Y) / slope) + v0.X;
                    }

                    if (xInter > clickPos.X)
                    {
                        // Valid intersection - will be to the right of click point
                        hits++;
                    }
                }
            }

            // An odd number of crossings to the right means the point is inside.
            return hits % 2 != 0;
        }

        /// <summary>
        /// Locates a face within meshes and the shared vertex array, plus its depth for sorting. As
        /// a struct it is copied by Array.Sort.
        /// </summary>
        private struct FaceInfo
        {
            public int MeshIndex;
            public int FaceIndex;
            public int VertOffset;
            public float Depth;

            public FaceInfo(int meshIndex, int faceIndex, int vertOffset)
            {
                this.MeshIndex = meshIndex;
                this.FaceIndex = faceIndex;
                this.VertOffset = vertOffset;
                this.Depth = 0f;
            }
        }

        public enum HighlightStyle
        {
            Primary,
            Secondary
        }
    }

    public class HitTestArgs
    {
        private Mesh mesh;
        private Face face;
        private int faceIndex;

        #region Public Properties

        public Mesh Mesh
        {
            get { return mesh; }
        }

        public Face Face
        {
            get { return face; }
        }

        public int FaceIndex
        {
            get { return faceIndex; }
        }

        #endregion Public Properties

        public HitTestArgs(Mesh mesh, Face face, int faceIndex)
        {
            this.mesh = mesh;
            this.face = face;
            this.faceIndex = faceIndex;
        }
    }
}
