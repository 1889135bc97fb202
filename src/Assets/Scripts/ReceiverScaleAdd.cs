/*
 * Tweens a Transform's local scale from its scale when start values are taken to that scale plus
 * target, following the base tween's progress. For example, (1, 1, 1) with target (0.5, 0, 0) ends
 * at (1.5, 1, 1). create sets target before setStartValues, which builds the end scale from it,
 * and reset restores the start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Component : 
/// - Tween the local scale of a Transform in adding to his scale
/// </summary>

public class ReceiverScaleAdd : ReceiverTween {

	[Header("Specific Settings")]
	public Vector3 target;
	Vector3 _origin;
	Vector3 _desired;

	public override void reset(){
		base.reset();

		transform.localScale = _origin;
	}

	protected override void Update(){
		base.Update();

		transform.localScale = Vector3.Lerp(_origin,_desired,getProgress());
	}

	public override void setStartValues(){
		base.setStartValues();

		_origin = transform.localScale;
		_desired = _origin + target;
	}

	public static ReceiverScaleAdd create(GameObject gameObject, Hashtable hashtable){
		ReceiverScaleAdd t = gameObject.GetComponent<ReceiverScaleAdd>();
		if(t == null){t = gameObject.AddComponent<ReceiverScaleAdd>();}
		setTween(t, hashtable);
		if(hashtable.Contains("target")){t.target = (Vector3)hashtable["target"];}

		t.setEmpty();
		t.setStartValues();
		t.play(gameObject,"destroy");
		return t;
	}
}
