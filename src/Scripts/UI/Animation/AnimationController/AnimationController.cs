/*
 * Broadcasts a float progress to subscribed animations; subclasses compute the value and call
 * launchEvent.
 */
using UnityEngine;
using System;

public class AnimationController : MonoBehaviour
{
	public event Action<float> eventUpdate;

	protected void launchEvent(float value)
	{
		if (eventUpdate != null)
		{
			eventUpdate(value);
		}
	}
}
