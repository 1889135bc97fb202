/*
 * At Start, gives each named clip the same speed and weight, optionally starts it at a random time
 * within its length, then plays the default clip.
 */
using UnityEngine;

[RequireComponent (typeof(Animation))]
public class SetAnimation : MonoBehaviour
{
	public float _weight,
	             _speed;
	public string[] _names;
	public bool _random;
	
	void Start ()
	{
		for (int n=0; n<_names.Length; n++){
			GetComponent<Animation>()[_names[n]].speed = _speed;
			GetComponent<Animation>()[_names[n]].weight = _weight;
			if (_random)
				GetComponent<Animation>()[_names[n]].time = Random.Range(0, GetComponent<Animation>()[_names[n]].length);
		}
		GetComponent<Animation>().Play();
	}
}
