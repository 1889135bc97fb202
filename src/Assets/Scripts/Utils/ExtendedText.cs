/*
 * A Text that copies its laid-out lines and characters on each mesh rebuild. It uses them to
 * compute a local rectangle around the first occurrence of a substring, with optional padding and
 * rich-text tags skipped.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class ExtendedText : Text {

    private IList<UILineInfo> _lines;
    private IList<UICharInfo> _characters;

    /// <summary>
    /// The copies are taken after the base builds the mesh. getLocalBoundsOf needs this to have run
    /// at least once.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper toFill) {
        base.OnPopulateMesh(toFill);
        _lines = new List<UILineInfo>(cachedTextGeneratorForLayout.lines);
        _characters = new List<UICharInfo>(cachedTextGeneratorForLayout.characters);
    }

    /// <summary>
    /// Lines before the substring's line lower y by their height. On the matching line, x adds up
    /// the rounded widths of the characters before the substring, and the loop stops there.
    /// </summary>
    public Rect getLocalBoundsOf(string part, Vector2 offset, bool ignoreChevrons = false) {
        int beginIndex = text.IndexOf(part);
        int endIndex = beginIndex + part.Length - 1;

        // ---

        Rect localBounds = new Rect(); // in relation to root

        // ---

        for(int i = 0; i < _lines.Count; i++) {
            // A line is skipped when the next line starts at or before the substring. E.g. with
            // two 20-high lines before it, y ends at -40.
            if(i < _lines.Count - 1) {
                if(_lines[i + 1].startCharIdx <= beginIndex) {
                    localBounds.y -= _lines[i].height;
                    continue;
                }
            }

            if(i != _lines.Count - 1) {
                if(_lines[i].startCharIdx >= endIndex) {
                    // on passe son chemin
                    continue;
                }
            }

            localBounds.height = _lines[i].height;
            // Width takes the first character's width for every character: 5 characters 12 wide
            // with offset.x 4 give 68.
            localBounds.width = _characters[beginIndex].charWidth * part.Length + (2 * offset.x);

            var chevron = false;

            // ignorer les chevrons
            for(int j = _lines[i].startCharIdx; j < beginIndex; j++) {

                // With ignoreChevrons, characters from '<' through '>' add no width, so rich-text
                // tags don't shift x.
                if(ignoreChevrons) {

                    // ignorer le contenu contenu dans des chevrons
                    if(text[j] == '<') {
                        chevron = true;
                    }

                    if(text[j] == '>') {
                        chevron = false;
                        continue;
                    }

                    // passer le comportement des caractères
                    if(chevron)
                        continue;

                }

                // résolution du problème de largeur variable
                if(float.IsNaN(_characters[j].charWidth))
                    continue;

                // Widths are rounded per character, and NaN widths are skipped.
                localBounds.x += Mathf.RoundToInt(_characters[j].charWidth);

            }

            // Shifts the box left by offset.x, so the widened rectangle is padded evenly on both
            // sides.
            localBounds.x -= offset.x;
            localBounds.y += offset.y;

            break;
        }

        // Subtracts half the space the text leaves unused: a rect 300 high with text 200 high
        // moves y down 50.
        localBounds.y -= (rectTransform.rect.height - preferredHeight) * 0.5f;

        return localBounds;
    }

}
