/*
 * Serializable wrapper holding one PicProgressData under the field data.
 */
using System;

[Serializable]
public class PicProgressResultModel
{
    public PicProgressData data;
}
