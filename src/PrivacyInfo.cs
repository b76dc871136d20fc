/*
 * Serializable holders for device identifiers, with two Android-side ids grouped in a nested
 * DeviceIds.
 */
using System;
using UnityEngine;

/**
 * 用户隐私信息
 */
[Serializable]
public class PrivacyInfo
{
    public string idfa;
    public string openudid;
    public string imei;
    public string mac;
    public DeviceIds deviceIds;
}

[Serializable]
public class DeviceIds
{
    public string oaid;
    public string androidId;
}
