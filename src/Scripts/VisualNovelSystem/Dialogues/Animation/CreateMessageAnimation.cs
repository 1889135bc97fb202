/*
 * Scales each newly created message rect up from (0,0,1) with a ReceiverScaleAdd tween, keeping
 * the Chunk disabled until the tween calls activateChunkUpdate(true). Nothing happens while
 * ValuesManager is retrieving.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(Chunk))]
public class CreateMessageAnimation : MonoBehaviour
{
	public float scaleInSpeed = 1;
	public AnimationCurve animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
	private Hashtable _scaleIn;

	private Chunk _chunk;
	
	void Awake ()
	{
		// The tween settings are read once here, so inspector changes to speed or curve afterwards
		// do not apply.
		_scaleIn = new Hashtable();
		_scaleIn.Add("speed", scaleInSpeed);
		_scaleIn.Add("curve", animationCurve);
		_scaleIn.Add("target", new Vector3(1, 1, 0));

		_chunk = GetComponent<Chunk>();
	}


	public void onMessageCreation(RectTransform rT)
	{
		if (ValuesManager.instance.retrieving) { return; }

		_chunk.enabled = false;

		rT.localScale = Vector3.forward;

		ReceiverScaleAdd add = ReceiverScaleAdd.create(rT.gameObject, _scaleIn);
		add.play(gameObject, "activateChunkUpdate", true);
	}


	public void activateChunkUpdate(bool value)
	{
		_chunk.enabled = value;
	}
}
