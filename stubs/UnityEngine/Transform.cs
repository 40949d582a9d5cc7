// Part of the stand-in for the Unity engine: Transform and RectTransform, plain stores of place, turn and size.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // world values are the parent's plus the local ones (no rotation or scale is composed)
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 localEuler;
        Vector3 scale = new Vector3(1f, 1f, 1f);

        internal Transform() { }

        // the local values of another transform (for Instantiate)
        internal virtual void CopyFrom(Transform other)
        {
            localPos = other.localPos;
            localEuler = other.localEuler;
            scale = other.scale;
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            get { return (object)parentT == null ? localPos : parentT.position + localPos; }
            set { localPos = (object)parentT == null ? value : value - parentT.position; }
        }

        public Vector3 localEulerAngles
        {
            get { return localEuler; }
            set { localEuler = Normalized(value); }
        }

        public Vector3 eulerAngles
        {
            get { return (object)parentT == null ? localEuler : Normalized(parentT.eulerAngles + localEuler); }
            set { localEuler = Normalized((object)parentT == null ? value : value - parentT.eulerAngles); }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        static Vector3 Normalized(Vector3 v)
        {
            return new Vector3(Mathf.Repeat(v.x, 360f), Mathf.Repeat(v.y, 360f), Mathf.Repeat(v.z, 360f));
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.parentT != null) t = t.parentT;
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // a child by name, or a path "a/b" below this transform; inactive children too
        public Transform Find(string path)
        {
            Transform at = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in at.children)
                    if (child.name == part) { next = child; break; }
                if ((object)next == null) return null;
                at = next;
            }
            return at;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position, worldEuler = eulerAngles;
            World.Reparent(this, parent);
            if (worldPositionStays)
            {
                position = world;
                eulerAngles = worldEuler;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    // the pivot is the middle (0.5, 0.5); anchoredPosition is the local x and y
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            RectTransform r = (RectTransform)other;
            anchorMin = r.anchorMin;
            anchorMax = r.anchorMax;
            sizeDelta = r.sizeDelta;
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        // the lower left corner: moving it keeps the upper right one
        public Vector2 offsetMin
        {
            get { return anchoredPosition - sizeDelta * 0.5f; }
            set
            {
                Vector2 change = value - offsetMin;
                sizeDelta -= change;
                anchoredPosition += change * 0.5f;
            }
        }

        // the upper right corner: moving it keeps the lower left one
        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta * 0.5f; }
            set
            {
                Vector2 change = value - offsetMax;
                sizeDelta += change;
                anchoredPosition += change * 0.5f;
            }
        }
    }

    public static class RectTransformUtility
    {
        // an orthographic projection: the camera's position at the middle of the screen
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return worldPoint;
            float perUnit = Screen.height / 2f / Mathf.Max(cam.orthographicSize, 0.0001f);
            Vector3 d = worldPoint - cam.transform.position;
            return new Vector2(Screen.width / 2f + d.x * perUnit, Screen.height / 2f + d.y * perUnit);
        }
    }
}
