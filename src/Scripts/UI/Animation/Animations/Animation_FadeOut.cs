/*
 * Sets the CanvasGroup alpha from origin toward target along the base curve. Awake runs before the
 * base OnEnable, so reset finds _group.
 */
using UnityEngine;

public class Animation_FadeOut : AnimationBase
{
	public float origin = 1;
	public float target;
	
	private CanvasGroup _group;

	void Awake()
	{
		_group = GetComponent<CanvasGroup>();
	}


	public override void reset()
	{
		base.reset();

		_group.alpha = origin;
	}
	
	public override void update(float progress)
	{
		base.update(progress);

		_group.alpha = Mathf.Lerp(origin, target, getProgress());
	}
}
