// Stand-in for Unity's Transform and RectTransform: a plain tree of positions. A world position is the
// parent's world position plus the local one; rotation and scale are kept but leave positions alone.
// Every object's transform is a RectTransform, as on a canvas.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentNode;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Quaternion rotation { get; set; } = Quaternion.Euler(0, 0, 0);

        public Vector3 localEulerAngles => rotation.eulerAngles;

        public Transform parent => parentNode;

        public Vector3 position
        {
            get => parentNode == null ? localPosition : parentNode.position + localPosition;
            set => localPosition = parentNode == null ? value : value - parentNode.position;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parentNode?.children.Remove(this);
            parentNode = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        // A child the blank placeholder lacks is made (blank, active), as the scene would have it.
        public Transform Find(string path)
        {
            Transform node = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = node.children.Find(c => c.gameObject.name == part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(node, false);
                }
                node = next;
            }
            return node;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }
}
