/*
 * Holds a private string of letters, punctuation and digits, plus an empty constructor.
 */
namespace BridaLor.Graphics3D
{
	public class VectorFont
	{
		private const string CharIndex = "ABCDEFGHIJKLMNOPQRSTUVWXYZ.,;:-/?!*+='\"|0123456789";

		public VectorFont()
		{
		}
	}
}
