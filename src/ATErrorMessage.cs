/*
 * Serializable class carrying one public message string, usable with JsonUtility.
 */
using System;
[Serializable]
public class ATErrorMessage
{
    public string message;
}
