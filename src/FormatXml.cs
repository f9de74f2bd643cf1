/*
 * Inspector component for the XML format, holding one boolean flag.
 */
using System;
using UnityEngine;

[Serializable]
public class FormatXml : UnityEngine.MonoBehaviour
{
    public bool notImplementedYet = true;
}
