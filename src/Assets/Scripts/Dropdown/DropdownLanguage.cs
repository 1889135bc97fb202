/*
 * Sets the global language by casting a dropdown index to Language.
 */
using UnityEngine;

public class DropdownLanguage : MonoBehaviour
{
    public void execute(int value)
    {
        LanguageManager.instance.lang = (Language)value;
    }
}
