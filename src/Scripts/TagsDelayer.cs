/*
 * Schedules tag activations and deactivations to happen a number of turns later. Four parallel
 * lists hold one pending entry per index. activateTagWithDelay appends to all of them, and update
 * counts every entry down and fires the due ones through Punchline. removeAt deletes an index from
 * all four lists together so they stay aligned.
 */
using System.Collections.Generic;
using UnityEngine;

public class TagsDelayer : MonoBehaviour
{
	// ============================================ SINGLETON
	static TagsDelayer _instance;
	/// <summary>
	/// Returns the scene instance, or creates a [TAGS_DELAYER] GameObject for it when none exists.
	/// </summary>
	public static TagsDelayer instance
	{
		get
		{
			if ( _instance == null )
			{
				_instance = FindObjectOfType<TagsDelayer>();

				if ( _instance == null )
				{
					_instance = new GameObject( "[TAGS_DELAYER]" ).AddComponent<TagsDelayer>();
				}
			}

			return _instance;
		}
	}





	// ============================================ PROPREITIES
	private List<string> _tagsToActivate;
	private List<string> _tagsToDeactivate;
	private List<int> _turns;
	private List<string> _playersToAffect;





	// ============================================ MONOBEHAVIOUR
	void Awake()
	{
		if ( _instance == null )
		{
			_instance = this;
		}
		else
		{
			// A duplicate destroys its whole GameObject before its lists are created.
			DestroyImmediate( gameObject );
			return;
		}

        createLists();
	}





    // ============================================ PRIVATE
    private void createLists()
    {
        _tagsToActivate = new List<string>();
        _tagsToDeactivate = new List<string>();
        _turns = new List<int>();
        _playersToAffect = new List<string>();
    }





    // ============================================ INTERFACE
	public void activateTagWithDelay( string tagToActivate, string tagToDeactivate, int turnsNumber, string playerToAffect )
	{
		// A tag that is already pending is blanked in its older entry, so only the newest schedule
		// applies it; the old entry still counts down and fires with an empty string.
		if ( _tagsToActivate.Contains( tagToActivate ) ) _tagsToActivate[_tagsToActivate.IndexOf( tagToActivate )] = string.Empty;
		if ( _tagsToDeactivate.Contains( tagToDeactivate ) ) _tagsToDeactivate[_tagsToDeactivate.IndexOf( tagToDeactivate )] = string.Empty;

		_tagsToActivate.Add( tagToActivate );
		_tagsToDeactivate.Add( tagToDeactivate );
		_turns.Add( turnsNumber );
		_playersToAffect.Add( playerToAffect );
	}

	/// <summary>
	/// This is not Unity's Update (message names are case-sensitive), so it advances only when
	/// called, one turn per call. An entry added with 2 turns fires on the second call, and one
	/// added with 0 or 1 fires on the next call.
	/// </summary>
	public void update()
	{
        // Iterates backwards so that removing a fired entry does not shift the ones still to
        // visit.
        for ( int i = _turns.Count - 1; i >= 0; i-- )
        {
            _turns[i]--;

            if ( _turns[i] <= 0 )
            {
                Punchline.ActivateTags( _tagsToActivate[i], _playersToAffect[i] );
                // For the same entry, activation runs before deactivation.
                Punchline.DeactivateTags( _tagsToDeactivate[i], _playersToAffect[i] );
                removeAt( i );
            }
        }
	}

    private void removeAt( int index )
    {
        _tagsToActivate.RemoveAt( index );
        _tagsToDeactivate.RemoveAt( index );
        _turns.RemoveAt( index );
        _playersToAffect.RemoveAt( index );
    }
}
