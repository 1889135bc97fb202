/*
 * Holds a player's active tags as a list of strings. addTag filters out duplicates and banned
 * tags, containsTag reads a leading '!' as negation, and returnTags and setTags convert the list
 * to and from a comma-separated string.
 */
using System.Collections.Generic;
using System.Linq;
public class PlayerInfo
{
    private List<string> _activeTags;

    public PlayerInfo()
    {
        _activeTags = new List<string>();
    }

    /// <summary>
    /// Returns the live list, not a copy, so edits made by callers change this player's tags.
    /// </summary>
    public List<string> tags
    {
        get
        {
            return _activeTags;
        }
    }

    public void addTag(string tag)
    {
        if (string.IsNullOrEmpty(tag))
        {
            return;
        }
        // Tags that are already present, or that appear in SearchEngine.instance.banTags, are
        // dropped without notice.
        if (!containsTag(tag) && !SearchEngine.instance.banTags.Contains(tag))
        {
            _activeTags.Add(tag);
        }
    }

    public void copyTagsFrom(List<string> tagsToAdd)
    {
        // ToList builds a new list, so later changes to tagsToAdd do not reach this player; no ban
        // or duplicate filtering happens here.
        _activeTags = tagsToAdd.ToList();
    }

    public void removeTag(string tag)
    {
        if (string.IsNullOrEmpty(tag))
        {
            return;
        }
        // Scans from the end and stops at the first hit, so only the last occurrence of a repeated
        // tag is removed.
        for(int i = _activeTags.Count-1; i >= 0; --i)
        {
            if (_activeTags[i] == tag)
            {
                _activeTags.RemoveAt(i);
                break;
            }
        }
    }

    public bool containsTag(string tagName)
    {
        if (string.IsNullOrEmpty(tagName))
        {
            return false;
        }
        // A leading '!' inverts the test: with tags [a], "!a" gives false and "!b" gives true.
        bool inv = tagName[0] == '!';
        if (inv)
        {
            tagName = tagName.Substring(1);
        }
        foreach(string tag in _activeTags)
        {
            if (tag == tagName)
            {
                if (inv) { return false; }
                return true;
            }
        }
        if (inv) { return true; }
        return false;
    }

    public string returnTags()
    {
        string str = string.Empty;
        // Joins with commas, so [a, b] becomes "a,b", the format that setTags reads back.
        for (int i = 0; i < tags.Count; ++i)
        {
            str += tags[i];
            if (i < tags.Count-1)
            {
                str += ",";
            }
        }
        return str;
    }

    public void setTags(string s)
    {
        // Skips addTag's ban and duplicate checks; splitting an empty string yields one empty
        // entry.
        tags.Clear();
        string[] split = s.Split(',');
        for (int i = 0; i < split.Length; ++i)
        {
            tags.Add(split[i]);
        }
    }

    public void clearTags()
    {
        _activeTags.Clear();
    }
}
