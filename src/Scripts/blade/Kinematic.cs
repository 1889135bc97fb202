//Unity
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//Require components
#region
[RequireComponent(typeof(Animator))]
#endregion
public class Kinematic : MonoBehaviour
{
  private GameObject _container;
  private Text _text;
  private RectTransform _caption;
  private Animator _animator;
  private Button _button;
  private ReceiverCanvasAlpha _receiver;

  /// <summary>
  /// Start hooks DestroyKinematic.execute on the root to this. Update invokes it once after the
  /// final caption.
  /// </summary>
  public UnityEvent onEnd = new UnityEvent();

  private Punchline _current;

  /// <summary>
  /// Current animation part. A punchline tagged with a part number is shown when that part is
  /// reached.
  /// </summary>
  private int _currentPart = 1;
  private bool _isPaused;
  private bool _end;
  ////////////////////////////////////////////

  void Awake()
  {
    // Requires a direct child named caption_container that holds a Text, Image, Button and
    // ReceiverCanvasAlpha.
    _container = (transform.FindChild("caption_container")).gameObject;
    _text = _container.GetComponentInChildren<Text>();
    _caption = _container.GetComponentInChildren<Image>().rectTransform;
    _animator = GetComponent<Animator>();
    _receiver = _container.GetComponent<ReceiverCanvasAlpha>();
    _button = _container.GetComponentInChildren<Button>();
    _button.onClick.AddListener(onClick);
  }

  void Start()
  {
    Transform root = getRoot();
    DestroyKinematic d = root.gameObject.AddComponent<DestroyKinematic>();
    onEnd.AddListener(d.execute);

    // The first punchline is found by the root's name with "(Clone)" cut off. If "(Clone)" is
    // absent, IndexOf returns -1 and Remove throws.
    _current = SearchEngine.instance.getFirstPunchlineWithTag(root.name.Remove(root.name.IndexOf("(Clone)")));
    updateCaption();
  }

  Transform getRoot()
  {
    Transform current = transform;
    Transform result = current;

    while(current.parent != null)
    {
      result = current.parent;
      current = current.parent;
    }

    return result;
  }
  ////////////////////////////////////////////

  public void onClick()
  {
    if(_current == null)
    {
      return;
    }

    if(_current.children.Count > 0)
    {
      // Only the first child is followed.
      _current = SearchEngine.instance.punchlines[_current.children[0]];
    }
    else
    {
      _current = null;
    }

    if(_current == null)
    {
      setActiveContainer(false);
      _end = true;
      return;
    }

    // When paused, a punchline tagged with the current part resumes the animator. When playing,
    // one tagged with the next part hides the caption until pause reaches that part. Example: in
    // part 1 the next punchline is tagged "2", so it hides; pause moves to part 2, finds the tag
    // and shows it.
    bool hasTag = _isPaused ? _current.isTagged(_currentPart.ToString()) : _current.isTagged((_currentPart + 1).ToString());
    if(hasTag)
    {
      if(_isPaused)
      {
        _animator.enabled = true;
        _isPaused = false;

        updateCaption();
      }
      else
      {
        setActiveContainer(false);
      }
    }
    else
    {
      updateCaption();
    }
  }

  public void pause()
  {
    // Moves to the next part. If the current punchline is not tagged with it, the animator stops
    // until a click resumes it.
    _currentPart++;

    if((_current != null) && _current.isTagged(_currentPart.ToString()))
    {
      updateCaption();
    }
    else
    {
      _animator.enabled = false;
      _isPaused = true;
    }
  }
  ////////////////////////////////////////////

  void updateCaption()
  {
    if(_current == null)
    {
      setActiveContainer(false);
      return;
    }

    // A fully shown caption is first rewound, with the button disabled and switchContainer handed
    // to the receiver by name. Otherwise the caption switches at once.
    if(_receiver.getProgress() == 1f)
    {
      _button.interactable = false;
      _receiver.rewind(gameObject, "switchContainer", _current);
    }
    else
    {
      switchContainer(_current);
    }
  }

  void setActiveContainer(bool value)
  {
    _button.interactable = value;

    if(value)
    {
      _receiver.play();
    }
    else
    {
      _receiver.rewind();
    }
  }

  void switchContainer(Punchline p)
  {
    _text.text = p.text;
    // Caption height fits the text plus kinematicMessageOffset.
    _caption.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (_text.preferredHeight + ValuesManager.instance.settings.kinematicMessageOffset));

    setActiveContainer(true);
  }
  ////////////////////////////////////////////

  // Update is called once per frame
  void Update ()
  {
    if(!_end)
    {
      return;
    }

    // Fires onEnd once layer 0's state is 90% through, then disables itself so the event fires
    // only once.
    if(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f)
    {
      onEnd.Invoke();
      enabled = false;
    }
  }
}
