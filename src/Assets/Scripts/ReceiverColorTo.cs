/*
 * Tweens the color of whichever Renderer material, TextMesh, UI Text or UI Image sits on the same
 * GameObject, blending from a captured start color to _desiredColor by the curved progress.
 * setStartValues reads the start color from the first of these it finds in that order, while
 * Update and reset write to every one that is present. When _affectAlpha is false, each target
 * keeps its current alpha. create reuses an existing instance or adds one, applies the hashtable
 * options, and plays with "destroy" as the completion message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Component : 
/// - Animates the assigned color of a Renderer(3D), TextMesh(3D), Text(Canvas) or Image(Canvas) in moving between two assigned colors
/// - Can affect the alpha
/// </summary>

public class ReceiverColorTo : ReceiverTween{
	
	[Space(2)]
	[Header("Specific Settings")]
	public Color _desiredColor;
	public bool _affectAlpha = true;
	/// <summary>
	/// When true, color is read and written through sharedMaterial, which changes the material
	/// asset used by every renderer that shares it, instead of this renderer's own material
	/// instance.
	/// </summary>
	public bool _useSharedMaterial;
	
	Color _startColor;
	
	Renderer _rend;
	TextMesh _textMesh;
	Text _text;
	Image _image;
	
	protected override void Awake(){
		base.Awake();
		
		_rend = GetComponent<Renderer>();
		_textMesh = GetComponent<TextMesh>();
		_text = GetComponent<Text>();
		_image = GetComponent<Image>();
	}
	
	public override void reset(){
		base.reset();
		
		if(_rend != null){
			if(!_useSharedMaterial){
				_rend.material.color = _startColor;
			}else{
				_rend.sharedMaterial.color = _startColor;
			}
		}
		if(_textMesh != null){_textMesh.color = _startColor;}
		if(_text != null){_text.color = _startColor;}
		if(_image != null){_image.color = _startColor;}
	}
	
	protected override void Update(){
		base.Update();
		
		Color col = Color.Lerp(_startColor,_desiredColor,getProgress());
		if(_rend != null){
			if(!_useSharedMaterial){
				if(!_affectAlpha){col.a = _rend.material.color.a;}
				_rend.material.color = col;
			}else{
				if(!_affectAlpha){col.a = _rend.sharedMaterial.color.a;}
				_rend.sharedMaterial.color = col;
			}
		}
		if(_textMesh != null){
			if(!_affectAlpha){col.a = _textMesh.color.a;}
			_textMesh.color = col;
		}
		if(_text != null){
			if(!_affectAlpha){col.a = _text.color.a;}
			_text.color = col;
		}
		if(_image != null){
			if(!_affectAlpha){col.a = _image.color.a;}
			_image.color = col;
		}
	}
	
	public override void setStartValues(){
		base.setStartValues();
		
		// Only the first component found supplies the start color, so when several are present
		// they are all driven from that one color.
		if(_rend != null){
			if(!_useSharedMaterial){
				_startColor = _rend.material.color;
			}else{
				_startColor = _rend.sharedMaterial.color;
			}
		}else if(_textMesh != null){
			_startColor = _textMesh.color;
		}else if(_text != null){
			_startColor = _text.color;
		}
		else if(_image != null){
			_startColor = _image.color;
		}
	}

	public static ReceiverColorTo create(GameObject gameObject, Hashtable hashtable){
		ReceiverColorTo t = gameObject.GetComponent<ReceiverColorTo>();
		if(t == null){t = gameObject.AddComponent<ReceiverColorTo>();}
		setTween(t, hashtable);
		if(hashtable.Contains("color")){t._desiredColor = (Color)hashtable["color"];}
		if(hashtable.Contains("affect alpha")){t._affectAlpha = (bool)hashtable["affect alpha"];}
		if(hashtable.Contains("use shared material")){t._useSharedMaterial = (bool)hashtable["use shared material"];}
		
		t.play(gameObject,"destroy");
		return t;
	}
}
