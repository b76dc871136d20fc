/*
 * Event names passed as the first argument to AliLog reports.
 */
using UnityEngine;

public class AliLogConst
{
    public static string APP_ENTRY = "app_entry";
    public static string AUTH = "auth";
}
