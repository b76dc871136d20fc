/*
 * Serializable holder for a list of PositionIte entries, for Unity JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ConfigData {
   
    public List<PositionIte> views;
    public ConfigData() {

    }
}
