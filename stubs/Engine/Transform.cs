// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, positions, Unity's rect formula).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        Vector3 _localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public virtual Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        /// <summary>
        /// World position here is the parents' positions plus the local position, ignoring their
        /// rotation and scale. Unity applies the parents' full transform. For example, with a
        /// parent at the origin scaled by 2, a child at local x 1 sits at world x 2 in Unity but at
        /// x 1 here.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// rotation is only localRotation here, so parents' rotations are not combined in as they
        /// are in Unity.
        /// </summary>
        public Quaternion rotation
        {
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// worldPositionStays is ignored: the local position is kept, so the world position moves
        /// with the new parent. By default, Unity adjusts localPosition to keep the world position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent)
            {
                return;
            }
            for (Transform t = newParent; t != null; t = t._parent)
            {
                if (t == this)
                {
                    return;
                }
            }
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = newParent;
            if (newParent != null)
            {
                newParent._children.Add(this);
            }
            World.refresh(gameObject);
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchoredPosition;
        float _z;

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, _z); }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y);
                _z = value.z;
            }
        }

        Rect parentRect
        {
            get
            {
                RectTransform p = _parent as RectTransform;
                return p == null ? new Rect(0, 0, 0, 0) : p.rect;
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 parentSize = parentRect.size;
                float w = sizeDelta.x + parentSize.x * (anchorMax.x - anchorMin.x);
                float h = sizeDelta.y + parentSize.y * (anchorMax.y - anchorMin.y);
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        Vector2 anchorReference
        {
            get
            {
                Rect p = parentRect;
                return new Vector2(p.x + p.width * Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), p.y + p.height * Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 reference = anchorReference;
                return new Vector3(reference.x + anchoredPosition.x, reference.y + anchoredPosition.y, _z);
            }
            set
            {
                Vector2 reference = anchorReference;
                anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
                _z = value.z;
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = parentRect.size;
            if (axis == Axis.Horizontal)
            {
                sizeDelta.x = size - parentSize.x * (anchorMax.x - anchorMin.x);
            }
            else
            {
                sizeDelta.y = size - parentSize.y * (anchorMax.y - anchorMin.y);
            }
        }
    }
}
