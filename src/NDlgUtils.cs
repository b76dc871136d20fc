/*
 * Assembles preset native dialog descriptions for the game's confirmation prompts through the
 * NativeDialog fluent builders, with one static factory per prompt. Each dialog gets a title, a
 * message and a close control. Most also get a blue left button and a yellow right button, tagged
 * with "left" and "right" as extra data. Button labels pass through GetHtmlText, which adds a font
 * colour tag on native platforms and returns the plain text elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// native dialog 模板样式
/// </summary>
public static class NDlgUtils
{
    /// <summary>
    /// 点击查看图标弹框
    /// </summary>
    /// <returns></returns>
    public static NativeDialog GetClickSearchIconDlg()
    {
        // The only dialog here with a content icon and with a video icon on its right button.
        NativeDialog nativeDialog = NativeDialog.Create()
            .SetTitleInfo(DialogTitle.Create()
            .SetTitle("提示"))
            .SetContentInfo(DialogContent.Create()
                .SetIcon("search")
                .SetContent("放大元素，快速找到贴图位置"))
            .SetCloseInfo(DialogClose.Create())
            .SetLeftBtnInfo(DialogButton.Create()
                .SetText(GetHtmlText("#035996", "取消领取"))
                .SetStyle("blue")
                .SetExtraData("left"))
            .SetRightBtnInfo(DialogButton.Create()
                .SetText(GetHtmlText("#A63608", "确认领取"))
                .SetStyle("yellow")
                .ShowVideoIcon(true)
                .SetExtraData("right"));

        return nativeDialog;
    }

    /// <summary>
    /// 点击返回按钮弹框样式
    /// </summary>
    /// <returns></returns>
    public static NativeDialog GetClickBackIconDlg()
    {
        // Same layout as the reset and exit prompts, differing only in the message and the button
        // labels.
        NativeDialog nativeDialog = NativeDialog.Create()
            .SetTitleInfo(DialogTitle.Create()
            .SetTitle("提示"))
            .SetContentInfo(DialogContent.Create()
                .SetContent("确定要退出贴纸吗？"))
            .SetCloseInfo(DialogClose.Create())
            .SetLeftBtnInfo(DialogButton.Create()
                .SetText(GetHtmlText("#035996", "取消"))
                .SetStyle("blue")
                .SetExtraData("left"))
            .SetRightBtnInfo(DialogButton.Create()
                .SetText(GetHtmlText("#A63608", "确定"))
                .SetStyle("yellow")
                .SetExtraData("right"));

        return nativeDialog;
    }

    /// <summary>
    /// 点击重置图标弹框
    /// </summary>
    /// <returns></returns>
    public static NativeDialog GetClickResetIconDlg()
    {
        NativeDialog nativeDialog = NativeDialog.Create()
            .SetTitleInfo(DialogTitle.Create()
            .SetTitle("提示"))
            .SetContentInfo(DialogContent.Create()
                .SetContent("是否重新开始贴图？"))
            .SetCloseInfo(DialogClose.Create())
            .SetLeftBtnInfo(DialogButton.Create()
                .SetText(GetHtmlText("#035996", "取消"))
                .SetStyle("blue")
                .SetExtraData("left"))
            .SetRightBtnInfo(DialogButton.Create()
                .SetText(GetHtmlText("#A63608", "确定"))
                .SetStyle("yellow")
                .SetExtraData("right"));

        return nativeDialog;
    }

    /// <summary>
    /// 继续弹窗
    /// </summary>
    /// <returns></returns>
    public static NativeDialog GetClickContinueIconDlg()
    {
        // Uses the "complete" dialog style and has no left button, so the right button is the only
        // choice besides closing.
        NativeDialog nativeDialog = NativeDialog.Create()
            .SetStyle("complete")
            .SetTitleInfo(DialogTitle.Create()
            .SetTitle("提示"))
            .SetContentInfo(DialogContent.Create()
                .SetContent("是否继续贴图？"))
            .SetCloseInfo(DialogClose.Create())
            .SetRightBtnInfo(DialogButton.Create()
                .SetText(GetHtmlText("#A63608", "继续贴图"))
                .SetStyle("yellow")
                .SetExtraData("right"));

        return nativeDialog;
    }

    /// <summary>
    /// 退出应用弹框样式
    /// </summary>
    public static NativeDialog GetExitAppDlg()
    {
        // The left button carries the leave label and the right one the stay label, so here the
        // right button does not confirm the action the message asks about.
        NativeDialog nativeDialog = NativeDialog.Create()
            .SetTitleInfo(DialogTitle.Create()
            .SetTitle("提示"))
            .SetContentInfo(DialogContent.Create()
                .SetContent("你真的要离开我吗？"))
            .SetCloseInfo(DialogClose.Create())
            .SetLeftBtnInfo(DialogButton.Create()
                .SetText(GetHtmlText("#035996", "离开"))
                .SetStyle("blue")
                .SetExtraData("left"))
            .SetRightBtnInfo(DialogButton.Create()
                .SetText(GetHtmlText("#A63608", "留下"))
                .SetStyle("yellow")
                .SetExtraData("right"));

        return nativeDialog;
    }

    //获取富文本文本
    private static string GetHtmlText(string color, string text) {
        // Off native platforms the colour markup is skipped and the plain label is returned.
        if (!ConstValue.IsNativePlatform()) {
            return text;
        }
        // For "#035996" and "取消", this gives <font color='#035996'>取消</font>.
        return "<font color='" + color + "'>" + text + "</font>";
    }
}
