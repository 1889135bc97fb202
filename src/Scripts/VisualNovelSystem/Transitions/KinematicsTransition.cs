/*
 * Pauses Delayer and fades through PlaneFader. While the screen is covered, it instantiates the
 * prefab at "Prefabs/Kinematics/" plus the name; one frame later it deactivates "UI_cam". A
 * missing prefab unpauses Delayer.
 */
using UnityEngine;
using System.Collections;

public class KinematicsTransition : MonoBehaviour
{
	private string _waitingKinematic;

	public void onTransition(string kinematic)
	{
		Delayer.instance.pause(true);

		_waitingKinematic = kinematic;

		PlaneFader.instance.fadeInOut(1, Color.black, instantiateKinematic);
	}
	public void instantiateKinematic()
	{
		if (string.IsNullOrEmpty(_waitingKinematic)) { return; }

		GameObject g = (GameObject)Resources.Load("Prefabs/Kinematics/" + _waitingKinematic);

		// Cleared after loading, so a repeated callback returns early.
		_waitingKinematic = string.Empty;

		if (g == null)
		{
			Delayer.instance.pause(false);
			return;
		}

		Instantiate(g);

		StartCoroutine("waitNextFrame");
	}

	IEnumerator waitNextFrame()
	{
		yield return null;

		GameObject.Find("UI_cam").SetActive(false);
	}
}
