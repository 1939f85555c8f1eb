using System;
using I2.Loc;
using UniRx;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

/// <summary>
/// Serializable so Unity can save entries in inspector fields and lists.
/// </summary>
[Serializable]
public class FixOffsetPosition
{
    public string Path;
    public float OffsetHeigh;

    public FixOffsetPosition(string _path)
    {
        Path = _path;
        OffsetHeigh = 0;
    }
}
