/*
 * A menu action that runs the base action and then sets a Text's color. The Text is looked up on
 * this object first, then among its children; if none is found, only the base action runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeTextColorAction : MenuAction
{
    private Text _text;
    public Color color = Color.white;
    
    void Awake()
    {
        _text = GetComponent<Text>();
        if (_text == null)
            _text = GetComponentInChildren<Text>();
    }

    public override void execute()
    {
        base.execute();
        if (_text == null)
            return;

        _text.color = color;
    }
}
