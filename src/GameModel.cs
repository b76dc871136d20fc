using System;
using System.Collections.Generic;
using Components.Models.Services;
using UnityEngine;
using Components.Services.Locators;
using Components.Models.Services.Impl;
using Components.Contexts;
using Newtonsoft.Json;
using Components.UI.Native;
using Components.UI;
using Components.Models.Impl;
using Components.Services.Impl;

[Serializable]
public class GameModel
{
    public DeviceModel deviceModel;
    public UserModel userModel;
    public BaseInfo baseModel;
    public QiniuToken qiniuModel;
    public List<PicData> picDataList;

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
