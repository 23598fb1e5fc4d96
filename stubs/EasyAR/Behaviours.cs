// Stand-in for easyar scene components and helpers (AR SDK camera, tracker, utility): plain stand-in; no camera, tracking never finds a target.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace easyar
{
    /// <summary>Draws the device camera image behind the scene; here nothing is drawn.</summary>
    public class CameraImageRenderer : MonoBehaviour
    {
    }

    /// <summary>
    /// Image tracker. Loading a target registers it (answered at once with success); the tracker
    /// never finds anything by itself.
    /// </summary>
    public class ImageTrackerBehaviour : MonoBehaviour
    {
        private readonly List<Target> loaded = new List<Target>();

        /// <summary>Registers the target held by the controller (its public Target() method).</summary>
        public void LoadImageTarget(MonoBehaviour target, Action<Target, bool> callback)
        {
            Target t = TargetOf(target);
            bool ok = t != null;
            if (ok && !loaded.Contains(t)) loaded.Add(t);
            if (callback != null && t != null) callback(t, ok);
        }

        /// <summary>Removes the controller's target from the tracker.</summary>
        public void UnloadImageTarget(MonoBehaviour target, Action<Target, bool> callback)
        {
            Target t = TargetOf(target);
            bool ok = t != null && loaded.Remove(t);
            if (callback != null && t != null) callback(t, ok);
        }

        private static Target TargetOf(MonoBehaviour controller)
        {
            if (controller == null) return null;
            MethodInfo m = controller.GetType().GetMethod("Target", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            return m == null ? null : m.Invoke(controller, null) as Target;
        }
    }

    /// <summary>Helpers for paths and poses.</summary>
    public class Utility
    {
        /// <summary>On the desktop no file header is needed: the path is returned as it is.</summary>
        public static string AddFileHeader(string path)
        {
            return path;
        }

        /// <summary>Writes a pose matrix (translation, rotation, scale) into the local position, rotation and scale.</summary>
        public static void SetMatrixOnTransform(Transform t, Matrix4x4 mat)
        {
            Vector3 c0 = new Vector3(mat.m00, mat.m10, mat.m20);
            Vector3 c1 = new Vector3(mat.m01, mat.m11, mat.m21);
            Vector3 c2 = new Vector3(mat.m02, mat.m12, mat.m22);
            float sx = Length(c0), sy = Length(c1), sz = Length(c2);
            // Normalised basis -> quaternion.
            float r00 = sx > 0 ? c0.x / sx : 1, r10 = sx > 0 ? c0.y / sx : 0, r20 = sx > 0 ? c0.z / sx : 0;
            float r01 = sy > 0 ? c1.x / sy : 0, r11 = sy > 0 ? c1.y / sy : 1, r21 = sy > 0 ? c1.z / sy : 0;
            float r02 = sz > 0 ? c2.x / sz : 0, r12 = sz > 0 ? c2.y / sz : 0, r22 = sz > 0 ? c2.z / sz : 1;
            float x, y, z, w;
            float trace = r00 + r11 + r22;
            if (trace > 0f)
            {
                float s = MathF.Sqrt(trace + 1f) * 2f;
                w = 0.25f * s; x = (r21 - r12) / s; y = (r02 - r20) / s; z = (r10 - r01) / s;
            }
            else if (r00 > r11 && r00 > r22)
            {
                float s = MathF.Sqrt(1f + r00 - r11 - r22) * 2f;
                w = (r21 - r12) / s; x = 0.25f * s; y = (r01 + r10) / s; z = (r02 + r20) / s;
            }
            else if (r11 > r22)
            {
                float s = MathF.Sqrt(1f + r11 - r00 - r22) * 2f;
                w = (r02 - r20) / s; x = (r01 + r10) / s; y = 0.25f * s; z = (r12 + r21) / s;
            }
            else
            {
                float s = MathF.Sqrt(1f + r22 - r00 - r11) * 2f;
                w = (r10 - r01) / s; x = (r02 + r20) / s; y = (r12 + r21) / s; z = 0.25f * s;
            }
            t.localPosition = new Vector3(mat.m03, mat.m13, mat.m23);
            t.localRotation = new Quaternion(x, y, z, w);
            t.localScale = new Vector3(sx, sy, sz);
        }

        private static float Length(Vector3 v)
        {
            return MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        }
    }
}
