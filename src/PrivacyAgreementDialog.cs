/*
 * Two-panel privacy consent dialog. Agreeing runs the callback set through OnAgreeListener, while
 * declining switches to a second panel that offers to quit the app or go back. Two links open the
 * web pages passed as "Service" and "Privacy".
 */
using System;
using Components.UI;
using UnityEngine;
using UnityEngine.UI;

public class PrivacyAgreementDialog: UIView
{
    public GameObject m_PrivacyDlg;
    public GameObject m_AgainDlg;
    
    public Button m_Agree;
    public Button m_Degree;
    public Button m_Quit;
    public Button m_Again;
    public Button m_Service;
    public Button m_Privacy;

    /// <summary>
    /// Stays null until OnAgreeListener is called, and pressing agree before then does nothing.
    /// </summary>
    private Action callback;
    
    protected override void Awake()
    {
        m_Agree.onClick.AddListener((() =>
        {
            callback?.Invoke();
        }));
        
        // Declining does not close the dialog; it only swaps the two panels, and m_Again swaps
        // them back.
        m_Degree.onClick.AddListener((() =>
        {
            m_PrivacyDlg.SetActive(false);
            m_AgainDlg.SetActive(true);
        }));
        
        m_Quit.onClick.AddListener((() =>
        {
            Application.Quit();
        }));
        
        m_Again.onClick.AddListener((() =>
        {
            m_PrivacyDlg.SetActive(true);
            m_AgainDlg.SetActive(false);
        }));

        m_Service.onClick.AddListener((() =>
        {
            AppNative.getInstance().launchWeb(WebParams.Create().SetUrl("Service"));
        }));
        
        m_Privacy.onClick.AddListener((() =>
        {
            AppNative.getInstance().launchWeb(WebParams.Create().SetUrl("Privacy"));
        }));
    }

    public void OnAgreeListener(Action callback)
    {
        this.callback = callback;
    }
}
