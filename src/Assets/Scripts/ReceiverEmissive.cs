/*
 * Tweens a renderer's "_EmissionColor" from the value on its shared material, which setStartValues
 * captures, toward _targetColor. Each frame it writes the result to the renderer's own material
 * and, when _useDynamicGI is set, also passes it to realtime global illumination.
 */
using UnityEngine;

/// <summary>
/// Component : 
/// - Tween the emissive color of a material
/// </summary>

public class ReceiverEmissive : ReceiverTween {

	[Space(2)]
	[Header("Specifig Settings")]
	public Color _targetColor;
	public float _targetValue;
	public bool _useDynamicGI;
	Color _originColor;

	Renderer _renderer;

	protected override void Awake(){
		base.Awake();

		_renderer = GetComponent<Renderer>();
	}

	protected override void Update(){
		base.Update();

		Color col = Color.Lerp(_originColor,_targetColor,getProgress());
		float intensity = 1f;
		_renderer.material.SetColor("_EmissionColor", col * Mathf.LinearToGammaSpace(intensity));

		if(_useDynamicGI){DynamicGI.SetEmissive(_renderer, col*intensity);}
	}
	
	public override void setStartValues(){
		base.setStartValues();
		
		_originColor = _renderer.sharedMaterial.GetColor("_EmissionColor");
	}
}
