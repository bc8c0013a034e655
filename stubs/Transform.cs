// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy and positions. World position is
// the parent's world position plus the local one (no rotation or scale in the sums). Every GameObject's
// transform is a RectTransform, so both GetComponent<Transform>() and GetComponent<RectTransform>() find it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionField;
        internal Vector3 localScaleField = Vector3.one;
        internal Quaternion rotationField = Quaternion.identity;

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionField : parentTransform.position + localPositionField; }
            set { localPositionField = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        public Quaternion rotation
        {
            get { return rotationField; }
            set { rotationField = value; }
        }

        public Transform parent { get { return parentTransform; } }

        public int childCount { get { return children.Count; } }

        // A child the missing scene or prefab would have held is made blank when first asked for.
        public Transform GetChild(int index)
        {
            while (children.Count <= index) Runtime.SetParent(new GameObject("child" + children.Count, true).transform, this, false);
            return children[index];
        }

        // Unparents all children at once; each keeps its world position.
        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) Runtime.SetParent(child, null, true);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            // Unity also undoes rotation and scale here; this only subtracts the world position.
            return point - position;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Runtime.SetParent(this, parent, worldPositionStays);
        }
    }

    public class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionField.x, localPositionField.y); }
            set { localPositionField = new Vector3(value.x, value.y, localPositionField.z); }
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            // Unity also sets the anchors to the edge and adds size times pivot; here the offset
            // is the bare inset.
            Vector2 s = sizeDelta;
            Vector3 p = localPositionField;
            if (edge == Edge.Left || edge == Edge.Right)
            {
                sizeDelta = new Vector2(size, s.y);
                localPositionField = new Vector3(edge == Edge.Left ? inset : -inset, p.y, p.z);
            }
            else
            {
                sizeDelta = new Vector2(s.x, size);
                localPositionField = new Vector3(p.x, edge == Edge.Bottom ? inset : -inset, p.z);
            }
        }
    }
}
