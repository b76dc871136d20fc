/*
 * Holds the data of one picture tile and draws its title, icon, progress overlay and "new" badge.
 * MineView fills the path fields and then calls SetPicData, which copies the picture's id, version
 * and progress and redraws the progress and badge from them. SetIcon keeps the texture so that
 * Destroy can free it together with the Image component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Components.UI;

/// <summary>
/// 列表项数据结构
/// </summary>
public class ModeResData : MonoBehaviour
{
    [HideInInspector]
    public string m_sModePath; //模型路径

    [HideInInspector]
    public string m_sPrefab;//当前设备预设prefab

    [HideInInspector]
    public string m_sIconPath;    //屏幕的缩略图

    [HideInInspector]
    public string m_sIconGreyPath;    //屏幕的缩略图

    [HideInInspector]
    public string m_oTitle;

    [HideInInspector]
    public string m_oPid;

    [HideInInspector]
    public string m_oDataVersion;  //当前作品版本号

    [HideInInspector]
    public string m_oProgress;

    [HideInInspector]
    public bool m_bIsFile;  //当前是否为文件

    [HideInInspector]
    public bool m_bIsBanner;

    [HideInInspector]
    public PicData m_oPicData;

    public Text m_oTitleText;
    public Image m_oIcon;
    public Slider m_oSlider;
    public Text m_oProgressText;   //百分比
    public GameObject m_oImageMask;
    public Image m_oNewImage;

    Texture2D m_oIconTexture;

    /// <summary>
    /// Wraps the whole texture in a sprite with its pivot at the bottom-left corner, and keeps the
    /// texture so Destroy can release it later.
    /// </summary>
    public void SetIcon(Texture2D texture)
    {
        m_oIconTexture = texture;

        m_oIcon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
    }

    /// <summary>
    /// Destroys the stored texture and the Image component itself, not the game object. It then
    /// clears both fields so that a second call does nothing.
    /// </summary>
    public void Destroy()
    {
        if (m_oIconTexture)
        {
            DestroyImmediate(m_oIconTexture);
            m_oIconTexture = null;
        }
        if (m_oIcon)
        {
            DestroyImmediate(m_oIcon);
            m_oIcon = null;
        }
    }

    /// <summary>
    /// m_oTitleText, the progress widgets and m_oNewImage must already be assigned, because this
    /// call writes to all of them.
    /// </summary>
    public void SetPicData(PicData picData)
    {
        m_oPicData = picData;
        m_oPid = picData.pid;
        m_oDataVersion = picData.data_version;
        m_oProgress = picData.progress;
        m_oTitleText.text = picData.title;
        SetProgress();

        SetNewImage();
    }

    /// <summary>
    /// Shows progress by padding a RectMask2D from the right over an 82-unit-wide area. For
    /// example, 0.25 gives 82 − 20.5 = 61.5 units of padding and the text "25%". The mask and text
    /// are shown only from 0.001 upward. A null or non-numeric progress string makes float.Parse
    /// throw.
    /// </summary>
    public void SetProgress()
    {
        var value = float.Parse(m_oProgress, System.Globalization.CultureInfo.InvariantCulture);
        m_oImageMask.gameObject.SetActive(value >= 0.001);
        m_oProgressText.gameObject.SetActive(value >= 0.001);
        var rectMask = m_oImageMask.GetComponent<RectMask2D>();
        var left = 82 - 82 * value;
        rectMask.padding = new Vector4(0, 0, left, 0);
        // Convert.ToInt32 rounds to the nearest even number on a tie, so 0.125 becomes 12.5 and is
        // shown as "12%".
        var progress = Convert.ToInt32(value * 100);
        m_oProgressText.text = progress + "%";
    }

    public void SetNewImage()
    {
        m_oNewImage.gameObject.SetActive(m_oPicData.is_new);
    }

    /// <summary>
    /// Sets the width and height while keeping the current anchors, so the position relative to the
    /// parent is unchanged.
    /// </summary>
    public void Refresh(float w, float h)
    {
        var rect = GetComponent<RectTransform>();
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, w);
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, h);

    }

}
