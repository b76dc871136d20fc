/*
 * Draws a row of markers, one per group, with a SelectedImage turned on for each finished group.
 * The first refresh collects the children already under GroupBgImage and hides them, later
 * refreshes add prefab copies only when more groups are needed, and the first m_iFinishGroupNum
 * markers are marked. For example, with 3 existing children, 5 groups and 2 finished, 2 copies are
 * added, markers 0 to 4 are shown and markers 0 and 1 are selected.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GroupProgress : MonoBehaviour
{
    public GameObject m_oBg;
    public GameObject m_oItemPrefab;

    private int m_iSpaceWidth = 32;
    private int m_iItemWidth = 32;

    public int m_iGroupNum;
    public int m_iFinishGroupNum;

    private List<GameObject> m_oList;


    public void RefreshWithGroupNum(int groupNum, int finishGroupNum)
    {
        Log.I("groupNum = " + groupNum);
        Log.I("finishGroupNum = " + finishGroupNum);
        this.m_iGroupNum = groupNum;
        this.m_iFinishGroupNum = finishGroupNum;
        InitData();
    }

    private void InitData()
    {
        // Existing children are gathered only on the first call, so later calls reuse the same
        // list.
        if (m_oList == null)
        {
            m_oList = new List<GameObject>();
            int childCount = this.transform.Find("GroupBgImage").childCount;

            for (int i = 0; i < childCount; i++)
            {
                Transform tr = this.transform.Find("GroupBgImage").GetChild(i);
                tr.gameObject.SetActive(false);
                m_oList.Add(tr.gameObject);
            }
        }

        for (int i = m_oList.Count; i < m_iGroupNum; i++)
        {
            GameObject obj = GameObject.Instantiate(m_oItemPrefab, this.transform.Find("GroupBgImage"));
            obj.SetActive(false);
            m_oList.Add(obj);
        }

        // Every shown marker is first cleared, so marks from an earlier refresh don't linger.
        for (int i = 0; i < m_iGroupNum; i++)
        {
            GameObject obj = m_oList[i];
            obj.transform.Find("SelectedImage").gameObject.SetActive(false);
            obj.gameObject.SetActive(true);
        }

        for (int i = 0; i < m_iFinishGroupNum; i++)
        {
            m_oList[i].transform.Find("SelectedImage").gameObject.SetActive(true);
        }
    }
}
