/*
 * Moves a RectTransform's anchored position from where it stood when setStartValues ran to the
 * absolute point target, and reset puts it back at that origin. create reuses or adds the
 * component, reads "target", captures the origin at once and plays with "destroy" as the
 * completion message.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Component : 
/// - Plays the tween on a RectTransform componemt
/// - Tween the anchored position of a RectTransform component from origin to destination
/// </summary>

[RequireComponent(typeof(RectTransform))]
public class ReceiverRectMoveTo : ReceiverTween {

	[Header("Specific Settings")]
	public Vector2 target;
	Vector2 _origin;

	RectTransform _rectTransform;

	protected override void Awake(){
		base.Awake();

		_rectTransform = GetComponent<RectTransform>();
	}

	public override void reset(){
		base.reset();

		_rectTransform.anchoredPosition = _origin;
	}

	protected override void Update(){
		base.Update();

		// With a linear curve, progress 0.5 from (0,0) toward (100,40) gives (50,20).
		_rectTransform.anchoredPosition = Vector2.Lerp(_origin,target,getProgress());
	}

	public override void setStartValues(){
		base.setStartValues();

		_origin = _rectTransform.anchoredPosition;
	}

	public static ReceiverRectMoveTo create(GameObject gameObject, Hashtable hashtable){
		ReceiverRectMoveTo t = gameObject.GetComponent<ReceiverRectMoveTo>();
		if(t == null){t = gameObject.AddComponent<ReceiverRectMoveTo>();}
		setTween(t, hashtable);
		if(hashtable.Contains("target")){t.target = (Vector2)hashtable["target"];}

		t.setStartValues();
		t.play(gameObject,"destroy");
		return t;
	}
}
