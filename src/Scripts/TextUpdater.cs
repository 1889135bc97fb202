/*
 * Lays out the scrolling conversation view. Messages and pictures are appended to pooled chunks
 * stacked inside a content container, and the outer scroll rectangle is resized to fit them plus
 * whatever sits below. _yValue is the running content height: every addition or chunk resize
 * changes it, then the container is resized, the buttons are moved below it and the scroll height
 * is recomputed. Chunks are chained through their resize events so only the newest one reports
 * height changes here. The reset button and the waiting and other-turn feedbacks are placed under
 * the messages and kept there as the content grows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class TextUpdater : MonoBehaviour
{
    // ============================================ SINGLETON
    static TextUpdater _instance;
    /// <summary>
    /// Prefers an existing instance; otherwise the component is added to the scene object named
    /// content.
    /// </summary>
    public static TextUpdater instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = FindObjectOfType<TextUpdater>();

                if ( _instance == null )
                {
                    _instance = GameObject.Find( "content" ).AddComponent<TextUpdater>();
                }
            }

            return _instance;
        }
    }





	// ============================================ PROPERTIES
    [HeaderAttribute( "General Settings" )]
	public GameObject message;
    public RectTransform buttons;
    public RectTransform resetButton;
    public RectTransform waitingFeedback;
    public RectTransform otherPlayerTurnFeedback;

    // Constants
    private RectTransform _punchlinesContainer;
    private RectTransform _canvas;

    // Variable
    private float _yValue;
    /// <summary>
    /// _transform is this object's own rect, the scrollable area. _toAdd is the extra element last
    /// placed under the messages, kept so onChunkChange can move it again.
    /// </summary>
    private RectTransform _transform;
    private RectTransform _toAdd;
    private List<SpecialMessageFeature> _featuresToAdd;
    /// <summary>
    /// The chunk receiving new messages; it stays null until the first message arrives, which is
    /// what isEmpty checks.
    /// </summary>
    private Chunk _currentChunk;
    /// <summary>
    /// Counts created chunks, used only to name them chunk_0, chunk_1 and so on.
    /// </summary>
    private int _chunksNb;

    [HeaderAttribute( "Animations" )]
    public UnityEvent onResizeRect = new UnityEvent();
    public enum AnchorType { Left, Right, Center }





    // ============================================ MONOBEHAVIOUR
    void Awake()
    {
        // Also accepts _instance == this, which happens when the getter found this component
        // before its Awake ran.
        if ( _instance == null || _instance == this )
        {
            _instance = this;
        }
        else
        {
            DestroyImmediate( this );
            return;
        }

        _transform = GetComponent<RectTransform>();
        _punchlinesContainer = transform.FindChild( "content" ).GetComponent<RectTransform>();
        _canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        _featuresToAdd = new List<SpecialMessageFeature>();
    }





    // =========================== INTERFACE (public)
    public bool isEmpty()
    {
        return _currentChunk == null;
    }

    public bool isAtBottom( float percent )
    {
        percent = Mathf.Clamp01( percent );
        // True when the scroll rect's bottom edge is no lower than the canvas height plus percent
        // of it below the anchor. E.g. canvas 1000 and percent 0.1 give a limit of -1100; y 500
        // with height 1500 gives -1000, so the result is true.
        return _transform.anchoredPosition.y - _transform.rect.height >= -_canvas.rect.height - _canvas.rect.height * percent;
    }

    public void addNewMessage( string text, string tilesType, bool isPunchline, bool isNeutral, string punchlineID = "" )
    {
        // Whitespace-only text adds nothing.
        if ( text.Trim() == "" ) return;

        int yValueAdd;
        // The chunk reports how much height the message took, and that amount extends the layout.
        getChunk().addMessage( text, tilesType, isPunchline, isNeutral, punchlineID, out yValueAdd );
        updateRect( yValueAdd );
    }

    public void addNewPicture( Sprite picture, float ratio, string punchlineID )
    {
        if ( picture == null ) return;

        int yValueAdd;
        getChunk().addPicture( picture, ratio, punchlineID, out yValueAdd );
        updateRect( yValueAdd );
    }

    private Chunk getChunk()
    {
        // if messages limit reached : create a new chunk
        if ( _currentChunk != null && _currentChunk.messagesNumber() < ValuesManager.instance.settings.messagesPerChunk )
        {
            return _currentChunk;
        }

        // getting a new chunk
        Chunk lastChunk = _currentChunk;
        // A new chunk is started when there is none yet or the current one already holds
        // messagesPerChunk messages. It is placed at -_yValue, right under the existing content.
        _currentChunk = ObjectsPooler.instance.instantiate( "chunk" ).GetComponent<Chunk>();
        _currentChunk.name = "chunk_" + _chunksNb;
        _currentChunk.rectTransform.SetParent( _punchlinesContainer );
        _currentChunk.setup( _punchlinesContainer.rect.width, _transform );
        _currentChunk.rectTransform.anchoredPosition = Vector2.down * _yValue;
        _chunksNb++;

        // chunks callbacks
        if ( lastChunk != null )
        {
            // The old chunk now drives the new chunk's replaceChunk, and onChunkChange moves to
            // the new chunk, so only the newest chunk reports height deltas here.
            lastChunk.eventResizeOrMove += _currentChunk.replaceChunk;
            lastChunk.eventResizeOrMove -= onChunkChange;
        }

        _currentChunk.eventResizeOrMove += onChunkChange;

        // current chunk getting messages
        return _currentChunk;
    }

    private void updateRect( float yValue )
    {
        _yValue += yValue;
        _punchlinesContainer.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, _yValue );
        updateButtonsPosition();

        // The scroll rect is not resized while ValuesManager.retrieving is set.
        if ( !ValuesManager.instance.retrieving ) resizeScrollRect( null );
    }

    public void activateResetButton()
    {
        if ( resetButton == null ) return;

        resetButton.gameObject.SetActive( true );
        // Placed at the container's bottom edge, then counted into the scroll height.
        resetButton.anchoredPosition = Vector2.up * ( _punchlinesContainer.anchoredPosition.y - _punchlinesContainer.rect.size.y );
        resizeScrollRect( resetButton );
    }

    public void activateWaitingFeedback( bool value )
    {
        if ( waitingFeedback == null ) return;

        waitingFeedback.gameObject.SetActive( value );
        // Hiding only deactivates it; the scroll height is left unchanged.
        if ( !value ) return;

        waitingFeedback.anchoredPosition = Vector2.up * (_punchlinesContainer.anchoredPosition.y - _punchlinesContainer.rect.size.y);
        resizeScrollRect( waitingFeedback );
    }

    public void activateOtherPlayerTurnFeedback( bool value )
    {
        if ( otherPlayerTurnFeedback == null ) return;

        otherPlayerTurnFeedback.gameObject.SetActive( value );
        if ( !value ) return;

        otherPlayerTurnFeedback.anchoredPosition = Vector2.up * (_punchlinesContainer.anchoredPosition.y - _punchlinesContainer.rect.size.y);
        resizeScrollRect( otherPlayerTurnFeedback );
    }

    private void applyEndingFunctions( RectTransform rT )
    {
        for ( int i = 0; i < _featuresToAdd.Count; i++ )
        {
            _featuresToAdd[i].apply( rT );
        }
    }

    private void updateButtonsPosition()
    {
        if ( buttons == null ) return;

        // The buttons sit distanceBetweenMessagesAndButtons below the container's bottom edge.
        buttons.anchoredPosition = Vector2.up * ( _punchlinesContainer.anchoredPosition.y - _punchlinesContainer.rect.height ) + Vector2.down * ValuesManager.instance.settings.distanceBetweenMessagesAndButtons;
    }

    public void resizeScrollRect()
    {
        // After the game ends, the reset button is counted below the messages instead of the
        // buttons.
        resizeScrollRect( GameManager.instance.end ? resetButton : null );
    }

    private void resizeScrollRect( RectTransform toAdd, bool animate = true )
    {
        _toAdd = toAdd;

        // Height = container offset + container height + whatever is below. E.g. container at -50
        // with height 800, no extra element, buttons 120 tall and a gap of 20: 50 + 800 + 20 + 120
        // = 990.
        float y = Mathf.Abs( _punchlinesContainer.anchoredPosition.y ) + _punchlinesContainer.rect.size.y;

        if ( toAdd != null )
        {
            y += toAdd.rect.size.y + ValuesManager.instance.settings.distanceBetweenButtons;
        }
        else
        {
            // The gap is added only when the buttons have height.
            if ( buttons.rect.size.y != 0f ) y += ValuesManager.instance.settings.distanceBetweenMessagesAndButtons;
            y += buttons.rect.size.y;
        }

        _transform.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, y );

        // Listeners of onResizeRect run only for animated resizes.
        if ( animate ) onResizeRect.Invoke();
    }

    public void resizeAndReplaceScrollRect()
    {
        resizeScrollRect( null, false );

        if ( _transform.anchoredPosition.y - _transform.rect.size.y > _canvas.rect.height ) return;

        // Shifts the rect so its bottom edge lands at minus the canvas height. E.g. y 0, height
        // 1500 and canvas 1000 give delta 500, new y 500 and bottom edge -1000.
        float delta = -_transform.anchoredPosition.y + _transform.rect.size.y - _canvas.rect.height;
        _transform.anchoredPosition += Vector2.up * delta;
    }





    // =========================== INTERFACE (private)
    private void onChunkChange( float delta )
    {
        // Same steps as updateRect using the chunk's delta, except that the extra element is moved
        // back under the container and the resize is not animated.
        _yValue += delta;
        _punchlinesContainer.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, _yValue );
        updateButtonsPosition();
        if ( _toAdd != null ) _toAdd.anchoredPosition = Vector2.up * ( _punchlinesContainer.anchoredPosition.y - _punchlinesContainer.rect.size.y );
        resizeScrollRect( _toAdd, false );
    }
}
