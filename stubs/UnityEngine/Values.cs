// Stand-in for the Unity engine (not Unity's code): vectors, maths, random numbers, time, screen and input.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public float magnitude {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static implicit operator Vector3(Vector2 v) {
            return new Vector3(v.x, v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 v) {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion {
        public static Quaternion identity {
            // This carries no values, unlike Unity's identity of (0, 0, 0, 1); Instantiate ignores
            // rotations here anyway.
            get { return new Quaternion(); }
        }
    }

    public struct Rect {
        public float x, y, width, height;
    }

    public static class Mathf {
        public const float PI = (float)Math.PI;

        // Halves round to even, as Unity's does.
        public static int RoundToInt(float f) {
            return (int)Math.Round(f);
        }

        public static int Abs(int value) {
            return Math.Abs(value);
        }

        public static float Abs(float f) {
            return Math.Abs(f);
        }

        public static int Min(int a, int b) {
            return Math.Min(a, b);
        }

        public static float Min(float a, float b) {
            return Math.Min(a, b);
        }

        public static float Max(float a, float b) {
            return Math.Max(a, b);
        }

        public static float Sin(float f) {
            return (float)Math.Sin(f);
        }
    }

    public static class Random {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) {
            generator = new System.Random(seed);
        }

        // The upper bound is exclusive.
        public static int Range(int min, int max) {
            return generator.Next(min, max);
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    // Set by the host (the terminal gives 480 x 320) and by tests.
    public static class Screen {
        public static int width = 480;
        public static int height = 320;
    }

    // The host fills keys and touches for one frame; the frame clears them.
    public static class Input {
        public static readonly HashSet<string> keys = new HashSet<string>();
        public static Touch[] touches = new Touch[0];

        public static bool GetKey(string name) {
            // This gives the same result as GetKeyDown, because a key lasts only the one frame
            // that Step clears it after. Unity's GetKey stays true for as long as the key is held.
            return keys.Contains(name);
        }

        public static bool GetKeyDown(string name) {
            return keys.Contains(name);
        }
    }

    public struct Touch {
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum TouchPhase { Began, Moved, Ended }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }
}
