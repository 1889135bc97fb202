/*
 * Toggles the visibility of a canvas driven by a ReceiverCanvasAlpha, and disables its own button
 * while an InGamePopup is displayed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class HideGUIButton : MonoBehaviour {

    public ReceiverCanvasAlpha _canvasReceiver;

    /****************/

    private CanvasGroup _group;
    private Button _button;
    private bool _visible = true;

    /****************/

    void Awake() {
        _button = GetComponent<Button>();
        _group = _canvasReceiver.GetComponent<CanvasGroup>();
    }

    void Start() {
        InGamePopup.instance.OnDisplay += OnDisplayPopup;
        InGamePopup.instance.OnValidation += OnValidationPopup;
    }

    /// <summary>
    /// While the canvas is visible, rewinds the receiver and stops the CanvasGroup blocking
    /// raycasts, so hidden elements take no clicks. The next click plays the receiver and restores
    /// raycasts.
    /// </summary>
    public void onClick() {
        if (_visible) {
            _canvasReceiver.rewind();
            _group.blocksRaycasts = false;
        }
        else {
            _canvasReceiver.play();
            _group.blocksRaycasts = true;
        }

        _visible = !_visible;
    }

    void OnDisplayPopup() {
        _button.interactable = false;
    }

    void OnValidationPopup() {
        _button.interactable = true;
    }

}
