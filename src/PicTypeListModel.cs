/*
 * Serializable home list: PicData entries carry PicProgressData's fields plus a title, with is_new
 * as a bool rather than a string.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HomeListData
{
    public List<PicData> list;
}

[Serializable]
public class PicData
{
    public string pid;
    public string title;
    public string lock_type;
    public string lock_data;
    public bool is_new;
    public string res_version;
    public string ad_color_no;
    public string id;
    public string origin_uuid;
    public string data_version;
    public string progress;
}
