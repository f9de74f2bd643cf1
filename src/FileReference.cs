/*
 * Inspector data pairing a path or URL with the platforms it applies to.
 */
using System;
using UnityEngine;
using Translation;

[Serializable]
public class FileReference : UnityEngine.MonoBehaviour
{
    public EPlatform[] platforms;
    public string pathOrUrl = "";
}
