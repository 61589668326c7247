// Stand-in for the Unity engine (UnityEngine.Transform, in 2-D: position in x and y, rotation about z):
// not Unity's code, written from the callers in src/ with Unity's documented behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Vector3 local;
        private float angle;
        private Vector3 scale = Vector3.one;
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        // World matrix as the affine map p -> (a*p.x + b*p.y + tx, c*p.x + d*p.y + ty).
        internal void Matrix(out float a, out float b, out float c, out float d, out float tx, out float ty)
        {
            float r = angle * Mathf.Deg2Rad;
            float cos = (float)Math.Cos(r);
            float sin = (float)Math.Sin(r);
            float la = cos * scale.x, lb = -sin * scale.y, lc = sin * scale.x, ld = cos * scale.y;
            if (parentTransform is null)
            {
                a = la; b = lb; c = lc; d = ld; tx = local.x; ty = local.y;
                return;
            }
            parentTransform.Matrix(out float pa, out float pb, out float pc, out float pd, out float ptx, out float pty);
            a = pa * la + pb * lc;
            b = pa * lb + pb * ld;
            c = pc * la + pd * lc;
            d = pc * lb + pd * ld;
            tx = pa * local.x + pb * local.y + ptx;
            ty = pc * local.x + pd * local.y + pty;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Matrix(out float a, out float b, out float c, out float d, out float tx, out float ty);
            return new Vector3(a * p.x + b * p.y + tx, c * p.x + d * p.y + ty, p.z);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Matrix(out float a, out float b, out float c, out float d, out float tx, out float ty);
            float det = a * d - b * c;
            if (Math.Abs(det) < 1e-12f)
            {
                return Vector3.zero;
            }
            float x = p.x - tx, y = p.y - ty;
            return new Vector3((d * x - b * y) / det, (-c * x + a * y) / det, p.z);
        }

        public Vector3 localPosition
        {
            get { return local; }
            set { local = value; }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform is null)
                {
                    return local;
                }
                Vector3 p = parentTransform.TransformPoint(local);
                // World z is the parent's z plus the local z, with no parent scale or rotation
                // applied as in Unity.
                p.z = parentTransform.position.z + local.z;
                return p;
            }
            set
            {
                if (parentTransform is null)
                {
                    local = value;
                    return;
                }
                Vector3 p = parentTransform.InverseTransformPoint(value);
                p.z = value.z - parentTransform.position.z;
                local = p;
            }
        }

        private static float Wrap(float a)
        {
            a %= 360f;
            if (a < 0)
            {
                a += 360f;
            }
            if (a >= 360f)
            {
                a -= 360f;
            }
            return a;
        }

        private float worldAngle
        {
            get { return parentTransform is null ? angle : parentTransform.worldAngle + angle; }
        }

        public Vector3 localEulerAngles
        {
            get { return new Vector3(0, 0, Wrap(angle)); }
            // Only the z angle is stored, and x and y always read back as 0, unlike Unity, which
            // holds a full 3-D rotation.
            set { angle = Wrap(value.z); }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, Wrap(worldAngle)); }
            set { angle = Wrap(value.z - (parentTransform is null ? 0 : parentTransform.worldAngle)); }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(localEulerAngles); }
            set { localEulerAngles = value.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform is null)
                {
                    return scale;
                }
                Vector3 p = parentTransform.lossyScale;
                return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
            }
        }

        // The red axis in world space; scale does not change it.
        public Vector3 right
        {
            get
            {
                float r = worldAngle * Mathf.Deg2Rad;
                return new Vector3((float)Math.Cos(r), (float)Math.Sin(r), 0);
            }
            set
            {
                eulerAngles = new Vector3(0, 0, (float)Math.Atan2(value.y, value.x) * Mathf.Rad2Deg);
            }
        }

        public Vector3 up
        {
            get
            {
                float r = worldAngle * Mathf.Deg2Rad;
                return new Vector3(-(float)Math.Sin(r), (float)Math.Cos(r), 0);
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentTransform is null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An out-of-range index throws ArgumentOutOfRangeException from the list here, where
            // Unity throws a UnityException.
            return children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform))
            {
                return;
            }
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            float worldRot = worldAngle;
            Vector3 lossy = lossyScale;
            if (!(parentTransform is null))
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = p;
            if (!(p is null))
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
                eulerAngles = new Vector3(0, 0, worldRot);
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                scale = new Vector3(ps.x == 0 ? lossy.x : lossy.x / ps.x, ps.y == 0 ? lossy.y : lossy.y / ps.y, ps.z == 0 ? lossy.z : lossy.z / ps.z);
            }
            Engine.ActivationChanged(gameObject, was);
        }

        /// <summary>
        /// This searches only direct children by exact name, while Unity's Find also takes a
        /// slash-separated path down the hierarchy.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform t in children)
            {
                if (!t.destroyed && t.gameObject.name == n)
                {
                    return t;
                }
            }
            return null;
        }
    }
}
