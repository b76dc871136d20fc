/*
 * Shows a mode's icon, using the grey image while its progress, parsed with the invariant culture,
 * is below 1, so "0.5" gives grey and "1" gives the normal icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityImageLoader;

public class HomeHelper
{
    public static void LoadIcon(ModeResData data)
    {
        DisplayOption option = DisplayOption.GetDefaultDisplayOption();
        option.loadErrorImagePath = "Sprites/homepage/item_placeholder";
        string path = (float.Parse(data.m_oProgress, System.Globalization.CultureInfo.InvariantCulture) < 1f ? data.m_sIconGreyPath : data.m_sIconPath);
        ImageLoader.GetInstance().Display(data.m_oIcon, path, option);

        data.gameObject.SetActive(true);
    }
}
