using System.Collections;
using Components.Contexts;
using Components.Execution;
using Components.Services.Locators;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message to the user: its text shows over the views for two seconds.
/// </summary>
public class Toast
{
    public static void Show(string text)
    {
        Log.I("Toast: " + text);
        ApplicationContext oContext = ApplicationContext.Instance;
        Text oText = oContext.GetService<ResourcesViewLocator>().LoadView<Text>("Prefabs/Toast", oContext.Canvas);
        oText.text = text;
        Executors.RunOnCoroutineNoReturn(Hide());

        IEnumerator Hide()
        {
            yield return new WaitForSeconds(2f);
            if (oText != null)
            {
                Object.Destroy(oText.gameObject);
            }
        }
    }
}
