/*
 * Represents a 4x4 float transform as sixteen named fields. Static factories build identity,
 * translation, scale, rotation, look-at view, perspective and orthographic matrices, and callers
 * chain them with operator *. Translate stores its offsets in M41, M42 and M43, and Perspective
 * copies z into the fourth output through M34.
 */
using System;

namespace BridaLor.Graphics3D
{
	public struct Matrix
	{
		public float M11, M21, M31, M41;
		public float M12, M22, M32, M42;
		public float M13, M23, M33, M43;
		public float M14, M24, M34, M44;

		public Matrix(Matrix source)
		{
			M11 = source.M11;
			M21 = source.M21;
			M31 = source.M31;
			M41 = source.M41;
			M12 = source.M12;
			M22 = source.M22;
			M32 = source.M32;
			M42 = source.M42;
			M13 = source.M13;
			M23 = source.M23;
			M33 = source.M33;
			M43 = source.M43;
			M14 = source.M14;
			M24 = source.M24;
			M34 = source.M34;
			M44 = source.M44;
		}

		public void SetIdentity()
		{
			M11 = 1; M21 = 0; M31 = 0; M41 = 0;
			M12 = 0; M22 = 1; M32 = 0; M42 = 0;
			M13 = 0; M23 = 0; M33 = 1; M43 = 0;
			M14 = 0; M24 = 0; M34 = 0; M44 = 1;
		}

		/// <summary>
		/// new Matrix() leaves every field at zero, so SetIdentity is needed to set the diagonal.
		/// </summary>
		public static Matrix Identity()
		{
			Matrix R;
			R = new Matrix();
			R.SetIdentity();
			return R;
		}

		/// <summary>
		/// Each R.Mij is the sum over k of m1.Mkj times m2.Mik, so swapping the arguments changes
		/// the result.
		/// </summary>
		public static Matrix Multiply(Matrix m1, Matrix m2)
		{
			Matrix R;
			R = new Matrix();
			R.M11 = m1.M11 * m2.M11 + m1.M21 * m2.M12 + m1.M31 * m2.M13 + m1.M41 * m2.M14;
			R.M21 = m1.M11 * m2.M21 + m1.M21 * m2.M22 + m1.M31 * m2.M23 + m1.M41 * m2.M24;
			R.M31 = m1.M11 * m2.M31 + m1.M21 * m2.M32 + m1.M31 * m2.M33 + m1.M41 * m2.M34;
			R.M41 = m1.M11 * m2.M41 + m1.M21 * m2.M42 + m1.M31 * m2.M43 + m1.M41 * m2.M44;
			R.M12 = m1.M12 * m2.M11 + m1.M22 * m2.M12 + m1.M32 * m2.M13 + m1.M42 * m2.M14;
			R.M22 = m1.M12 * m2.M21 + m1.M22 * m2.M22 + m1.M32 * m2.M23 + m1.M42 * m2.M24;
			R.M32 = m1.M12 * m2.M31 + m1.M22 * m2.M32 + m1.M32 * m2.M33 + m1.M42 * m2.M34;
			R.M42 = m1.M12 * m2.M41 + m1.M22 * m2.M42 + m1.M32 * m2.M43 + m1.M42 * m2.M44;
			R.M13 = m1.M13 * m2.M11 + m1.M23 * m2.M12 + m1.M33 * m2.M13 + m1.M43 * m2.M14;
			R.M23 = m1.M13 * m2.M21 + m1.M23 * m2.M22 + m1.M33 * m2.M23 + m1.M43 * m2.M24;
			R.M33 = m1.M13 * m2.M31 + m1.M23 * m2.M32 + m1.M33 * m2.M33 + m1.M43 * m2.M34;
			R.M43 = m1.M13 * m2.M41 + m1.M23 * m2.M42 + m1.M33 * m2.M43 + m1.M43 * m2.M44;
			R.M14 = m1.M14 * m2.M11 + m1.M24 * m2.M12 + m1.M34 * m2.M13 + m1.M44 * m2.M14;
			R.M24 = m1.M14 * m2.M21 + m1.M24 * m2.M22 + m1.M34 * m2.M23 + m1.M44 * m2.M24;
			R.M34 = m1.M14 * m2.M31 + m1.M24 * m2.M32 + m1.M34 * m2.M33 + m1.M44 * m2.M34;
			R.M44 = m1.M14 * m2.M41 + m1.M24 * m2.M42 + m1.M34 * m2.M43 + m1.M44 * m2.M44;
			return R;
		}

		public static Matrix Translate(float x, float y, float z)
		{
			Matrix R;
			R = Matrix.Identity();
			R.M41 = x;
			R.M42 = y;
			R.M43 = z;
			return R;
		}

		public static Matrix Scale(float sx, float sy, float sz)
		{
			Matrix R;
			R = Matrix.Identity();
			R.M11 = sx;
			R.M22 = sy;
			R.M33 = sz;
			return R;
		}

		// shared trigonometric functions
		public static Matrix RotateX(float angle)
		{
			Matrix R;
			float c, s;
			R = Matrix.Identity();
			// Angles are in radians, as Math.Cos and Math.Sin expect. RotateY and RotateZ place
			// the same values in different fields.
			c = (float)Math.Cos(angle);
			s = (float)Math.Sin(angle);
			R.M22 = c;
			R.M32 = -s;
			R.M23 = s;
			R.M33 = c;
			return R;
		}

		public static Matrix RotateY(float angle)
		{
			Matrix R;
			float c, s;
			R = Matrix.Identity();
			c = (float)Math.Cos(angle);
			s = (float)Math.Sin(angle);
			R.M11 = c;
			R.M31 = s;
			R.M13 = -s;
			R.M33 = c;
			return R;
		}

		public static Matrix RotateZ(float angle)
		{
			Matrix R;
			float c, s;
			R = Matrix.Identity();
			c = (float)Math.Cos(angle);
			s = (float)Math.Sin(angle);
			R.M11 = c;
			R.M21 = -s;
			R.M12 = s;
			R.M22 = c;
			return R;
		}

		public static Matrix Rotate(float x, float y, float z, float angle)
		{
			Matrix R;
			float c, s;
			R = Matrix.Identity();
			c = (float)Math.Cos(angle);
			s = (float)Math.Sin(angle);
			// Builds an axis-angle rotation from c, s and 1 - c, using the axis exactly as given,
			// so only a unit-length (x, y, z) produces a pure rotation. For example, the axis (0,
			// 0, 1) reduces to the RotateZ values.
			R.M11 = c + (1 - c) * x * x;
			R.M21 = (1 - c) * y * x - s * z;
			R.M31 = (1 - c) * z * x + s * y;
			R.M12 = (1 - c) * x * y + s * z;
			R.M22 = c + (1 - c) * y * y;
			R.M32 = (1 - c) * z * y - s * x;
			R.M13 = (1 - c) * x * z - s * y;
			R.M23 = (1 - c) * y * z + s * x;
			R.M33 = c + (1 - c) * z * z;
			return R;
		}

		// standard C# operators

		public static Matrix operator * (Matrix m1, Matrix m2)
		{
			return Multiply(m1, m2);
		}


		// standard construction transform matrices

		public static Matrix View(Vector3 position, Vector3 target, Vector3 up)
		{
			Matrix R;
			Vector3 x, y, z;

			R = new Matrix();
			// z points from the eye toward the target, and the vector named y is up crossed with
			// z. If up is parallel to target - position, that cross product is zero.
			z = Vector3.Normalize(target - position);
			y = Vector3.Normalize(Vector3.Cross(up, z));
			x = Vector3.Cross(z, y);

			R.M11 = y.X;
			R.M12 = x.X;
			R.M13 = z.X;
			R.M14 = 0;
			R.M21 = y.Y;
			R.M22 = x.Y;
			R.M23 = z.Y;
			R.M24 = 0;
			R.M31 = y.Z;
			R.M32 = x.Z;
			R.M33 = z.Z;
			R.M34 = 0;
			// Subtracting each axis dotted with position moves the eye to the origin, so position
			// itself maps to (0, 0, 0).
			R.M41 = -Vector3.Dot(y, position);
			R.M42 = -Vector3.Dot(x, position);
			R.M43 = -Vector3.Dot(z, position);
			R.M44 = 1;

			return R;
		}

		public static Matrix Perspective(float fov, float aspect,
										 float near, float far)
		{
			Matrix R;
			// fv is the cotangent of half the field of view. For example, fov = π/2 and aspect = 2
			// give fv = 1 and ha = 0.5.
			float fv = (float)(1 / Math.Tan(fov / 2d));
			float ha = fv / aspect;
			float ra = far - near;
			R = new Matrix();

			R.M11 = ha; R.M21 = 0; R.M31 = 0; R.M41 = 0;
			R.M12 = 0; R.M22 = fv; R.M32 = 0; R.M42 = 0;
			// The depth row maps near to 0 and far to far, and dividing by the copied z then gives
			// a range of 0 to 1.
			R.M13 = 0; R.M23 = 0; R.M33 = far / ra; R.M43 = -near * far / ra;
			R.M14 = 0; R.M24 = 0; R.M34 = 1; R.M44 = 0;

			return R;
		}

		public static Matrix Orthographic(float width, float height, float near, float far)
		{
			Matrix R;
			float ra = far - near;
			R = new Matrix();

			R.M11 = 2 / width; R.M21 = 0; R.M31 = 0; R.M41 = 0;
			R.M12 = 0; R.M22 = 2 / height; R.M32 = 0; R.M42 = 0;
			// Maps a width-by-height box to the range -1 to 1, and maps depth from near to 0 and
			// far to 1 with no divide.
			R.M13 = 0; R.M23 = 0; R.M33 = 1f / ra; R.M43 = -near / ra;
			R.M14 = 0; R.M24 = 0; R.M34 = 0; R.M44 = 1;
			
			return R;
		}
	}
}
