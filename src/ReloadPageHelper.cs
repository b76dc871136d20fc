/*
 * Lazily created shared instance holding a public MonoBehaviour field; getInstance creates it on
 * first call and returns it afterward.
 */
using Components.Contexts;
using Components.Services.Locators;
using Components.Utilities;
using UnityEngine;

public class ReloadPageHelper
{
    public MonoBehaviour mono;
    private static ReloadPageHelper mInstance;
    public static ReloadPageHelper getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new ReloadPageHelper();
        }
        return mInstance;
    }
}
