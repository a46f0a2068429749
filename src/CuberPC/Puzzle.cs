using BridaLor.Graphics3D;
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

namespace BridaLor.CuberPC {
    // The size and shape of the cubes that comprise the puzzle.
    internal class Puzzle {
        // Assumed coordinate system using the right-hand rule:
        // -Z in, +Z out 
        // +Y up, -Y down 
        // -X to the left, +X to the right

        public enum PuzzleFaceMode {
            Default,       // Only the internal cube faces removed
            HalfSpace,     // Only the faces on the negative sides of the puzzle kept
            NoCorners,     // Same as Default, but the corner cubes (three outer faces) are emptied
            NoEdges,       // Same as Default, but the edge cubes (two outer faces) are emptied
            NoCenters      // Same as Default, but the center cubes (one outer face) are emptied
        }

        PuzzleFaceMode puzzleMode = PuzzleFaceMode.Default;
        int sizeX;
        int sizeY;
        int sizeZ;
        Mesh[] lastMeshes;
        Vector4 lastRotationLayerNormal;
        List<PuzzleCube> cubes = new List<PuzzleCube>();

        float cubeSize = 5.0f;
        static readonly Vector4[] FaceNormals = new Vector4[] { Vector4.UnitX, -Vector4.UnitX, Vector4.UnitY, -Vector4.UnitY, Vector4.UnitZ, -Vector4.UnitZ };
        static readonly Color[] FaceColors = new Color[6];

        List<PuzzleCube> rotationLayer = new List<PuzzleCube>();
        List<PuzzleCube> tempAdjacentLayer = new List<PuzzleCube>();

        public PuzzleFaceMode PuzzleMode {
            get { return puzzleMode; }
        }

        public int SizeX {
            get { return sizeX; }
        }

        public int SizeY {
            get { return sizeY; }
        }

        public int SizeZ {
            get { return sizeZ; }
        }

        public bool IsOddSized {
            get {
                // True whenever any two side lengths differ, e.g. 3x3x4; equal sizes never need
                // the layer-balance checks in SetRotationLayer.
                return sizeX != sizeY || sizeX != sizeZ;
            }
        }

        public bool IsRotationLimited {
            get {
                // True when the sizes differ in parity, e.g. 3x3x4 gives (3-4)%2 = -1, which is
                // nonzero; then some layers are not square and can only take half turns.
                return (sizeX - sizeY) % 2 != 0 || (sizeX - sizeZ) % 2 != 0;
            } 
        }

        public Puzzle(int sizeX, int sizeY, int sizeZ) : this(sizeX, sizeY, sizeZ, PuzzleFaceMode.Default) {

        }

        public Puzzle(int sizeX, int sizeY, int sizeZ, PuzzleFaceMode mode) {
            this.sizeX = sizeX;
            this.sizeY = sizeY;
            this.sizeZ = sizeZ;
            this.puzzleMode = mode;

            float puzzleWidth = sizeX * cubeSize;
            float puzzleHeight = sizeY * cubeSize;
            float puzzleDepth = sizeZ * cubeSize;

            float startingX = -puzzleWidth / 2;
            float startingY = -puzzleHeight / 2;
            float startingZ = -puzzleDepth / 2;

            for (int x = 0; x < sizeX; x++) {
                for (int y = 0; y < sizeY; y++) {
                    for (int z = 0; z < sizeZ; z++) {
                        // Only shell positions get a cube; a 3x3x3 gets 26 cubes, because the
                        // hidden middle one is never built and never drawn or turned.
                        if (x == 0 || x == sizeX - 1 ||
                            y == 0 || y == sizeY - 1 ||
                            z == 0 || z == sizeZ - 1) {

                            // Positions are the low corner of each cell; PuzzleCube shifts by half
                            // a cube, so for sizeX = 3 the centres land at -5, 0 and 5.
                            float posX = startingX + x * cubeSize;
                            float posY = startingY + y * cubeSize;
                            float posZ = startingZ + z * cubeSize;

                            PuzzleCube c = new PuzzleCube(posX, posY, posZ, cubeSize);
                            cubes.Add(c);

                            // Faces are kept by comparing against the outer puzzle extents, so
                            // this must run after the cube has been moved into place.
                            c.RemoveInteriorFaces(puzzleWidth, puzzleHeight, puzzleDepth, mode);
                        }
                    }
                }
            }
        }

        public Mesh[] GetMeshes() {
            // The array is built once and cached; cube meshes are swapped only in the constructor,
            // so the cached references remain valid.
            if (lastMeshes == null) {
                lastMeshes = new Mesh[cubes.Count];
                for (int i = 0; i < cubes.Count; i++) {
                    lastMeshes[i] = cubes[i].CubeMesh;
                }
            }

            return lastMeshes;
        }

        public int ClearRotationLayer() {
            int cubeCount = rotationLayer.Count;

            // Resets each selected cube's display transform so that a cancelled or finished spin
            // no longer shows on screen.
            for (int i = 0; i < rotationLayer.Count; i++) {
                rotationLayer[i].Selected = false;
                rotationLayer[i].CubeMesh.World = Matrix.Identity();
            }

            rotationLayer.Clear();

            return cubeCount;
        }

        public bool HasValidRotationLayer {
            get {
                return rotationLayer.Count > 0;
            }
        }

        public float SetRotationLayer(Vector4 layerNormal, Vector4 layerPoint) {
            float maxRotationAngle = (float)Math.PI / 2.0f;

            // Clear the current rotational layer, if any
            ClearRotationLayer();
            // Stored so that SetRotationDisplay and RotateCurrentLayer spin about the same axis
            // that picked the layer.
            lastRotationLayerNormal = layerNormal;

            // Create a plane based on the layer normal and passing through the supplied point (which is typically the cube centroid)
            Plane p = new Plane(layerNormal.X, layerNormal.Y, layerNormal.Z, layerPoint.X, layerPoint.Y, layerPoint.Z);

            // Find all the cubes that are cut by this plane.
            int addCount = 0;
            // A cube belongs to the layer only when the plane passes through it; a plane lying
            // exactly on a cube boundary therefore selects nothing.
            for (int i = 0; i < cubes.Count; i++) {
                if (IsCubeOnPlane(cubes[i], p)) {
                    rotationLayer.Add(cubes[i]);
                    cubes[i].Selected = true;
                    addCount++;
                }
            }

            // Check to see if the layer is unbalanced
            if (IsOddSized) {
                // With mixed parity, a layer whose two sides differ in parity (e.g. 3x4) maps onto
                // itself only after a half turn.
                if (IsRotationLimited) {
                    int layerWidth;
                    int layerHeight;
                    GetLayerDimensions(rotationLayer, out layerWidth, out layerHeight);
                    // Uses the truncated remainder, so a negative difference such as -1 still
                    // counts as odd.
                    if ((layerWidth - layerHeight) % 2 != 0) {
                        // Unbalanced layer; only half turns are possible
                        maxRotationAngle = (float)Math.PI;
                    }
                }
                else {
                    Vector3 layerNormalV3 = new Vector3(layerNormal.X, layerNormal.Y, layerNormal.Z);
                    bool isBalanced = CheckBalancedLayer(rotationLayer, layerNormalV3);
                    if (!isBalanced) {
                        // Find the layer next to this one (the "tail").
                        // If the tail is balanced, it rotates together with this layer; otherwise the layer is dropped.
                        Vector3 layerPointV3 = new Vector3(layerPoint.X, layerPoint.Y, layerPoint.Z);
                        // Because we can approach from the front or the back, we need to see where the origin is relative to the plane.
                        Vector3 offsetDirection = p.IsPointInFront(0.0f, 0.0f, 0.0f) ?
                            layerNormalV3 :
                            -layerNormalV3;
                        Vector3 tailPoint = layerPointV3 + Vector3.Scale(offsetDirection, cubeSize);
                        Plane tailPlane = new Plane(layerNormalV3, tailPoint);
                        // Collect the tail layer
                        for (int i = 0; i < cubes.Count; i++) {
                            if (IsCubeOnPlane(cubes[i], tailPlane)) {
                                tempAdjacentLayer.Add(cubes[i]);
                            }
                        }

                        // If the tail is missing or also unbalanced, the whole selection is
                        // cleared and HasValidRotationLayer turns false.
                        if (tempAdjacentLayer.Count > 0 && CheckBalancedLayer(tempAdjacentLayer, layerNormalV3)) {
                            for (int i = 0; i < tempAdjacentLayer.Count; i++) {
                                rotationLayer.Add(tempAdjacentLayer[i]);
                                tempAdjacentLayer[i].Selected = true;
                                addCount++;
                            }
                        }
                        else {
                            ClearRotationLayer();
                        }
                        tempAdjacentLayer.Clear();
                    }
                    else {
                        // What we have currently is balanced, let's see if we can find an unbalanced layer that stacks behind the initial layer
                        Vector3 layerPointV3 = new Vector3(layerPoint.X, layerPoint.Y, layerPoint.Z);
                        // Because we can approach from the front or the back, we need to see where the origin is relative to the plane.
                        Vector3 offsetDirection = p.IsPointInFront(0.0f, 0.0f, 0.0f) ?
                            -layerNormalV3 :
                            layerNormalV3;
                        Vector3 tailPoint = layerPointV3 + Vector3.Scale(offsetDirection, cubeSize);
                        Plane tailPlane = new Plane(layerNormalV3, tailPoint);
                        // Collect the layer behind the existing layer
                        for (int i = 0; i < cubes.Count; i++) {
                            if (IsCubeOnPlane(cubes[i], tailPlane)) {
                                tempAdjacentLayer.Add(cubes[i]);
                            }
                        }
                        // An unbalanced layer behind the current layer has to rotate together with it
                        if (tempAdjacentLayer.Count > 0 && !CheckBalancedLayer(tempAdjacentLayer, layerNormalV3)) {
                            for (int i = 0; i < tempAdjacentLayer.Count; i++) {
                                rotationLayer.Add(tempAdjacentLayer[i]);
                                tempAdjacentLayer[i].Selected = true;
                                addCount++;
                            }
                        }
                        tempAdjacentLayer.Clear();
                    }
                }
            }



            // Either pi/2 or pi; callers multiply this by a whole number of steps to get the turn
            // angle.
            return maxRotationAngle;
        }

        // Used to find the cubes in a rotational layer
        bool IsCubeOnPlane(PuzzleCube cube, Plane plane) {
            // A vertex exactly on the plane counts as behind it; a cube touching the plane only at
            // a face is not selected.
            bool isFront = false;
            bool isBack = false;
            bool partiallyFilledLayer = false;

            foreach (Vector4 vertex in cube.CubeMesh.Vertices) {
                bool isInFront = plane.IsPointInFront(vertex.X, vertex.Y, vertex.Z);
                isFront |= isInFront;
                isBack |= !isInFront;

                // The cube is cut by the plane when it has vertices on both sides
                if (isFront && isBack) {
                    partiallyFilledLayer = true;
                    break;
                }
            }

            return partiallyFilledLayer;
        }

        // Calculates width & height of a layer as a factor of cubeSize based on min/max x, y, z of the cube centroids.
        void GetLayerDimensions(List<PuzzleCube> layerCubes, out int width, out int height) {
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            float minZ = float.MaxValue;
            float maxZ = float.MinValue;

            for (int c = 0; c < layerCubes.Count; c++) {
                Vector4 centroid = layerCubes[c].CubeMesh.GetCentroid();
                if (centroid.X < minX) {
                    minX = centroid.X;
                }
                if (centroid.X > maxX) {
                    maxX = centroid.X;
                }
                if (centroid.Y < minY) {
                    minY = centroid.Y;
                }
                if (centroid.Y > maxY) {
                    maxY = centroid.Y;
                }
                if (centroid.Z < minZ) {
                    minZ = centroid.Z;
                }
                if (centroid.Z > maxZ) {
                    maxZ = centroid.Z;
                }
            }
            // Spans are counted in whole cubes; truncation means rounding noise just under a full
            // multiple loses one cube, which RoundVertex helps avoid.
            int xCount = (int)((maxX - minX) / cubeSize);
            int yCount = (int)((maxY - minY) / cubeSize);
            int zCount = (int)((maxZ - minZ) / cubeSize);

            // Because we don't know the rotation direction in relation to the puzzle sides/XYZ anymore, recalculation is needed
            width = xCount == 0 ? yCount + 1 : xCount + 1;
            height = zCount == 0 ? yCount + 1 : zCount + 1;
        }

        bool CheckBalancedLayer(List<PuzzleCube> layerCubes, Vector3 layerNormal) {
            int checkValue = 0;

            // Two planes through the origin, perpendicular to the layer, split it into four quadrants.
            // The layer is balanced when it has cubes in all four quadrants.
            Vector3 extendLeft = Vector3.ShiftLeft(layerNormal);
            // Shifting the components twice gives the third axis, so the two planes are
            // perpendicular to each other and to the normal.
            Vector3 extendRight = Vector3.ShiftLeft(extendLeft);
            Plane pn = new Plane(extendLeft, Vector3.Zero);
            Plane qn = new Plane(extendRight, Vector3.Zero);

            for (int i = 0; i < layerCubes.Count; i++) {
                Vector4 p = layerCubes[i].CubeMesh.GetCentroid();
                // Centroids lying on a dividing plane count as behind it, so a centre column is
                // always grouped on one side.
                bool pt = pn.IsPointInFront(p.X, p.Y, p.Z);
                bool qt = qn.IsPointInFront(p.X, p.Y, p.Z);
                if (pt && qt == true) {
                    checkValue |= 0b0001;
                }
                else if (pt == true && qt == false) {
                    checkValue |= 0b0010;
                }
                else if (pt == false && qt == true) {
                    checkValue |= 0b0100;
                }
                else if (pt == false && qt == false) {
                    checkValue |= 0b1000;
                }
            }

            // Each bit marks one occupied quadrant; all four bits are needed for a balanced layer.
            return checkValue == 0b1111;
        }

        // Called on each update to spin the puzzle after a rotation layer has been selected
        public void SetRotationDisplay(float angle) {
            Vector4 normal = lastRotationLayerNormal;

            // Build a matrix to spin the currently selected layer
            Matrix spinTransform = Matrix.Rotate(normal.X, normal.Y, normal.Z, angle);

            // Project all the cubes in the layer through this transform.
            for (int i = 0; i < rotationLayer.Count; i++) {
                // Only the display matrix is set; vertices stay unchanged until RotateCurrentLayer
                // commits the turn.
                rotationLayer[i].CubeMesh.World = spinTransform;
            }
        }

        // Called when the selected rotation layer is being spun to lock in the new state at once
        public void RotateCurrentLayer(float angle) {
            Vector4 normal = lastRotationLayerNormal;

            // Build a matrix to spin the currently selected layer
            Matrix spinTransform = Matrix.Rotate(normal.X, normal.Y, normal.Z, angle);

            // Project all the cubes in the layer through this transform.
            for (int i = 0; i < rotationLayer.Count; i++) {
                for (int v = 0; v < rotationLayer[i].CubeMesh.Vertices.Length; v++) {
                    Vector4 transformed = Vector4.Transform(rotationLayer[i].CubeMesh.Vertices[v], spinTransform);
                    // Rounding to 5 decimals keeps positions and normals exact over repeated
                    // turns, which the plane tests and the normal equality in CheckSolved depend
                    // on.
                    rotationLayer[i].CubeMesh.Vertices[v] = RoundVertex(transformed);
                }
                for (int f = 0; f < rotationLayer[i].CubeMesh.Faces.Length; f++) {
                    Vector4 transformedFace = Vector4.Transform(rotationLayer[i].CubeMesh.Faces[f].Normal, spinTransform);
                    // Normals turn with the same matrix so that CheckSolved can match them against
                    // the axis unit vectors.
                    rotationLayer[i].CubeMesh.Faces[f].Normal = RoundVertex(transformedFace);
                }
            }
        }

        Vector4 RoundVertex(Vector4 vertex) {
            return new Vector4(
                (float)Math.Round(vertex.X, 5), 
                (float)Math.Round(vertex.Y, 5), 
                (float)Math.Round(vertex.Z, 5), 
                (float)Math.Round(vertex.W, 5));
        }

        // Called to scramble the puzzle a few times after its first loaded, selecting rotation layers and spinning them.
        public void ScramblePuzzle(int moveCount) {
            Random r = new Random();

            for (int i = 0; i < moveCount; i++) {
                // Choose some random cube
                int randomCubeIndex = r.Next(cubes.Count);
                PuzzleCube c = cubes[randomCubeIndex];

                // Cubes emptied by a NoCorners, NoEdges or NoCenters mode have no faces; those
                // picks use up a move without turning anything.
                if (c.CubeMesh.Faces.Length != 0) {
                    // On that random cube, choose one of its faces - index represents the axis
                    int randomFaceIndex = r.Next(c.CubeMesh.Faces.Length);

                    Face f = c.CubeMesh.Faces[randomFaceIndex];
                    // Based on the face normal, get one of its adjacent cubes on a random side.  
                    Vector4 faceNormal = f.Normal;
                    Vector4 adjacentNormal = r.Next(2) == 0 ?
                        Vector4.ShiftLeft(faceNormal) :
                        Vector4.ShiftRight(faceNormal);
                    // Crossing a face normal with a shifted axis gives a turn axis that is
                    // perpendicular to the face.
                    Vector4 perpendicularNormal = Vector4.Cross(faceNormal, adjacentNormal);
                    perpendicularNormal.Normalize();

                    // The layer plane goes through the face centre, which lies at a cube's
                    // mid-depth along the turn axis and so cuts a single slice.
                    Vector4 faceCentroid = c.CubeMesh.GetCentroid(f.Indices);

                    // Build the layer to rotate
                    float maxRotationAngle = SetRotationLayer(perpendicularNormal, faceCentroid);

                    // Quarter-turn layers get 1 or 2 quarter turns; half-turn layers get one half turn
                    int magnitude = maxRotationAngle < Math.PI ? r.Next(2) + 1 : 1;
                    // Pick a spin direction, -1 or 1
                    if (r.Next(2) == 1) {
                        magnitude *= -1;
                    }
                    float angle = magnitude * maxRotationAngle;

                    // Rotate this way
                    RotateCurrentLayer(angle);
                }
            }

            // Leaves no layer selected and resets display transforms after scrambling.
            ClearRotationLayer();
        }

        public bool CheckSolved() {
            // Reset FaceColor array
            for (int i = 0; i < FaceColors.Length; i++) {
                // A default Color is empty, and empty marks an axis whose colour has not been seen
                // yet.
                FaceColors[i] = new Color();
            }

            // Check all 6 faces
            for(int side = 0; side < FaceNormals.Length; side++) {
                // Check every cube
                for(int cubeIndex = 0; cubeIndex < cubes.Count; cubeIndex++) {
                    PuzzleCube c = cubes[cubeIndex];
                    for(int f = 0; f < c.CubeMesh.Faces.Length; f++) {
                        // See if the face normals match
                        if (c.CubeMesh.Faces[f].Normal == FaceNormals[side]) {
                            // If we haven't written the color yet, write it
                            if (FaceColors[side].IsEmpty) {
                                FaceColors[side] = c.CubeMesh.Faces[f].FillColor;
                                // The break moves on to the next cube; each cube has at most one
                                // face per outward direction.
                                break;
                            }
                            // If it matches the already discovered color, move onto the next cube
                            else if (c.CubeMesh.Faces[f].FillColor == FaceColors[side]) {
                                break;
                            }
                            // If not but the normals do, we have cubes that don't match and the puzzle's not solved
                            else {
                                return false;
                            }
                        }
                    }
                }
            }

            // Check all the colors against each other
            for(int x = 0; x < FaceColors.Length - 1; x++) {
                for(int y = x + 1; y < FaceColors.Length; y++) {
                    // Two sides with the same colour mean pieces from different sides were
                    // swapped; an axis with no faces stays empty and is skipped.
                    if (FaceColors[x] == FaceColors[y] && !FaceColors[x].IsEmpty) {
                        return false;
                    }
                }
            }

            return true;
        }

        class PuzzleCube {
            // A small cube representing a piece of a larger puzzle on a GUI screen

            Mesh cubeMesh;
            Matrix transform = Matrix.Identity();
            bool selected = false;

            public Mesh CubeMesh {
                get { return cubeMesh; }
            }

            public Matrix Transform {
                get { return transform; }
                set { transform = value; }
            }

            public bool Selected {
                get { return selected; }
                set { selected = value; }
            }

            public PuzzleCube(float posX, float posY, float posZ, float size) {
                // The cube is created centered around the origin.
                this.cubeMesh = Mesh.CreateCube(size);

                for (int i = 0; i < cubeMesh.Faces.Length; i++) {
                    // Colours are assigned by face index, which follows the face order that
                    // Mesh.CreateCube produces.
                    cubeMesh.Faces[i].FillColor = GetFaceColor(i);
                }

                float radius = size / 2.0f;

                // Shift the cube by half its width so its corner lies at the given X, Y, Z position.
                cubeMesh.Transform(Matrix.Translate(posX + radius, posY + radius, posZ + radius));
            }

            Color GetFaceColor(int faceIndex) {
                Color result = Color.Magenta;
                switch (faceIndex) {
                    case 0:
                        result = Color.Yellow;
                        break;
                    case 1:
                        result = Color.White;
                        break;
                    case 2:
                        result = Color.Blue;
                        break;
                    case 3:
                        result = Color.Green;
                        break;
                    case 4:
                        result = Color.Red;
                        break;
                    case 5:
                        result = Color.Orange;
                        break;
                    default:
                        break;
                }
                return result;
            }

            // RemoveInteriorFaces, which is called by the puzzle constructor.
            public void RemoveInteriorFaces(float sizeX, float sizeY, float sizeZ, PuzzleFaceMode mode) {
                float halfWidth = sizeX / 2.0f;
                float halfHeight = sizeY / 2.0f;
                float halfDepth = sizeZ / 2.0f;

                ArrayList faces = new ArrayList();
                for (int f = 0; f < cubeMesh.Faces.Length; f++) {
                    Vector4 centroid = cubeMesh.GetCentroid(cubeMesh.Faces[f].Indices);

                    switch (mode) {
                        case PuzzleFaceMode.Default:
                        default: {
                                // Keep only the faces on the outside of the puzzle
                                if (Math.Abs(centroid.X) == halfWidth || 
                                    Math.Abs(centroid.Y) == halfHeight || 
                                    Math.Abs(centroid.Z) == halfDepth) {
                                    faces.Add(cubeMesh.Faces[f]);
                                }
                                break;
                            }

                        case PuzzleFaceMode.HalfSpace: {
                                // Keeps only faces on the -X, -Y and -Z sides of the puzzle.
                                if (centroid.X == -halfWidth || 
                                    centroid.Y == -halfHeight || 
                                    centroid.Z == -halfDepth) {
                                    faces.Add(cubeMesh.Faces[f]);
                                }
                                break;
                            }
                    }
                }
                // Corner cubes have three outer faces
                if (mode == PuzzleFaceMode.NoCorners && faces.Count == 3) {
                    faces.Clear();
                }
                // Edge cubes have two outer faces
                if (mode == PuzzleFaceMode.NoEdges && faces.Count == 2) {
                    faces.Clear();
                }
                // Center cubes have one outer face
                if (mode == PuzzleFaceMode.NoCenters && faces.Count == 1) {
                    faces.Clear();
                }


                Face[] remaining = (Face[])faces.ToArray(typeof(Face));
                // A new mesh replaces the old one; GetMeshes must not be called before this has
                // run.
                cubeMesh = new Mesh(cubeMesh.Vertices, remaining);
            }
        }
    }
}
