// Stand-in for UnityEngine.Quaternion (Unity engine): rotation value type; Euler angles in degrees, applied Z, then X, then Y.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			if (axis.sqrMagnitude < 0.5f)
				return identity;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			// Unity applies z first, then x, then y: q = qy * qx * qz.
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		// Each angle in 0..360.
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalized(this);
				float m12 = 2f * (q.y * q.z - q.w * q.x);
				float ex;
				float ey;
				float ez;
				if (Math.Abs(m12) < 0.999999f)
				{
					ex = (float)Math.Asin(-m12);
					ey = (float)Math.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y));
					ez = (float)Math.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
				}
				else
				{
					// Gimbal lock: x is +-90 and only y - z (or y + z) is defined, so z is put into y.
					ex = m12 < 0f ? (float)(Math.PI * 0.5) : (float)(-Math.PI * 0.5);
					ey = (float)Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z));
					ez = 0f;
				}
				return new Vector3(To360(ex * Mathf.Rad2Deg), To360(ey * Mathf.Rad2Deg), To360(ez * Mathf.Rad2Deg));
			}
			set
			{
				this = Euler(value);
			}
		}

		static float To360(float a)
		{
			a = Mathf.Repeat(a, 360f);
			return a >= 360f ? 0f : a;
		}

		static Quaternion Normalized(Quaternion q)
		{
			float m = (float)Math.Sqrt(Dot(q, q));
			if (m < 1e-12f)
				return identity;
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			if (n < 1e-12f)
				return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float c = Dot(a, b);
			// Take the short way round.
			if (c < 0f)
			{
				c = -c;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float wa;
			float wb;
			if (c > 0.9995f)
			{
				wa = 1f - t;
				wb = t;
			}
			else
			{
				double theta = Math.Acos(c);
				double s = Math.Sin(theta);
				wa = (float)(Math.Sin((1.0 - t) * theta) / s);
				wb = (float)(Math.Sin(t * theta) / s);
			}
			return Normalized(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v' = v + 2w(u x v) + 2u x (u x v), u = (x, y, z).
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		/// <summary>
		/// This compares every component exactly, as Unity's Equals does. The stub has no ==
		/// operator, so == between two quaternions does not compile. Unity's == counts rotations
		/// whose dot product is nearly 1 as equal.
		/// </summary>
		public override bool Equals(object other) { return other is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
	}
}
