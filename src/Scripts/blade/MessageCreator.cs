//Unity
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TilesStyle
{
  /// <summary>
  /// Compared for exact equality with the tiles string given to createMessageOfType and getInfo.
  /// </summary>
  public string name;
  public TextUpdater.AnchorType anchor = TextUpdater.AnchorType.Center;
  public Sprite sprite;
  // x : space before the message, y : space after it.
  public Vector2 spacing = new Vector2(10, 10);
}

public class MessageInfo
{
  public Vector2 delta;
  public float ySize;
}

public class MessageCreator : MonoBehaviour
{
  public TilesStyle[] tilesStyles;
  public int fontSize = 30;
  public float maxWidth = 600;
  public Vector2 padding = new Vector2(20, 15);

  /// <summary>
  /// An inactive Text used only to ask the font layout for preferred sizes; no message ever shows
  /// it.
  /// </summary>
  private Text _measure;
  //////////////////////////////////////////////

  void Awake()
  {
    _measure = new GameObject("measure", typeof(RectTransform)).AddComponent<Text>();
    _measure.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
    _measure.transform.SetParent(transform);
    _measure.gameObject.SetActive(false);
  }
  //////////////////////////////////////////////

  /// <summary>
  /// Creates (or reuses the given object as) a message of the tiles style, sized to its text.
  /// </summary>
  public RectTransform createMessageOfType(GameObject go, string name, string tiles, string text, out Vector2 sizeDelta, out TextUpdater.AnchorType anchorType)
  {
    // With no object to reuse, a fresh message is taken from the pooler under the template's name.
    if(go == null)
    {
      go = ObjectsPooler.instance.instantiate("message_template");
    }
    go.name = name;

    TilesStyle style = getStyle(tiles);
    Vector2 size = measure(text);

    RectTransform rT = go.GetComponent<RectTransform>();
    rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
    rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);

    Text t = go.GetComponentInChildren<Text>();
    t.fontSize = fontSize;
    t.text = text;
    // The text is inset by the padding on both sides: a 300 by 70 message with padding (20, 15)
    // gets a 260 by 40 text area.
    t.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x - padding.x * 2);
    t.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y - padding.y * 2);

    if(style != null && style.sprite != null)
    {
      Image i = go.AddComponent<Image>();
      i.sprite = style.sprite;
      i.raycastTarget = false;
    }

    // A tiles name with no style gives zero spacing and a centred anchor.
    sizeDelta = style == null ? Vector2.zero : style.spacing;
    anchorType = style == null ? TextUpdater.AnchorType.Center : style.anchor;
    return rT;
  }

  /// <summary>
  /// Gives the sizes of a message of the tiles style without building it.
  /// </summary>
  public MessageInfo getInfo(string tiles, string text)
  {
    TilesStyle style = getStyle(tiles);

    MessageInfo info = new MessageInfo();
    info.delta = style == null ? Vector2.zero : style.spacing;
    // Measured exactly as createMessageOfType measures, so a layout planned from this height
    // matches the built message.
    info.ySize = measure(text).y;
    return info;
  }
  //////////////////////////////////////////////

  private TilesStyle getStyle(string tiles)
  {
    // The first style with the name wins.
    for(int i = 0; i < tilesStyles.Length; i++)
    {
      if(tilesStyles[i].name == tiles)
      {
        return tilesStyles[i];
      }
    }
    return null;
  }

  private Vector2 measure(string text)
  {
    _measure.fontSize = fontSize;
    _measure.text = text;
    // Measuring first at the widest allowed text width makes long text wrap there; the width is
    // then narrowed to the preferred width so short text gets a narrow bubble, and the height is
    // read at that final width. With maxWidth 600 and padding 20, text 200 wide gives a 240-wide
    // message, and text wanting 900 is held to 560, giving 600.
    _measure.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, maxWidth - padding.x * 2);

    float width = Mathf.Min(_measure.preferredWidth, maxWidth - padding.x * 2);
    _measure.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);

    return new Vector2(width + padding.x * 2, _measure.preferredHeight + padding.y * 2);
  }
  //////////////////////////////////////////////
}
