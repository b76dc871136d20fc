/*
 * Serializable holder for a single cid string and nothing else.
 */
using System;

[Serializable]
public class CidModel
{
    public string cid;
}
