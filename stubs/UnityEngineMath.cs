// Stand-in for the vector and math types of the UnityEngine engine: only what the scripts and the start use.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Provides plain vector, rotation, matrix, rectangle, smoothing and random-number types for
    /// the scripts inside the UnityEngine namespace.
    /// </summary>
    public struct Vector2
    {
        public float x;

        public float y;
    }

    public struct Vector3
    {
        public float x;

        public float y;

        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public void Normalize()
        {
            float magnitude = (float) Math.Sqrt(sqrMagnitude);
            // Only a zero magnitude gives zero here. Unity gives zero for any vector with a
            // magnitude up to 1e-5, but this stub still scales a very short nonzero vector to
            // length 1.
            this = magnitude > 0 ? this * (1 / magnitude) : zero;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    // Kept as its Euler angles; nothing here turns anything.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }
    }

    // Kept as its translation, rotation and scale; nothing here draws with it.
    public struct Matrix4x4
    {
        Vector3 position;

        Quaternion rotation;

        Vector3 scale;

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4 { position = pos, rotation = q, scale = s };
        }
    }

    public struct Rect
    {
        public float x;

        public float y;

        public float width;

        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        // Critically damped smoothing toward the target over about smoothTime seconds of game time,
        // never past it; a smoothTime of 0 snaps to the target.
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float deltaTime = Time.deltaTime;
            float omega = 2 / Math.Max(0.0001f, smoothTime);
            float x = omega * deltaTime;
            float decay = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float output = target + (change + temp) * decay;
            if (target - current > 0 == output > target)
            {
                currentVelocity = 0;
                return target;
            }

            return output;
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // The upper bound is left out.
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        /// <summary>
        /// NextDouble stays below 1, so this stub never returns max. Unity's float Range can return
        /// either bound.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float) generator.NextDouble();
        }
    }
}
