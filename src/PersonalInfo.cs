using Components.UI.Models;
using UnityEngine;

public class PersonalInfo
{
    public string nickname;
}
