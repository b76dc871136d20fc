/*
 * Serializable holder with two public string fields, e and ev.
 */
using System;

[Serializable]
public class AliLogInfo{
    public string e;
    public string ev;
}
