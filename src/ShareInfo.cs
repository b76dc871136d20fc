/*
 * Fluent builder for share requests. Create returns a fresh instance, and each setter assigns one
 * field and returns the same object. AppNative.share serializes the result with JsonUtility, which
 * includes the List field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShareInfo {
    public string title;
    public string desc;
    public string iconUrl;
    public string webUrl;
    public string localPicPath;//图片路径，用于分享图片
    /// <summary>
    /// Kept alongside the single path; both are sent, and nothing here checks which one is set.
    /// </summary>
    public List<string> localPicPathList;
    /// <summary>
    /// Starts true, so the option stays on unless ShowWXFavorite(false) is called.
    /// </summary>
    public bool showWXFavorite = true;//显示微信收藏

    public static ShareInfo Create()
    {
        return new ShareInfo();
    }
    public ShareInfo SetTitle(string title)
    {
        this.title = title;
        return this;
    }

    public ShareInfo SetDesc(string desc)
    {
        this.desc = desc;
        return this;
    }

    public ShareInfo SetIconUrl(string iconUrl)
    {
        this.iconUrl = iconUrl;
        return this;
    }

    public ShareInfo SetLocalPicPath(string localPicPath)
    {
        this.localPicPath = localPicPath;
        return this;
    }

    public ShareInfo SetLocalPicPathList(List<string> localPicPathList)
    {
        this.localPicPathList = localPicPathList;
        return this;
    }

    public ShareInfo SetWebUrl(string webUrl)
    {
        this.webUrl = webUrl;
        return this;
    }

    public ShareInfo ShowWXFavorite(bool showWXFavorite)
    {
        this.showWXFavorite = showWXFavorite;
        return this;
    }
}
