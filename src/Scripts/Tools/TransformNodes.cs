/*
 * Collects _parent's direct children in hierarchy order at Start and snaps this object's position
 * and rotation to the node chosen by index, starting at 0.
 */
using UnityEngine;

public class TransformNodes : MonoBehaviour
{
	public Transform _parent;

	private Transform[] _nodes;


	// Use this for initialization
	void Start ()
	{
		_nodes = new Transform[_parent.childCount];
		int i = 0;
		foreach (Transform t in _parent)
		{
			_nodes[i] = t;
			i++;
		}

		moveTransform(0);
	}


	public void moveTransform(int index)
	{
		// Too large an index, or no children at all, leaves the transform in place.
		if (index >= _nodes.Length) { return; }

		transform.position = _nodes[index].position;
		transform.rotation = _nodes[index].rotation;
	}
}
