/*
 * Fluent builder for web-page requests. Create returns a fresh instance, each setter assigns one
 * field and returns it, and AppNative.launchWeb sends the result as JsonUtility JSON.
 */
using System;
using UnityEngine;

[Serializable]
public class WebParams {
    public string url;
    /// <summary>
    /// All three flags stay false unless their setter is called.
    /// </summary>
    public bool showTitle;
    public bool showBack;
    public bool isFullScreen;

    public static WebParams Create()
    {
        return new WebParams();
    }

    public WebParams SetUrl(string url)
    {
        this.url = url;
        return this;
    }

    public WebParams ShowTitle(bool showTitle)
    {
        this.showTitle = showTitle;
        return this;
    }
    public WebParams ShowBack(bool showBack)
    {
        this.showBack = showBack;
        return this;
    }
    public WebParams IsFullScreen(bool isFullScreen)
    {
        this.isFullScreen = isFullScreen;
        return this;
    }
}
