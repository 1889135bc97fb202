/*
 * Base for UI animations driven by an AnimationController. While enabled it listens to
 * eventUpdate, stores the raw progress and exposes it through curve.
 */
using UnityEngine;

public abstract class AnimationBase : MonoBehaviour
{
	public AnimationController controller;

	[Header("Settings")]

	public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

	private float _progress;


	void OnEnable()
	{
		reset();

		// A controller assigned after enabling is not subscribed until the next OnEnable.
		if (controller == null) { return; }

		controller.eventUpdate += update;
	}

	void OnDisable()
	{
		if (controller == null) { return; }

		controller.eventUpdate -= update;
	}


	public virtual void reset()
	{
		_progress = 0;
	}

	public virtual void update(float progress)
	{
		_progress = progress;
	}

	public float getProgress()
	{
		return curve.Evaluate(_progress);
	}
}
