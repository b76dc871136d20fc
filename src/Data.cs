/*
 * Serializable banner shapes: each BannerData has an action, an image and nested extra data, which
 * can carry a platform list and a Data object with a pid.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BannerData
{
    public string action;
    public string img;

    public BannerExtraData extra_data;
}

[Serializable]
public class BannerExtraData
{
    public string action;
    public string url;
    public string iosuin;
    public string ioskey;
    public string key;
    public string version;
    public List<string> platform;
    public Data data;
}

[Serializable]
public class Data
{
    public string pid;
}
