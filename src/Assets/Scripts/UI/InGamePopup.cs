/*
 * A singleton modal popup with text and either a single validation button or yes/no buttons.
 * display sets the text, stores an optional callback, shows the object and the buttons for the
 * mode, sizes the layout and raises OnDisplay. Yes and validation hide it, then run the callback.
 * No hides it without the callback. All three raise OnValidation last, which lets listeners such
 * as HideGUIButton re-enable themselves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class InGamePopup : MonoBehaviour {

    public enum Mode {
        Validation,
        YesNo
    }

    /****************/

    private static InGamePopup _instance;
    /// <summary>
    /// Callback for the yes or validation button. Each display call replaces it, and it may be
    /// null.
    /// </summary>
    private System.Action _onClick;

    public event System.Action OnDisplay, OnValidation;

    /****************/

    public RectTransform panel;
    public Button yesButton, noButton, validationButton;

    private bool _isActive;

    [Header("Popup Settings")]
    public int beginAt = 10;
    public float delta = 20;

    [Header("Events")]
    public UnityEvent onActivation = new UnityEvent();
    public UnityEvent onDeactivation = new UnityEvent();

    /****************/

    private RectTransform _rectTransform;
    private Text _text;

    /****************/

    public static InGamePopup instance {
        // Returns the scene's popup, or creates a bare "[POPUP]" object with one when none exists.
        get{
            if(_instance == null) {
                _instance = FindObjectOfType<InGamePopup>();

                if(_instance == null) {
                    var obj = new GameObject("[POPUP]");
                    _instance = obj.AddComponent<InGamePopup>();
                }
            }
            return _instance;
        }
    }

    public bool isActive {
        get { return _isActive; }
    }

    void Awake() {

        // A duplicate destroys only this component, so its GameObject survives.
        if (_instance == null) _instance = this;
        else { DestroyImmediate(this); return; }

        _rectTransform = GetComponent<RectTransform>();
        _text = GetComponentInChildren<Text>();

        // positionner le panneau en dessous du viewport
        _text.rectTransform.anchoredPosition = Vector3.down * beginAt;

        yesButton.onClick.AddListener(onClick);
        noButton.onClick.AddListener(cancel);
        validationButton.onClick.AddListener(onClick);

        // The popup starts hidden with no buttons shown; display reveals only the ones its mode
        // needs.
        gameObject.SetActive(false);
        _isActive = false;
    // ---
        yesButton.gameObject.SetActive(false);
        noButton.gameObject.SetActive(false);
        validationButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Text is set before resize so preferredHeight measures the new text.
    /// </summary>
    public void display(string text, Mode mode, object[] parameters, System.Action onClickAction = null) {
        // affiche les elements de l'UI
        _text.text = text;
        _onClick = onClickAction;

        setActive(true);

        switch(mode) {
            case Mode.Validation:
                validationButton.gameObject.SetActive(true);
                break;
            case Mode.YesNo:
                yesButton.gameObject.SetActive(true);
                noButton.gameObject.SetActive(true);
                break;
        }

        resize();

        if (OnDisplay != null)
            OnDisplay.Invoke();
    }

    /// <summary>
    /// Goes through the yes/validation path, so a pending callback still runs and OnValidation
    /// fires.
    /// </summary>
    public void hide() {
        onClick();
    }

    private void resize() {

        _text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _text.preferredHeight);

        // Places the button panel delta below the text's bottom edge. E.g. with the text at -10,
        // 100 high and delta 20, the panel sits at -130.
        var panelY = _text.rectTransform.anchoredPosition.y - _text.rectTransform.rect.size.y - delta;
        panel.anchoredPosition = Vector2.up * panelY;

        // Total height is text + delta + panel + 2 × beginAt. E.g. 100 + 20 + 60 + 20 gives 200,
        // and the popup is then recentred at zero.
        _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _text.rectTransform.rect.size.y + delta + panel.rect.size.y + beginAt * 2);
        _rectTransform.anchoredPosition3D = Vector3.zero;
    }

    /// <summary>
    /// Hides before invoking the callback. A callback that calls display again therefore leaves the
    /// new popup shown.
    /// </summary>
    private void onClick() {
        setActive(false);

        if (_onClick != null)
            _onClick.Invoke();

        if (OnValidation != null)
            OnValidation.Invoke();
    }

    /// <summary>
    /// The no button skips the stored callback but still raises OnValidation.
    /// </summary>
    private void cancel() {
        setActive(false);

        if (OnValidation != null)
            OnValidation.Invoke();
    }

    /// <summary>
    /// Buttons are hidden only on deactivation, so each display starts with none visible.
    /// </summary>
    private void setActive(bool value) {
        gameObject.SetActive(value);
        _isActive = value;

        if (value)
            onActivation.Invoke();
        else
            onDeactivation.Invoke();

        if(value == true)
            return;

        yesButton.gameObject.SetActive(value);
        noButton.gameObject.SetActive(value);
        validationButton.gameObject.SetActive(value);
    }

}
