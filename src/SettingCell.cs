using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 文字Cell
/// </summary>
public class SettingCell : MonoBehaviour
{
    public Text m_oText;
    public Button m_oButton;
    public Image m_oUnderLine;
    public int m_index;
    public int[] section;
    UnityEngine.Events.UnityAction<int[]> m_CellAction;

    // Start is called before the first frame update
    void Start()
    {
        m_oButton.onClick.AddListener(() => { OnClickCell(); });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AddListener(UnityEngine.Events.UnityAction<int[]> call)
    {
        m_CellAction = call;
    }

    public void OnClickCell()
    {
        Debug.Log("Cell click");
        if (m_CellAction != null)
        {
            m_CellAction(section);
        }
    }


}
