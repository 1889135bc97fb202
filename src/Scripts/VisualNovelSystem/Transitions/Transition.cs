/*
 * Base for sprite-driven transitions; the default onTransition is empty, so base calls add no
 * behaviour.
 */
using UnityEngine;

public abstract class Transition : MonoBehaviour
{
	public virtual void onTransition(Sprite newSprite)
	{
	}
}
