/*
 * Field attribute that stores the name of a method and a button width; the width starts from the
 * shared static kDefaultButtonWidth when the attribute is created.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field)]
public class InspectorButtonAttribute : PropertyAttribute
{
    /// <summary>
    /// Mutable and static: changing it affects only attributes constructed afterwards.
    /// </summary>
    public static float kDefaultButtonWidth = 150;

    public readonly string MethodName;

    private float _buttonWidth = kDefaultButtonWidth;

    public InspectorButtonAttribute(string MethodName)
    {
        this.MethodName = MethodName;
    }

    public float ButtonWidth
    {
        get { return _buttonWidth; }
        set { _buttonWidth = value; }
    }
}
