using BridaLor.Graphics3D;
using Xunit;

namespace BridaLor.CuberPC.Tests
{
    public class PuzzleTests
    {
        [Fact]
        public void NewPuzzleIsSolved()
        {
            Assert.True(new Puzzle(3, 3, 3).CheckSolved());
        }
    }
}
