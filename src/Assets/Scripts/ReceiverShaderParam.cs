/*
 * Tweens one named shader property on the renderer's material, as a float or, when _color is set,
 * as a color. It blends from the value read in setStartValues to the desired one by the curved
 * progress. Without a Renderer it warns once in Awake, then skips both the capture and the
 * updates.
 */
using UnityEngine;

/// <summary>
/// Component : 
/// - Tween a number or a color value defined by his name in the renderer.material.shader
/// </summary>

public class ReceiverShaderParam : ReceiverTween {

	[Header("Specific Settings")]
	[Space(2)]
	public string _paramName;
	public bool _color;
	public float _desiredValue;
	public Color _desiredColor;
	float _startValue;
	Color _startColor;

	Renderer _renderer;

	protected override void Awake(){
		base.Awake();

		_renderer = GetComponent<Renderer>();
		if(_renderer == null){
			Debug.LogWarning("["+GetType()+"] "+name+" : renderer is missing");
		}
	}

	protected override void Update(){
		base.Update();
		
		if(_renderer == null){return;}
		
		if(!_color){ 
			updateParam(Mathf.Lerp(_startValue,_desiredValue,getProgress()));
		}else{
			updateParam(Color.Lerp(_startColor,_desiredColor,getProgress()));
		}
	}
	
	/// <summary>
	/// Both overloads write through renderer.material, which gives this renderer its own material
	/// instance rather than changing the shared asset.
	/// </summary>
	void updateParam(float value){
		_renderer.material.SetFloat(_paramName,value);
	}
	
	void updateParam(Color value){
		_renderer.material.SetColor(_paramName,value);
	}
	
	public override void setStartValues(){
		base.setStartValues();

		if(_renderer != null){
			if(!_color){ 
				_startValue = _renderer.material.GetFloat(_paramName);
			}else{
				_startColor = _renderer.material.GetColor(_paramName);
			}
		}
	}
}
