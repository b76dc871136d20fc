/*
 * Serializable picture-progress response: one data object whose fields, including is_new and
 * progress, are all strings.
 */
using System;

[Serializable]
public class PicProgressModel
{
    public PicProgressData data;
}

[Serializable]
public class PicProgressData
{
    public string pid;
    public string lock_type;
    public string lock_data;
    public string is_new;
    public string res_version;
    public string ad_color_no;
    public string id;
    public string origin_uuid;
    public string data_version;
    public string progress;
}
