/*
 * Inspector settings for CSV input: main file name, field delimiter and extra files.
 */
using System;
using UnityEngine;

[Serializable]
public class FormatCsv : UnityEngine.MonoBehaviour
{
    public string filename = "translation.csv";
    public string delimiter = ";";
	public string[] additionalFiles;
}
