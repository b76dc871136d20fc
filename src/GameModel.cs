/*
 * Lazily created, process-wide holder for the device, user, base and upload-token models plus a
 * picture list. getInstance creates it on the first call and returns that same instance
 * afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Components.Services.Locators;
using Components.Contexts;
using Newtonsoft.Json;
using Components.UI;

[Serializable]
public class GameModel
{
    public DeviceModel deviceModel;
    public UserModel userModel;
    public BaseInfo baseModel;
    public QiniuToken qiniuModel;
    /// <summary>
    /// Starts empty rather than null on the single instance.
    /// </summary>
    public List<PicData> picDataList = new List<PicData>();

    private static GameModel mInstance = null;

    public static GameModel getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new GameModel();
        }
        return mInstance;
    }
}
