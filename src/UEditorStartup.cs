/*
 * Declares an empty public class with no fields, methods or behavior.
 */
using UnityEditor;
using UnityEngine;

public class UEditorStartup
{

}
