/*
 * Loading screen view whose back button and native back event both run the same stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Components.Services.Locators;
using Components.Contexts;
using Components.UI;

public class LoadingScene : UIView
{

    public Button Back;
    public Action callback;
    /// <summary>
    /// Listeners are cleared before adding, so repeated calls leave a single handler; a null
    /// callback makes back do nothing.
    /// </summary>
    public void ShowBack(bool show=true, Action callback=null)
    {
        this.callback = callback;
        this.Back.gameObject.SetActive(show);
        this.Back.onClick.RemoveAllListeners();
        this.Back.onClick.AddListener(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }
    
    protected override void OnNativeBack(ViewType viewType)
    {
        if (callback != null)
        {
            callback();
        }
    }
}
