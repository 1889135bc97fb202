/*
 * Turns a collected message feature into a clickable area laid over one word of a rendered
 * message. apply finds the ExtendedText under the message and asks addTrigger for an invisible
 * child rectangle covering that word. It then attaches the click action: opening a URL for
 * HyperLink, or a SetTrad call for Coded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpecialMessageFeature
{
    public enum Features { HyperLink, Coded }

    public SpecialMessageFeature.Features feature;
    /// <summary>
    /// HyperLink expects {URL, shown text}; Coded expects {shown text, word passed to SetTrad}.
    /// </summary>
    public object[] parameters;

    public SpecialMessageFeature( Features feature, object[] parameters )
    {
        this.feature = feature;
        this.parameters = parameters;
    }

    public void apply( RectTransform rT )
    {
        switch ( feature )
        {
            case Features.HyperLink:
            addTrigger( rT.GetComponentInChildren<ExtendedText>(), (string)parameters[1], EventTriggerType.PointerClick ).callback.AddListener( ( eventData ) => { Application.OpenURL( (string)parameters[0] ); } );
            break;

            case Features.Coded:
            addTrigger( rT.GetComponentInChildren<ExtendedText>(), (string)parameters[0], EventTriggerType.PointerClick ).callback.AddListener( ( eventData ) => { CodedWordsManager.instance.SetTrad( (string)parameters[1], -1 ); } );
            break;
        }
    }

    /// <summary>
    /// Builds a transparent child of the text, positioned from the local bounds ExtendedText
    /// reports for interactablePart. It returns a new trigger entry for the caller to add listeners
    /// to.
    /// </summary>
    private EventTrigger.Entry addTrigger( ExtendedText textUI, string interactablePart, EventTriggerType triggerType )
    {
        RectTransform transform = new GameObject( "trigger" ).AddComponent<RectTransform>();
        transform.SetParent( textUI.rectTransform );

        // Anchor and pivot sit at the top-left corner, so the bounds' x and y are measured from
        // the text's top-left.
        transform.anchorMin = Vector2.up;
        transform.anchorMax = Vector2.up;
        transform.pivot = Vector2.up;
        transform.anchoredPosition3D = Vector3.zero;
        transform.localScale = Vector3.one;

        Rect rect = textUI.getLocalBoundsOf( interactablePart, new Vector2( 2f, 2f ), true );
        transform.anchoredPosition = new Vector2( rect.x, rect.y );
        transform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, rect.width );
        transform.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, rect.height );

        Image image = transform.gameObject.AddComponent<Image>();
        // Alpha 0 keeps it invisible, while the Image still gives the object a graphic for pointer
        // events to hit.
        image.color = new Color( 1f, 1f, 1f, 0f );

        CanvasGroup canvasGroup = transform.gameObject.AddComponent<CanvasGroup>();
        // Stops parent CanvasGroup settings from switching off this trigger's interaction.
        canvasGroup.ignoreParentGroups = true;

        EventTrigger eventTrigger = transform.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry eventTriggerEntry = new EventTrigger.Entry();
        eventTriggerEntry.eventID = triggerType;
        eventTrigger.triggers.Add( eventTriggerEntry );

        return eventTriggerEntry;
    }
}
