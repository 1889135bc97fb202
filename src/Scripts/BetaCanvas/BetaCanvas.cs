/*
 * Keeps one BetaCanvas alive across scene loads. The instance getter returns the object already
 * registered, otherwise one found in the scene, otherwise a new "[BETA_CANVAS]" object. Awake
 * registers the first copy and destroys any later one.
 */
using UnityEngine;

public class BetaCanvas : MonoBehaviour
{
    private static BetaCanvas _instance;



    public static BetaCanvas instance   //Singleton
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BetaCanvas>();
                if (_instance == null)
                {
                    _instance = new GameObject("[BETA_CANVAS]").AddComponent<BetaCanvas>();
                }
            }
            return _instance;
        }
    }
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // The return skips DontDestroyOnLoad, so a duplicate is never marked persistent.
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }
}
