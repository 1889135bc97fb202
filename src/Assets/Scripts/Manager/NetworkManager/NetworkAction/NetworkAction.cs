/*
 * Base for menu actions whose server requests report through onSuccess and onFailure events.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class NetworkAction : MenuAction {

	[Header("Events")]
	public UnityEvent onSuccess = new UnityEvent();
	public UnityEvent onFailure = new UnityEvent();

	// METHODS

	public override void execute() {
		base.execute();
	}
}
