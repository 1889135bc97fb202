/*
 * Persistent singleton holding named integer counters. A counter is created on first use and
 * accumulates after that, and copyCountersFrom replaces the whole set.
 */
using UnityEngine;
using System.Collections.Generic;

public class CountersManager : MonoBehaviour
{
    private static CountersManager _instance;

    public static CountersManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CountersManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("[COUNTERS_MANAGER]").AddComponent<CountersManager>();
                }
            }
            return _instance;
        }
    }

    private Dictionary<string, int> _counters;

    ///////////////////////////////////////////////
    // GET / SET
    ///////////////////////////////////////////////

    public Dictionary<string, int> counters
    {
        // Returns the live dictionary, not a copy.
        get
        {
            return _counters;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
            return;
        }

        _counters = new Dictionary<string, int>();
    }

    public void copyCountersFrom(Dictionary<string, int> from)
    {
        // Clearing first makes the result match from exactly; passing counters itself leaves the
        // set empty.
        _counters.Clear();
        foreach (KeyValuePair<string, int> cpl in from)
        {
            _counters.Add(cpl.Key, cpl.Value);
        }
    }

    ///////////////////////////////////////////////
    // CREATING COUNTERS
    ///////////////////////////////////////////////

    private void addCounter(string name, int value = 0)
    {
        // An existing counter keeps its value.
        if (_counters.ContainsKey(name))
        {
            return;
        }
        _counters.Add(name, value);
    }

    ///////////////////////////////////////////////
    // MODIFY COUNTERS
    ///////////////////////////////////////////////

    public void setCounter(string name, int valueToAdd)
    {
        // Adds valueToAdd, creating the counter with that value first, so setCounter("x", 3)
        // called twice leaves x at 6.
        if (!_counters.ContainsKey(name))
        {
            addCounter(name, valueToAdd);
            return;
        }
        _counters[name] += valueToAdd;
    }

    public bool getCounterValue(string name, out int value)
    {
        // A missing name returns false, with value set to 0 by TryGetValue.
        return _counters.TryGetValue(name, out value);
    }
}
