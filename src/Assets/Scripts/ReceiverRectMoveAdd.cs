/*
 * Moves a RectTransform's anchored position by the offset target, measured from where it stood
 * when setStartValues ran. create reuses or adds the component, reads "target", captures the
 * origin at once and plays with "destroy" as the completion message.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Component : 
/// - Plays the tween on a RectTransform componemt
/// - Tween the anchored position of a RectTransform component in adding to his position
/// </summary>

public class ReceiverRectMoveAdd : ReceiverTween {

	[Header("Specific Settings")]
	public Vector2 target;
	Vector2 _origin;
	Vector2 _desired;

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

		_rectTransform.anchoredPosition = Vector2.Lerp(_origin,_desired,getProgress());
	}

	public override void setStartValues(){
		base.setStartValues();

		_origin = _rectTransform.anchoredPosition;
		// Example: with origin (10,0) and target (0,50), the end point is (10,50).
		_desired = _origin + target;
	}

	public static ReceiverRectMoveAdd create(GameObject gameObject, Hashtable hashtable){
		ReceiverRectMoveAdd t = gameObject.GetComponent<ReceiverRectMoveAdd>();
		if(t == null){t = gameObject.AddComponent<ReceiverRectMoveAdd>();}
		setTween(t, hashtable);
		if(hashtable.Contains("target")){t.target = (Vector2)hashtable["target"];}

		t.setStartValues();
		t.play(gameObject,"destroy");
		return t;
	}
}
