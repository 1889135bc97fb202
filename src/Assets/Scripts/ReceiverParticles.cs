using UnityEngine;

/// <summary>
/// Component : 
/// - Tween the start color, start speed, start size and emission rate of a Particle System in moving between two assigned values for each
/// </summary>

public class ReceiverParticles : ReceiverTween {

	[Space(2)]
	[Header("Specific Settings")]
	public ParticleSystem _particles;
	public Color _desiredColor;
	public float _desiredSpeed;
	public float _desiredSize;
	public float _desiredEmissionRate;

	Color _startColor;
	float _startSpeed;
	float _startSize;
	float _startEmissionRate;

	protected override void Awake(){
		base.Awake();

		// An inspector reference takes priority; otherwise the system on this object is used.
		if(_particles == null){
			_particles = GetComponent<ParticleSystem>();
		}
		if(_particles == null){
			Debug.LogWarning("["+GetType()+"] "+name+" : particle system is missing !");
		}
	}

	protected override void Update(){
		base.Update();

		// All four values share one progress value, so they reach their targets together.
		_particles.startColor = Color.Lerp(_startColor,_desiredColor,getProgress());
		_particles.startSpeed = Mathf.Lerp(_startSpeed,_desiredSpeed,getProgress());
		_particles.startSize = Mathf.Lerp(_startSize,_desiredSize,getProgress());
		_particles.emissionRate = Mathf.Lerp(_startEmissionRate,_desiredEmissionRate,getProgress());
	}

	public override void setStartValues(){
		base.setStartValues();

		// From-values are the system's settings at capture time, not at the first frame of play.
		_startColor = _particles.startColor;
		_startSpeed = _particles.startSpeed;
		_startSize = _particles.startSize;
		_startEmissionRate = _particles.emissionRate;
	}
}
