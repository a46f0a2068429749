/*
 * Keeps a camera as a position, a target and an up vector, and turns them into a view matrix. The
 * forward, right and up axes are recomputed on every read, so changing Position, Target or Up, or
 * calling Transform, is reflected in the next GetViewMatrix call. SaveState and RestoreState
 * round-trip the three vectors through the read-only CameraState struct.
 */
using System;

namespace BridaLor.Graphics3D {
    public class Camera { // Used to grab position, target, up
        private Vector3 position;
        private Vector3 target;
        private Vector3 up;

        public Vector3 Position { get => position; set => position = value; }
        public Vector3 Target { get => target; set => target = value; }
        public Vector3 Up { get => up; set => up = value; }

        public Camera(Vector3 position, Vector3 target, Vector3 up) {
            this.position = new Vector3(position);
            this.target = new Vector3(target);
            this.up = new Vector3(up);
        }

        public Camera() {
            position = new Vector3(0, 0, -10f);
            target = Vector3.Empty;
            up = Vector3.UnitY;
        }

        /// <summary>
        /// Position and target go through TransformPoint because they are locations, while up goes
        /// through TransformNormal because it is a direction.
        /// </summary>
        public void Transform(Matrix matrix) {
            position = Vector3.TransformPoint(position, matrix);
            target = Vector3.TransformPoint(target, matrix);
            up = Vector3.TransformNormal(up, matrix);
        }

        public Vector3 ViewForward {
            get {
                Vector3 viewForward = target - position;
                viewForward.Normalize();
                return viewForward;
            }
        }

        public Vector3 ViewRight {
            get {
                // The stored up need not be perpendicular to forward; the cross product followed
                // by Normalize still yields a unit right axis.
                Vector3  viewRight = Vector3.Cross(up, ViewForward);
                viewRight.Normalize();
                return viewRight;
            }
        }

        public Vector3 ViewUp {
            get {
                // Rebuilding up as forward × right makes the three axes mutually perpendicular
                // even when the stored up is tilted.
                Vector3 viewUp = Vector3.Cross(ViewForward, ViewRight);
                viewUp.Normalize();
                return viewUp;
            }
        }

        public Matrix GetViewMatrix() {
            Matrix result = new Matrix();

            Vector3 right = ViewRight;
            Vector3 up = ViewUp;
            Vector3 forward = ViewForward;
            Vector3 eye = position;
            
            // Rows one to three hold the right, up and forward axes, so multiplying by this matrix
            // projects a world point onto the camera's axes.
            result.M11 = right.X;
            result.M21 = up.X;
            result.M31 = forward.X;
            result.M41 = 0.0f;

            result.M12 = right.Y;
            result.M22 = up.Y;
            result.M32 = forward.Y;
            result.M42 = 0.0f;

            result.M13 = right.Z;
            result.M23 = up.Z;
            result.M33 = forward.Z;
            result.M43 = 0.0f;

            // Each translation entry is minus an axis dotted with eye, which maps the eye to the
            // origin; for eye (0,0,-10) and forward (0,0,1), M34 is 10.
            result.M14 = -Vector3.Dot(right, eye);
            result.M24 = -Vector3.Dot(up, eye);
            result.M34 = -Vector3.Dot(forward, eye);
            result.M44 = 1.0f;

            return result;
        }

        public CameraState SaveState() {
            return new CameraState(position, target, up);
        }

        public void RestoreState(CameraState state) {
            position = state.Position;
            target = state.Target;
            up = state.Up;
        }
    }

    public struct CameraState {
        private Vector3 position;
        private Vector3 target;
        private Vector3 up;

        public Vector3 Position { get => position; }
        public Vector3 Target { get => target; }
        public Vector3 Up { get => up; }

        public CameraState(Vector3 position, Vector3 target, Vector3 up) {
            this.position = position;
            this.target = target;
            this.up = up;
        }
    }
}
