/*
 * Converts points between a floating-point view rectangle, whose Y grows upward, and an integer
 * pixel window, whose Y grows downward. Each rectangle is stored as its edges; width and height
 * are computed from them, and their setters move only the right or bottom (or top) edge.
 * ViewToWindow and WindowToView build the same scale and offsets, so each undoes the other apart
 * from truncation to whole pixels.
 */
using System.Drawing;

namespace BridaLor.Graphics3D
{
    public class ViewPort
    {
        private int windowLeft;
        private int windowRight;
        private int windowTop;
        private int windowBottom;
        private float viewLeft;
        private float viewRight;
        private float viewBottom;
        private float viewTop;

        #region Public Properties

        public int WindowLeft
        {
            get { return windowLeft; }
            set { windowLeft = value; }
        }

        public int WindowRight
        {
            get { return windowRight; }
            set { windowRight = value; }
        }

        /// <summary>
        /// Setting the width keeps windowLeft and moves windowRight, so setting WindowX afterwards
        /// changes the width.
        /// </summary>
        public int WindowWidth
        {
            get { return windowRight - windowLeft; }
            set { windowRight = windowLeft + value; }
        }

        public int WindowTop
        {
            get { return windowTop; }
            set { windowTop = value; }
        }

        public int WindowBottom
        {
            get { return windowBottom; }
            set { windowBottom = value; }
        }

        public int WindowHeight
        {
            get { return windowBottom - windowTop; }
            set { windowBottom = windowTop + value; }
        }

        /// <summary>
        /// WindowX and WindowY are the left and top edges under other names.
        /// </summary>
        public int WindowX
        {
            get { return windowLeft; }
            set { windowLeft = value; }
        }

        public int WindowY
        {
            get { return windowTop; }
            set { windowTop = value; }
        }

        public float ViewLeft
        {
            get { return viewLeft; }
            set { viewLeft = value; }
        }

        public float ViewRight
        {
            get { return viewRight; }
            set { viewRight = value; }
        }

        public float ViewWidth
        {
            get { return viewRight - ViewLeft; }
            set { viewRight = viewLeft + value; }
        }

        public float ViewBottom
        {
            get { return viewBottom; }
            set { viewBottom = value; }
        }

        public float ViewTop
        {
            get { return viewTop; }
            set { viewTop = value; }
        }

        public float ViewHeight
        {
            get { return viewTop - viewBottom; }
            set { viewTop = viewBottom + value;  }
        }

        /// <summary>
        /// ViewX is the left edge and ViewY the bottom edge, since view Y grows upward.
        /// </summary>
        public float ViewX
        {
            get { return viewLeft; }
            set { viewLeft = value; }
        }

        public float ViewY
        {
            get { return viewBottom; }
            set { viewBottom = value; }
        }

        #endregion Public Properties

        /// <summary>
        /// Window left and top stay zero here, so the window spans 0 to width by 0 to height.
        /// </summary>
        public ViewPort(int width, int height, float left, float right,
      float bottom, float top)
        {
            this.WindowWidth = width;
            this.WindowHeight = height;
            viewLeft = left;
            viewRight = right;
            viewBottom = bottom;
            viewTop = top;
        }

        /// <summary>
        /// With RendererGDI's default 100 by 100 window and -10 to 10 view, xScale is 100 / 20 = 5,
        /// yScale is -5 and both offsets are 50, so view (2, 4) maps to window (60, 30). The
        /// offsets use only the window, so view (0, 0) always lands on the window centre whatever
        /// the view edges are.
        /// </summary>
        public System.Drawing.Point ViewToWindow(float viewX, float viewY)
        {
            // Effectively the same as the Matrix-based approach in the book but
            // specific to the viewport.
            // Calculate the appropriate scale transform
            float xScale = this.WindowWidth / this.ViewWidth;
            // negative because the windows coords are upside down
            float yScale = -(this.WindowHeight / this.ViewHeight);
            // Calculate the appropriate offset
            float xOffset = this.WindowWidth / 2 + this.WindowX;
            // WindowHeight / 2 is integer division, so a height of 101 gives an offset of 50.
            float yOffset = this.WindowHeight / 2 + this.WindowY;

            // Create the new point for the window coordinates
            int windowX = (int)(viewX * xScale + xOffset);
            // The cast truncates toward zero, so 30.9 becomes 30 and -0.5 becomes 0.
            int windowY = (int)(viewY * yScale + yOffset);

            // return the result
            return new System.Drawing.Point(windowX, windowY);
        }

        /// <summary>
        /// Divides by the same scales after removing the same offsets: window (60, 30) gives ((60 -
        /// 50) / 5, (30 - 50) / -5) = (2, 4).
        /// </summary>
        public Vector2 WindowToView(int windowX, int windowY)
        {
            // Effectively the inverse of the method abov
            // (but specific to the viewport)
            // Calculate the appropriate scale transform
            float xScale = this.WindowWidth / this.ViewWidth;
            // negative because the windows coords are upside down
            float yScale = -(this.WindowHeight / this.ViewHeight);
            // Calculate the appropriate offset
            float xOffset = this.WindowWidth / 2 + this.WindowX;
            float yOffset = this.WindowHeight / 2 + this.WindowY;

            // Create the new View Vector from the window coordinates
            float viewX = (windowX - xOffset) / xScale;
            float viewY = (windowY - yOffset) / yScale;

            // return the result
            return new Vector2(viewX, viewY);
        }

    }
}
