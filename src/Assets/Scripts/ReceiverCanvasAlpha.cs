/*
 * Fades a CanvasGroup's alpha from the value it had when setStartValues ran toward _desiredAlpha,
 * following the base tween's curved progress every frame. create adds a new instance at runtime,
 * applies the hashtable options and plays it, with "destroy" sent back to the same GameObject on
 * completion.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Component : 
/// - Animates the overall alpha of an Image in moving between two assigned values
/// </summary>

[RequireComponent(typeof(CanvasGroup))]
public class ReceiverCanvasAlpha : ReceiverTween {

	[Header("Specific Settings")]
	[Space(2)]
	public float _desiredAlpha = 1f;
	float _startValue;
	CanvasGroup _group;

	protected override void Awake(){
		base.Awake();

		_group = GetComponent<CanvasGroup>();
	}

	protected override void Update(){
		base.Update();
		
		_group.alpha = Mathf.Lerp(_startValue,_desiredAlpha,getProgress());
	}
	
	public override void setStartValues(){
		base.setStartValues();
		
		_startValue = _group.alpha;
	}
	
	public static ReceiverCanvasAlpha create(GameObject gameObject, Hashtable hashtable){
		ReceiverCanvasAlpha t = gameObject.AddComponent<ReceiverCanvasAlpha>();
		setTween(t, hashtable);
		// The value is unboxed as float, so the table must hold a float and not an int or a
		// double.
		if(hashtable.Contains("desired alpha")){t._desiredAlpha = (float)hashtable["desired alpha"];}
		
		t.play(gameObject,"destroy");
		return t;
	}
}
