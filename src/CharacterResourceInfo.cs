/*
 * Serializable data record for one character: store key, name, type, nationality, description,
 * integer old.
 */
using UnityEngine;

[System.Serializable]
public class CharacterResourceInfo
{
    public string keyStore;
    public string heroName;
    public CHARACTER_TYPE characterType;
    public string nationality;
    public string description;
    public int old;
}
