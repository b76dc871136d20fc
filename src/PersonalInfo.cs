/*
 * Plain holder for one nickname field, not marked Serializable.
 */
using UnityEngine;

public class PersonalInfo
{
    public string nickname;
}
