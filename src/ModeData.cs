/*
 * Serializable model list; each ModeData holds path, prefab, icon and title strings.
 */
using System.Collections.Generic;

[System.Serializable]
public class ModeDataLists
{
    public List<ModeData> Models;
}
[System.Serializable]
public class ModeData
{
    public string Path;
    public string Prefab;
    public string Icon;
    public string Title;
} 
