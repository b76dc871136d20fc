/*
 * Fluent builders for the parts of a native dialog: button, close control, content, title, and the
 * NativeDialog that combines them. Each Create returns a fresh instance, and each setter assigns
 * one field and returns the same object, so a whole dialog can be built in one chained expression.
 * AppNative.showNativeDialog serializes the finished NativeDialog with Newtonsoft. Any field left
 * unset is therefore sent as null, false or its initializer value.
 */
using System;
using Newtonsoft.Json;
using UnityEngine.Events;
using Action = System.Action;

[Serializable]
public class DialogButton
{
    public bool showVideoIcon;//显示视频Icon
    public string text;//按钮文字
    public string btnStyle;//按钮样式
    public string extraData;//按钮上下文参数
    /// <summary>
    /// Starts true, so a button from Create closes the dialog on click unless SetClickClose(false)
    /// is called.
    /// </summary>
    public bool clickClose = true;
    public static DialogButton Create()
    {
        return new DialogButton();
    }
    /// <summary>
    /// Setters change and return this object rather than a copy, so one DialogButton given to two
    /// dialogs is shared and a later setter changes both.
    /// </summary>
    public DialogButton ShowVideoIcon(bool showVideoIcon)
    {
        this.showVideoIcon = showVideoIcon;
        return this;
    }

    public DialogButton SetClickClose(bool clickClose)
    {
        this.clickClose = clickClose;
        return this;
    }
    
    public DialogButton SetText(string text)
    {
        this.text = text;
        return this;
    }
    
    public DialogButton SetStyle(string btnStyle)
    {
        this.btnStyle = btnStyle;
        return this;
    }
    
    public DialogButton SetExtraData(string extraData)
    {
        this.extraData = extraData;
        return this;
    }
}

[Serializable]
public class DialogClose
{
    public bool showCloseIcon; //显示关闭Icon
    public string closeIconStyle; //关闭icon样式
    /// <summary>
    /// Defaults to false like the other fields here, so a tap outside does not close the dialog
    /// unless this is set.
    /// </summary>
    public bool closeOutside; //点击空白区域关闭弹窗

    public static DialogClose Create()
    {
        return new DialogClose();
    }

    public DialogClose ShowCloseIcon(bool isShow)
    {
        showCloseIcon = isShow;
        return this;
    }
    public DialogClose SetCloseIconStyle(string closeIconStyle)
    {
        this.closeIconStyle = closeIconStyle;
        return this;
    }
    public DialogClose SetCloseOutside(bool closeOutside)
    {
        this.closeOutside = closeOutside;
        return this;
    }
}

[Serializable]
public class DialogContent
{
    public string icon;//显示的图片
    public string iconDesc;//图片文字
    public string content;//内容
    public string desc;//描述

    public static DialogContent Create()
    {
        return new DialogContent();
    }

    public DialogContent SetIcon(string icon)
    {
        this.icon = icon;
        return this;
    }
    public DialogContent SetIconDesc(string iconDesc)
    {
        this.iconDesc = iconDesc;
        return this;
    }
    public DialogContent SetContent(string content)
    {
        this.content = content;
        return this;
    }
    public DialogContent SetDesc(string desc)
    {
        this.desc = desc;
        return this;
    }
}

[Serializable]
public class DialogTitle
{
    public string title;//标题
    /// <summary>
    /// Starts as "yellow", so a title built without SetTitleStyle still sends a style.
    /// </summary>
    public string titleStyle = "yellow";//标题样式
    public bool lightEffect;//开启光效

    public static DialogTitle Create()
    {
        return new DialogTitle();
    }
    
    public DialogTitle SetTitle(string title)
    {
        this.title = title;
        return this;
    }
    
    public DialogTitle SetTitleStyle(string titleStyle)
    {
        this.titleStyle = titleStyle;
        return this;
    }
    
    public DialogTitle SetLightEffect(bool lightEffect)
    {
        this.lightEffect = lightEffect;
        return this;
    }
}


[Serializable]
public class NativeDialog
{
    /// <summary>
    /// The field comment names "card" and "simple", but nothing here rejects other strings.
    /// </summary>
    public string style;//样式 "card","simple"
    public DialogTitle titleInfo;//标题
    public DialogContent contentInfo;//内容
    public DialogClose closeInfo;//关闭
    /// <summary>
    /// The left and right buttons are set independently, and either may stay null.
    /// </summary>
    public DialogButton leftBtnInfo;//左按钮
    public DialogButton rightBtnInfo;//右按钮

    /// <summary>
    /// No sections are created here, so a NativeDialog from Create has every section null until its
    /// setter is called.
    /// </summary>
    public static NativeDialog Create()
    {
        return new NativeDialog();
    }

    public NativeDialog SetStyle(string style)
    {
        this.style = style;
        return this;
    }
    
    public NativeDialog SetTitleInfo(DialogTitle titleInfo)
    {
        this.titleInfo = titleInfo;
        return this;
    }
    public NativeDialog SetContentInfo(DialogContent contentInfo)
    {
        this.contentInfo = contentInfo;
        return this;
    }
    public NativeDialog SetCloseInfo(DialogClose closeInfo)
    {
        this.closeInfo = closeInfo;
        return this;
    }
    public NativeDialog SetLeftBtnInfo(DialogButton leftBtnInfo)
    {
        this.leftBtnInfo = leftBtnInfo;
        return this;
    }
    public NativeDialog SetRightBtnInfo(DialogButton rightBtnInfo)
    {
        this.rightBtnInfo = rightBtnInfo;
        return this;
    }
}
