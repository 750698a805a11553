/*
 * Extension helpers for Unity vectors: rotating a Vector2 about the origin, converting between
 * Vector2 and Vector3, and component-wise multiply and add. Rotation uses the standard 2D rotation
 * matrix, with positive angles turning counterclockwise. The conversions drop z, or set it to 0.
 */
using UnityEngine;

namespace UniFramework.Utils
{
        public static class VectorUtils
        {
                /// <summary>
                ///     向量旋转
                /// </summary>
                /// <param name="angleDegrees">角度</param>
                public static Vector2 RotateBy(this Vector2 v, float angleDegrees)
                {
                        var radians = angleDegrees * Mathf.Deg2Rad;
                        var vCos = Mathf.Cos(radians);
                        var vSin = Mathf.Sin(radians);

                        // Example: (1,0) rotated by 90 gives about (0,1), and (0,1) rotated by 90
                        // gives about (-1,0).
                        return new Vector2(v.x * vCos - v.y * vSin,v.x * vSin + v.y * vCos);
                }
                /// <summary>
                /// Rotates v in place and also returns it; the angle is in degrees unless
                /// bUseRadians is true, and the math runs in double before being cast back to
                /// float.
                /// </summary>
                public static Vector2 RotateBy(ref Vector2 v, float a, bool bUseRadians = false)
                {
                        if (!bUseRadians)
                                a *= Mathf.Deg2Rad;
                        var cosA = System.Math.Cos(a);  // precalc the values
                        var sinA = System.Math.Sin(a);  // so we do it only once ( speed )
                        // The new x is held in a local because v.y is computed from the old v.x,
                        // so v.x may only be written last.
                        var newX = v.x * cosA - v.y * sinA; // see glRotate used for these fomulaes
                        v.y = (float) (v.x * sinA + v.y * cosA);
                        v.x = (float)newX;

                        return v;
                }

                public static Vector2 ToVector2(this Vector3 vector)
                {
                        // Keeps x and y and discards z.
                        return new Vector2(vector.x, vector.y);
                }

                public static Vector3 ToVector3(this Vector2 vector)
                {
                        // z is set to 0.
                        return new Vector3(vector.x, vector.y);
                }

                public static Vector3 Multiply(this Vector3 vector,float scalar)
                {
                        return vector * scalar;
                }

                public static Vector3 Multiply(this Vector3 vector,Vector3 scalar)
                {
                        // Multiplies each component on its own, for example (1,2,3) times (2,3,4)
                        // gives (2,6,12).
                        return new Vector3(vector.x * scalar.x,vector.y * scalar.y,vector.z * scalar.z);
                }

                public static Vector3 Add(this Vector3 vector,Vector3 scalar)
                {
                        return vector + scalar;
                }
 
                public static Vector3 Add(this Vector3 vector,float scalar)
                {
                        // Adds the scalar to every component, for example (1,2,3) plus 1 gives
                        // (2,3,4).
                        return vector + Vector3.one * scalar;
                }

                public static Vector2 Multiply(this Vector2 vector, float scalar)
                {
                        return vector * scalar;
                }

                public static Vector2 Multiply(this Vector2 vector, Vector2 scalar)
                {
                        // Component-wise product; the Vector3 built here turns into a Vector2 on
                        // return, and its z is dropped.
                        return new Vector3(vector.x * scalar.x, vector.y * scalar.y);
                }

                public static Vector2 Add(this Vector2 vector, Vector2 scalar)
                {
                        return vector + scalar;
                }

                public static Vector2 Add(this Vector2 vector, float scalar)
                {
                        // Adds the scalar to both x and y.
                        return vector + Vector2.one * scalar;
                }
        }
}
