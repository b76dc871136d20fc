/*
 * Lazily creates one shared AppManager on the first GetInstance call and keeps the App passed to
 * Init. GetApp returns that App, or null before Init has run.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class AppManager
{
    private static AppManager Instance;
    private App _app;

    public static AppManager GetInstance()
    {
        if (Instance == null)
        {
            Instance = new AppManager();
        }

        return Instance;
    }

    public void Init(App app)
    {
        _app = app;
    }

    public App GetApp()
    {
        return _app;
    }


    public void ResetScene()
    {
    }
}
