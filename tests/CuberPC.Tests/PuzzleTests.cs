/*
 * Checks the puzzle model: which cubes are built, which layer a picked axis and point select and
 * how far that layer may turn, how turns affect the solved check, which stickers each face mode
 * keeps, and that a scramble keeps every colour. A turn starts with SetRotationLayer, which
 * returns the smallest allowed angle, and then goes on with RotateCurrentLayer or
 * ClearRotationLayer.
 */
using System;
using System.Drawing;
using System.Linq;
using BridaLor.Graphics3D;
using Xunit;

namespace BridaLor.CuberPC.Tests
{
    /// <summary>
    /// The rules of the puzzle that the layer turns, scrambles and wins rest on.
    /// </summary>
    public class PuzzleTests
    {
        const float Quarter = (float)Math.PI / 2;

        static Vector4 Point(float x, float y, float z)
        {
            // W 1 marks a position rather than a direction.
            return new Vector4(x, y, z, 1);
        }

        static int FaceCount(Puzzle puzzle)
        {
            return puzzle.GetMeshes().Sum(m => m.Faces.Length);
        }

        [Fact]
        public void OnlyTheShellIsBuilt()
        {
            // Only cubes on the surface are built: 27 - 1 = 26 and 125 - 27 = 98, and a 2x2x4 has
            // no inner cube, so all 16 count.
            Assert.Equal(26, new Puzzle(3, 3, 3).GetMeshes().Length);
            Assert.Equal(98, new Puzzle(5, 5, 5).GetMeshes().Length);
            Assert.Equal(16, new Puzzle(2, 2, 4).GetMeshes().Length);
        }

        [Fact]
        public void AQuarterTurnUnsolvesAndItsInverseSolves()
        {
            Puzzle puzzle = new Puzzle(3, 3, 3);
            Assert.Equal(Quarter, puzzle.SetRotationLayer(Vector4.UnitX, Point(5, 0, 0)));
            // ClearRotationLayer returns how many cubes the layer held, 9 for one side of a 3x3x3.
            Assert.Equal(9, puzzle.ClearRotationLayer());

            puzzle.SetRotationLayer(Vector4.UnitX, Point(5, 0, 0));
            puzzle.RotateCurrentLayer(Quarter);
            Assert.False(puzzle.CheckSolved());
            // The layer is chosen again before the inverse turn, and turning it back by minus a
            // quarter restores the solved state.
            puzzle.SetRotationLayer(Vector4.UnitX, Point(5, 0, 0));
            puzzle.RotateCurrentLayer(-Quarter);
            Assert.True(puzzle.CheckSolved());
        }

        [Fact]
        public void LayersThatAreNotSquareTakeOnlyHalfTurns()
        {
            Puzzle puzzle = new Puzzle(2, 2, 3);
            Assert.True(puzzle.IsRotationLimited);
            // An x layer of the 2x2x3 is 2 by 3, so it can only make a half turn, while a z layer
            // is 2 by 2 and takes a quarter turn.
            Assert.Equal(2 * Quarter, puzzle.SetRotationLayer(Vector4.UnitX, Point(2.5f, 0, 0)));
            Assert.Equal(Quarter, puzzle.SetRotationLayer(Vector4.UnitZ, Point(0, 0, 5)));
        }

        [Fact]
        public void AnUnbalancedLayerTakesItsBalancedNeighbour()
        {
            // A quarter turn of a long side reshapes the 2x2x4, after which an end layer holds
            // only two cubes on one side of the axis.
            Puzzle puzzle = new Puzzle(2, 2, 4);
            // The 2x2x4 is not limited, although its long layers are not square.
            Assert.False(puzzle.IsRotationLimited);
            puzzle.SetRotationLayer(Vector4.UnitX, Point(2.5f, 0, 0));
            puzzle.RotateCurrentLayer(Quarter);

            Assert.Equal(Quarter, puzzle.SetRotationLayer(Vector4.UnitZ, Point(-2.5f, 0, 7.5f)));
            // The 8 counted are the end layer's two cubes and its neighbour's six, which turn
            // together.
            Assert.Equal(2 + 6, puzzle.ClearRotationLayer());
        }

        [Fact]
        public void FaceModesKeepTheFacesTheyName()
        {
            Assert.Equal(54, FaceCount(new Puzzle(3, 3, 3)));
            // A 3x3x3 shows 54 stickers: each of the 8 corners carries 3, each of the 12 edges 2
            // and each of the 6 centres 1.
            Assert.Equal(54 - 8 * 3, FaceCount(new Puzzle(3, 3, 3, Puzzle.PuzzleFaceMode.NoCorners)));
            Assert.Equal(54 - 12 * 2, FaceCount(new Puzzle(3, 3, 3, Puzzle.PuzzleFaceMode.NoEdges)));
            Assert.Equal(54 - 6, FaceCount(new Puzzle(3, 3, 3, Puzzle.PuzzleFaceMode.NoCenters)));

            Puzzle half = new Puzzle(3, 3, 3, Puzzle.PuzzleFaceMode.HalfSpace);
            Assert.Equal(27, FaceCount(half));
            // HalfSpace keeps only the sides facing -X, -Y and -Z, whose normals sum to -1, which
            // is three sides of 9 stickers, and such a puzzle counts as solved from the start.
            Assert.All(half.GetMeshes().SelectMany(m => m.Faces), f => Assert.True(f.Normal.X + f.Normal.Y + f.Normal.Z < 0));
            Assert.True(half.CheckSolved());
        }

        [Fact]
        public void AScrambleKeepsEveryStickerColour()
        {
            Puzzle puzzle = new Puzzle(3, 3, 3);
            puzzle.ScramblePuzzle(30);
            // A scramble ends with no layer selected.
            Assert.False(puzzle.HasValidRotationLayer);
            var counts = puzzle.GetMeshes().SelectMany(m => m.Faces).GroupBy(f => f.FillColor).ToDictionary(g => g.Key, g => g.Count());
            Assert.Equal(6, counts.Count);
            // Turns move stickers but never recolour them, so each of the six colours still
            // appears 9 times.
            Assert.All(new[] { Color.Yellow, Color.White, Color.Blue, Color.Green, Color.Red, Color.Orange }, c => Assert.Equal(9, counts[c]));
        }
    }
}
