/*
 * A property attribute that holds a list of source field names and two flags, hideInInspector and
 * inverse. Every constructor fills the list by splitting one space-separated string. The
 * hideInInspector and inverse flags default to false unless a longer constructor sets them.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field |
                       System.AttributeTargets.Property |
                       System.AttributeTargets.Class |
                       System.AttributeTargets.Struct,
                       Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute {

    public string[] conditionalSourceFields = { };
    public bool hideInInspector = false;
    public bool inverse = false;

    public ConditionalHideAttribute(string sourceFieldsAttribute) {
        setupArray(sourceFieldsAttribute);
    }

    public ConditionalHideAttribute(string sourceFieldsAttribute, bool hideInInspector) {
        setupArray(sourceFieldsAttribute);
        this.hideInInspector = hideInInspector;
    }

    public ConditionalHideAttribute(string sourceFieldsAttribute, bool hideInInspector, bool inverse) {
        setupArray(sourceFieldsAttribute);
        this.hideInInspector = hideInInspector;
        this.inverse = inverse;
    }

    private void setupArray(string sourceFields) {
        // Splits on single spaces, so "a b" gives two names; doubled spaces give empty entries,
        // and a null string throws.
        conditionalSourceFields = sourceFields.Split(' ');
    }
}
