using System;
using System.Collections.Generic;

/// <summary>
/// The banner list from getBannerList.
/// </summary>
[Serializable]
public class BannerModel
{
    public List<BannerData> list;
}
