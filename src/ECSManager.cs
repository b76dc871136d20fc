/*
 * Runs one play session of a model: the constructor binds scene objects, LoadProgressData fills a
 * map of "group/item" paths to placed flags, and LoadMode or LoadRemoteMode hands the model to
 * InitAsset, which builds one inventory slot for each unplaced child item of each child group.
 * ShowItems, HideItems and the hint methods act on the group last shown. RemoveItems and
 * RemoveSlotItem mark items placed, shrink the slot panel and detect when a group or the whole
 * model is finished. m_dElementGroups and m_dProgressData are the shared state. Dispose uploads
 * the map through SendToQiniu and SendProgressToServer when progress changed; ExitGameScene then
 * tears the session down.
 */
using Components.Animal;
using Components.Contexts;
using Components.Easing;
using Components.Serializable;
using Components.Services;
using Components.Services.Locators;
using Components.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Components.Vibration;

/// <summary>
/// ECSManager 类实现了IECSManager 接口和IDisposable 接口。
/// ECSManager 负责管理游戏中的所有资源和逻辑。
/// </summary>
/// <remarks>
/// ECSManager 类负责游戏中的所有资源和逻辑。
/// </remarks>
public class ECSManager : Components.ECS.IECSManager, IDisposable
{
    /// <summary>
    /// 面板
    /// </summary>
    public GameObject m_oSlotPanel;
    /// <summary>
    /// 容器
    /// </summary>
    private GameObject   m_oModeContainer;
    /// <summary>
    /// 模型
    /// </summary>
    private ModeControl m_oModeInstance;
    /// <summary>
    /// 加载动画
    /// </summary>
    private ScaleAnimal m_oModeAnimal;
    /// <summary>
    /// 点击模型音效
    /// </summary>
    private AudioSource m_oActionSound;
    /// <summary>
    /// 物品栏面板
    /// </summary>
    private GameObject m_oInventoryPanel;
    /// <summary>
    /// 游戏数据
    /// </summary>
    public ModeResData m_oGameData;
    /// <summary>
    /// 视图定位器
    /// </summary>
    private ResourcesViewLocator m_oViewLocator;
    /// <summary>
    /// 当前模型
    /// </summary>
    private GameObject m_oCurrentObj;
    /// <summary>
    /// 物品列表
    /// </summary>
    private Dictionary<GameObject, SlotCount> m_dElementGroups = new Dictionary<GameObject, SlotCount>();
    /// <summary>
    /// 宽高比系数
    /// </summary>
    private float m_fRatioCoefficient;
    /// <summary>
    /// 物品编号显示操作
    /// </summary>
    private Action<bool> m_aItemNumberActive;
    /// <summary>
    /// 组数量
    /// </summary>
    private int m_iGroupNum;
    /// <summary>
    /// 剩余数量
    /// </summary>
    private int m_oResidueCount;
    /// <summary>
    /// 动画节点
    /// </summary>
    private Animation m_oAnimation;
    /// <summary>
    /// 相机控制
    /// </summary>
    private CameraControl m_oCameraControl;
    /// <summary>
    /// 当前物品列表
    /// </summary>
    private Dictionary<GameObject, ItemSlotView> m_dCurrentSlots;
    /// <summary>
    /// 粒子相机
    /// </summary>
    private Camera m_oParticleCamera;
    /// <summary>
    /// 销毁回调
    /// </summary>
    public Action<bool> m_oDisposeAction;
    /// <summary>
    /// 物品大小
    /// </summary>
    private int m_iItemSize = 160;
    /// <summary>
    /// 是否退出
    /// </summary>
    private bool m_bIsDispose;
    /// <summary>
    /// 是否清除进度
    /// </summary>
    private bool m_bResetData;
    /// <summary>
    /// 是否已发送
    /// </summary>
    private bool m_bIsSended;
    
    /// <summary>
    /// 移除物品结果回调
    /// </summary>
    public Action<GameObject> m_oRemoveItemsResultCallback;
    /// <summary>
    /// 进度数据
    /// </summary>
    private ProgressData m_dProgressData = new ProgressData();


    /// <summary>
    /// 构造函数
    /// </summary>
    ///<param name="modeResData">模型数据</param>
    public ECSManager(ModeResData modeResData)
    {
        // All four scene objects are looked up by name, so ModeContainer, InventoryPanel (with a
        // SlotPanel child) and ParticleCamera must exist before construction, or the following
        // accesses throw.
        m_oModeContainer = GameObject.Find("ModeContainer");
        m_oActionSound = m_oModeContainer.GetComponent<AudioSource>();
        m_oInventoryPanel = GameObject.Find("InventoryPanel");
        m_oSlotPanel = m_oInventoryPanel.transform.Find("SlotPanel").gameObject;
        m_oViewLocator = ApplicationContext.Instance.GetService<ResourcesViewLocator> ();
        float screenRatio     = (float) Screen.width / Screen.height;
        // Distance of the screen aspect from 9:16, e.g. 1080x1920 gives 0, while 1080x2160 gives
        // |0.5 - 0.5625| = 0.0625.
        m_fRatioCoefficient   = Mathf.Abs (screenRatio - 0.5625f); // 9:16
        m_oCameraControl      = Camera.main.GetComponent<CameraControl>();
        m_oParticleCamera     = GameObject.Find("ParticleCamera").GetComponent<Camera>();
        m_oGameData           = modeResData;
    }

    /// <summary>
    /// 相机视角状况
    /// </summary>
    public CameraViews Views { get => m_oCameraControl.Views; set => m_oCameraControl.Views = value; }

    /// <summary>
    /// 容器
    /// </summary>
    public GameObject Container => m_oModeContainer;

    /// <summary>
    /// 获取视角偏离度
    /// </summary>
    /// <returns> 视角偏离度</returns>
    public float GetFieldOfViewDeviation() {
        // Scales the aspect distance to at most 10, e.g. 0.0625 gives 6.25, and 1080x2340 (about
        // 0.101) is capped at 10.
        return  Mathf.Min(m_fRatioCoefficient * 100, 10);
    }

    /// <summary>
    /// 加载进度
    /// </summary>
    /// <param name="url">网络地址</param>
    /// <returns>A coroutine that waits for the request a frame at a time.</returns>
    public IEnumerator LoadProgressData(string url, int timeout = 12)
    {
        // Coroutine that polls the request once per frame; the timeout is in seconds, and any
        // error ends it early with m_dProgressData left as it was (an empty map if nothing was
        // loaded before).
        using (UnityWebRequest www = UnityWebRequest.Get (url)) {
            www.timeout = timeout;
            www.SendWebRequest ();
            while (!www.isDone)
            {
                if(www.isNetworkError || www.isHttpError)
                {
                    yield break;
                }
                yield return null;
            }
            if (www.isHttpError || www.isNetworkError) {
                Debug.Log (www.error);
                yield break;
            }
            var jsonData = www.downloadHandler.text;
            // Replaces the whole map, including adName, so a saved ad slot name survives between
            // sessions.
            m_dProgressData = JsonUtility.FromJson<ProgressData>(jsonData);
        }
    }

    /// <summary>
    /// 加载模型
    /// </summary>
    public void LoadMode()
    {
        m_oModeInstance = m_oModeContainer.transform.GetComponentInChildren<ModeControl>();
        InitAsset();
    }
    
    /// <summary>
    /// Same as LoadMode but for an asynchronously loaded model; on a failed load the error is
    /// logged and nothing is set up.
    /// </summary>
    public void LoadRemoteMode(Components.Asynchronous.IProgressResult<float, ModeControl> result)
    {
        if (null != result.Exception)
        {
            Debug.Log(result.Exception);
            return;
        }
        m_oModeInstance = result.Result;
        InitAsset();
    }

    /// <summary>
    /// 初始化模型数据
    /// </summary>
    public async void InitAsset()
    {
        if (null == m_oModeInstance) {
            return;
        }
        // The camera takes its view settings from the model before it is positioned and reset, so
        // these three calls must keep this order.
        m_oCameraControl.Views = m_oModeInstance.m_oCameraViews;
        m_oCameraControl.SetCameraPosition();
        m_oCameraControl.ResetCamera();
        m_oAnimation  = m_oModeInstance.GetComponent<Animation>();
        if (null != m_oAnimation) {
            m_oAnimation.wrapMode = WrapMode.Loop;
        }
        // Slots are built before the scale animation is attached; the end size is read from the
        // model's current scale on the next lines.
        AddAllItems();
        m_oModeAnimal = m_oModeInstance.gameObject.AddComponent<ScaleAnimal> ();
        m_oModeAnimal.m_bIsSizeDelta              = false;
        m_oModeAnimal.m_oAnimal.m_fTotalTime      = 2f;
        m_oModeAnimal.m_oAnimal.m_oAnimalEase     = Ease.OutElastic;
        m_oModeAnimal.m_v3StartSize               = Vector3.zero;
        m_oModeAnimal.m_v3EndSize                 = m_oModeInstance.transform.localScale;
        // Shrinks the model to 0.001 of its real scale so it is not shown full size before the
        // 2-second elastic grow from zero starts.
        m_oModeInstance.transform.localScale         = m_oModeAnimal.m_v3EndSize * 0.001f;
        m_oModeAnimal.SetAllFlag (false, false).Play ();
        m_oCameraControl.WorkStatus = WorkStatus.PREVIEW;
    }

    /// <summary>
    /// 重新设置数据
    /// </summary>
    public void ResetData()
    {
        // Only sets a flag; the next AddAllItems call consumes it, treats every item as unplaced
        // and clears it again.
        m_bResetData = true;
    }

    /// <summary>
    /// 退出重置数据标识
    /// </summary>
    public void ResetDataAfter()
    {
        // Clearing this makes the next Dispose upload again if progress has changed since the last
        // send.
        m_bIsSended = false;
    }

    /// <summary>
    /// 添加所有的物品
    /// </summary>
    public void AddAllItems()
    {
        // m_iGroupNum counts every rendered group; m_oResidueCount counts only groups that still
        // have unplaced items.
        m_iGroupNum = 0;
        m_oResidueCount = 0;
        if(null != m_oGameData && m_oGameData.m_bIsBanner)
        {
            // The loaded progress is copied into the game data before the loop below adds false
            // entries, so IsEditChange later compares against the value as it was loaded.
            m_oGameData.m_oProgress = m_dProgressData.progress();
        }
        foreach (Transform trGroup in m_oModeInstance.transform)
        {
            // Children tagged or named "norender" in any letter case, and camera children, are not
            // item groups and get no slots.
            if (trGroup.gameObject.tag.ToLower() == "norender" || trGroup.name.ToLower() == "norender")
            {
                continue;
            }
            Camera camera = trGroup.GetComponent<Camera>();
            if (null != camera) {
                continue;
            }
            Dictionary<GameObject, ItemSlotView> dItems = new Dictionary<GameObject, ItemSlotView>();
            int iAllNum = 0;
            m_iGroupNum ++;
            foreach (Transform trItem in trGroup)
            {
                try
                {
                    // Counted before any skip or exception, so iAllNum is the item's 1-based
                    // position among all items of the group, placed or not, and becomes the slot
                    // number.
                    iAllNum ++;
                    string pName = trGroup.name + "/" + trItem.name;
                    // An item already marked placed is skipped unless a reset was requested; every
                    // other item is written back as false so it appears in the map and in the
                    // progress ratio.
                    if (m_dProgressData.ContainsKey(pName) && m_dProgressData[pName] && !m_bResetData)
                    {
                        continue;
                    }
                    m_dProgressData[pName] = false;
                    dItems[trItem.gameObject] = AddItem(trItem.gameObject, iAllNum);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
            }
            if (dItems.Count > 0)
            {
                m_oResidueCount++;
            }
            // Every group gets an entry, even one whose items are all placed; its empty slot map
            // makes IsGroupFinsh return true for it.
            m_dElementGroups[trGroup.gameObject] = new SlotCount(dItems, iAllNum);
        }
        AddAD();
        UpdateGroupProgress();
        // Nothing left to place at load time, so the UI is told the model is complete without the
        // completion effects.
        if (m_oResidueCount == 0)
        {
            GameView.GetGameUI()?.Complete(false);
        }
        // The layout group stays off while slots are hidden or animating; ShowItems turns it back
        // on after the last slot's animation.
        m_oSlotPanel.GetComponent<HorizontalLayoutGroup> ().enabled = false;
        m_bResetData = false;
    }

    /// <summary>
    /// 添加广告小组件
    /// </summary>
    private void AddAD() {
        // The ad slot is picked once, when none was stored: the name after the slash in the third
        // key from the end, e.g. "Group/Wheel" gives "Wheel". It is saved with the progress so
        // later loads keep the same slot.
        if (null == m_dProgressData?.adName && m_dProgressData.Keys.Count >= 3) {
            string[] parts = m_dProgressData.Keys.ElementAt(m_dProgressData.Keys.Count - 3).Split('/');
            if (parts.Length > 1) {
                m_dProgressData.adName = parts[1];
            }
        }
        foreach (var item in m_dElementGroups)
        {
            foreach (var slot in item.Value.Slots)
            {

                ItemSlotView slotView = slot.Value;
                // Only the first slot whose name matches shows its ad image; the return ends the
                // search across all groups.
                if (slotView.name.Equals(m_dProgressData.adName)) {
                    slotView.transform.Find("AdImage").gameObject.SetActive(true);
                    return;
                }
            }
        }

    }

    /// <summary>
    /// 组内物品是否已全部完成
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool IsGroupFinsh(GameObject obj) {
        // Also makes this group current for HintAction and CancelHintAction. A group that is not
        // tracked counts as finished.
        if (m_dElementGroups.ContainsKey(obj))
        {
            m_dCurrentSlots = m_dElementGroups[obj].Slots;
            if (null != m_dCurrentSlots && m_dCurrentSlots.Count == 0)
            {
                return true;
            }
        } else
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 显示物品
    /// </summary>
    /// <param name="obj">当前点击的模型</param>
    public void ShowItems (GameObject obj)
    {
        if (m_dElementGroups.ContainsKey(obj))
        {
            m_oCurrentObj = obj;
            m_dCurrentSlots = m_dElementGroups[obj].Slots;
            int iCount = 0;
            m_aItemNumberActive = null;
            // The panel is sized to 160 per slot plus 16 and shifted by half the slot width, e.g.
            // 3 slots give a width of 496 and x = 240.
            m_oSlotPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(m_iItemSize * m_dCurrentSlots.Count + 16, 187f);
            m_oSlotPanel.GetComponent<RectTransform>().localPosition = new Vector2((m_iItemSize * m_dCurrentSlots.Count) / 2, 0);
            ItemSlotView slotView = null;
            // 关联所有的条目将标记显示的方法关联
            foreach (var item in m_dCurrentSlots.Values)
            {
                // Builds one multicast delegate over every shown slot so SetItemsNumberActive can
                // toggle all their number labels in one call.
                if (null == m_aItemNumberActive)
                {
                    
                    m_aItemNumberActive = item.Item.SetItemNumberActive;
                }
                else
                {
                    m_aItemNumberActive += item.Item.SetItemNumberActive;
                }
                // 显示动画
                item.ShowAnimalForSlot (iCount, null);
                iCount ++;
                slotView = item;
            }
            // 告诉物品操作条结束显示物品操作条
            slotView?.SlotAnimal?.SetAfterAction(() => {
                m_oSlotPanel.GetComponent<HorizontalLayoutGroup> ().enabled = true;
            }, false);
        }
    }

    /// <summary>
    /// 停止物品栏中显示的动画
    /// </summary>
    public void StopItemsSlotAnimal()
    {
    }

    /// <summary>
    /// 操作标记物品编号
    /// </summary>
    /// <param name="show">显示或者隐藏</param>
    public void SetItemsNumberActive (bool show)
    {
        if (null != m_aItemNumberActive)
        {
            // Hiding also drops the delegate, so later calls do nothing until ShowItems builds it
            // again.
            m_aItemNumberActive (show);
            if(!show)
            {
                m_aItemNumberActive = null;
            }
        }
    }

    /// <summary>
    /// 当前模型的进度
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public float ShowItemsProgress(GameObject obj)
    {
        if (m_dElementGroups.ContainsKey(obj))
        {
            // A group that is not tracked reports full progress of 1.
            return m_dElementGroups[obj].Progress();
        }
        return 1;
    }

    /// <summary>
    /// 设置物品队列结束回调
    /// </summary>
    /// <param name="callback"></param>
    public void RemoveItems(GameObject group, ItemSlotView slot, Action<string> callback) {
        // The ad slot is only removed after a rewarded video reports "success", which also submits
        // a "video" task; any other result reports "fail" and leaves the slot in place.
        if (slot.name.Equals(m_dProgressData.adName)) {
            AppNative.getInstance().showRewardVideo((String result) => {
                if (result.Equals("success")) {
                    RemoveSlotItem(group, slot, callback);
                    NetHelper.submitTask("video");
                } else
                {
                    callback?.Invoke("fail");
                }
            });
        } else {
            RemoveSlotItem(group, slot, callback);
        }
    }

    /// <summary>
    /// 将物品移动到ECS中
    /// </summary>
    /// <param name="group">模型</param>
    /// <param name="slot">物品</param>
    public void RemoveSlotItem (GameObject group, ItemSlotView slot, Action<string> callback)
    {
        // Groups that are not tracked are ignored, and the callback is not called for them.
        if (m_dElementGroups.ContainsKey(group))
        {
            if (null != callback)
            {
                // The caller is told "success" before the slot is removed and any completion
                // handling runs.
                callback("success");
            }
            m_aItemNumberActive -= slot.Item.SetItemNumberActive;
            // Slots are keyed by their model item, so the removal uses ModeItem; the same
            // "group/item" key is then marked placed in the progress map.
            m_dElementGroups[group].Slots.Remove(slot.ModeItem);
            slot.Destroy();
            string pName = group.name + "/" + slot.ModeItem.name;
            m_dProgressData[pName] = true;
            // An emptied group lowers the count of unfinished groups; reaching zero uploads
            // progress and plays the camera, animation, particle and UI completion steps.
            if (m_dElementGroups[group].Slots.Count == 0)
            {
                m_oResidueCount --;
                if(m_oResidueCount == 0)
                {
                    SendToQiniu();
                    m_oCameraControl.WorkStatus = WorkStatus.COMPLETE;
                    if (null != m_oAnimation)
                    {
                        m_oAnimation.Play();
                    }
                    // Screen position at half the width and 90% of the height; z of 1 is the
                    // distance from the particle camera used by PlayCompleteParticle.
                    PlayCompleteParticle(new Vector3(Screen.width * 0.5f, Screen.height * 0.9f, 1f));
                    GameView.GetGameUI()?.Complete(true);
                    
                } else {
                    // The next group is the first one in dictionary order that still has slots;
                    // m_oRemoveItemsResultCallback must be assigned, since it is called without a
                    // null check.
                    GameObject nextGroup = null;
                    foreach (var item in m_dElementGroups)
                    {
                        if (item.Value.Slots.Count > 0)
                        {
                            nextGroup = item.Key;
                            break;
                        }
                    }
                    Log.I($"一个group 的结束");
                    m_oRemoveItemsResultCallback(nextGroup);
                }
               
            }
            // 更新当前页小物品
            RectTransform rt = m_oSlotPanel.GetComponent<RectTransform>();
            // Runs on every removal: the panel loses one slot width of 160, e.g. 496 becomes 336.
            float x = rt.sizeDelta.x - this.m_iItemSize;
            rt.sizeDelta = new Vector2(x, 187f);
            GameView.GetGameUI()?.UpdateProgress(m_dElementGroups[group].Progress());
        }
    }

    /// <summary>
    /// 更新组进度
    /// </summary>
    public  void UpdateGroupProgress()
    {
        // In design mode the group progress UI is not updated at all.
        if(ApplicationContext.m_bIsDesignMode)
        {
            return;
        }
       
        Log.I("--------UpdateGroupProgress------->"+ m_oResidueCount);
        if (m_oResidueCount > 0)
        {
            // Finished groups are total minus remaining, e.g. 5 groups with 2 unfinished show 3 of
            // 5.
            GameView.GetGameUI().m_oGroupProgress.RefreshWithGroupNum (m_iGroupNum, m_iGroupNum - m_oResidueCount);
            GameView.GetGameUI().ShowGroupProgress();
        }
    }

    /// <summary>
    /// 隐藏物品
    /// </summary>
    public void HideItems ()
    {
        if (null == m_oCurrentObj) {
            return;
        }
        // 哪个模型需要判断是否在模型中存在
        if (m_dElementGroups.ContainsKey(m_oCurrentObj))
        {
            // Clears the number-label delegate first, then hides each slot of the current group
            // and turns its label off one by one.
            SetItemsNumberActive (false);
            foreach (var item in m_dElementGroups[m_oCurrentObj].Slots.Values)
            {
                item.Visibility = false;
                item.Item.SetItemNumberActive (false);
            }
            m_oSlotPanel.GetComponent<HorizontalLayoutGroup> ().enabled = false;
        }
    }

    /// <summary>
    /// 添加物品
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="no"></param>
    /// <returns></returns>
    public ItemSlotView AddItem (GameObject obj, int no)
    {
        // Loads a slot prefab under the slot panel; the slot takes the item's name, which AddAD
        // and RemoveItems compare with the stored ad name.
        var view = m_oViewLocator.LoadView<ItemSlotView>("Prefabs/Slot", m_oSlotPanel.transform);
        view.No = no;
        view.Transform.localScale = new Vector3(1, 1, 1);
        view.ModeItem = obj;
        view.name = obj.name;
        return view;
    }

    /// <summary>
    /// 播放操作背景音乐
    /// </summary>
    public void PlayActionSound ()
    {
        m_oActionSound.Play ();
    }

    /// <summary>
    /// 提示操作
    /// </summary>
    public void HintAction ()
    {
        // Hints the first remaining slot of the current group; m_dCurrentSlots must have been set
        // by ShowItems or IsGroupFinsh and must not be empty, since First() throws on an empty
        // map.
        ItemSlotView item = m_dCurrentSlots.Values.First();
        item.AnimalForFindItem ();
        item.AnimalForFind ();
    }

    /// <summary>
    /// 取消操作
    /// </summary>
    public void CancelHintAction ()
    {
        var item = m_dCurrentSlots.Values.First();
        item.CancelHint ();
    }

    /// <summary>
    /// 设置拖尾状态
    /// </summary>
    /// <param name="sta">状态</param>
    public void SetTrailParticleStat (bool sta)
    {
        ApplicationContext.m_oTrailParticle.gameObject.SetActive (sta);
    }

    /// <summary>
    /// 移动拖尾
    /// </summary>
    /// <param name="pos">当前位置</param>
    public void MoveTrailParticle (Vector3 pos)
    {
        // The screen position is turned into world space through the particle camera; the z of pos
        // sets the distance in front of that camera.
        Vector3 wPos = m_oParticleCamera.ScreenToWorldPoint (pos);
        ApplicationContext.m_oTrailParticle.position = wPos;
    }

    /// <summary>
    /// 播放贴图特效
    /// </summary>
    /// <param name="pos">特效中心点</param>
    public void PlayChartletParticle (Vector3 pos)
    {
        // The effect object is moved and activated before Play, since an inactive particle system
        // does not play.
        Vector3 wPos = m_oParticleCamera.ScreenToWorldPoint (pos);
        ApplicationContext.m_oChartletParticle.position = wPos;
        ApplicationContext.m_oChartletParticle.gameObject.SetActive (true);
        ApplicationContext.m_oChartletParticle.GetComponent<ParticleSystem> ().Play ();
    }

    /// <summary>
    /// 播放完成特效
    /// </summary>
    /// <param name="pos">特效中心点</param>
    public void PlayCompleteParticle (Vector3 pos)
    {
        Vector3 wPos = m_oParticleCamera.ScreenToWorldPoint (pos);
        ApplicationContext.m_oCompleteParticle.position = wPos;
        ApplicationContext.m_oCompleteParticle.gameObject.SetActive (true);
        ApplicationContext.m_oCompleteParticle.GetComponent<ParticleSystem> ().Play ();
    }

    /// <summary>
    /// 获取唯一实例
    /// </summary>
    /// <returns></returns>
    public static ECSManager GetManager () {
        // Returns null when the current ECS is not an ECSManager.
        return ApplicationContext.Instance.CurrentECS as ECSManager;
    }

    /// <summary>
    /// 是否编辑过
    /// </summary>
    /// <returns></returns>
    public bool IsEditChange () {
        // Both values are parsed with the invariant culture, and a failed parse leaves 0. The
        // result is true only when they differ by at least 0.001, the map is not empty, and the
        // current progress is not zero. For example, a loaded value of "0.5" and a current one of
        // "0.75" give true.
        float currentProgress = 0f;
        float.TryParse(m_dProgressData.progress(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out currentProgress);
        float savedProgress = 0f;
        float.TryParse(m_oGameData?.m_oProgress, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out savedProgress);
        return !(Math.Abs(currentProgress - savedProgress) < 0.001f) && (m_dProgressData.Count != 0) && currentProgress != 0;
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public virtual void Dispose()
    {
        // With no change, or after a send already succeeded, the scene is torn down at once.
        // Otherwise m_bIsDispose makes the success handler of SendProgressToServer do the teardown
        // after the upload.
        if (!IsEditChange() || m_bIsSended == true)
        {
            ExitGameScene();
        } else {
            m_bIsDispose = true;
            SendToQiniu();
        }
    }

    // 发送数据
    public void SendToQiniu(Action callback = null)
    {
        Log.I("发送七牛");
        // The whole progress map is serialized and uploaded first; the upload result is logged but
        // not checked before SendProgressToServer runs.
        string data = JsonUtility.ToJson (m_dProgressData);
        LoadingHelper.Show(LoadingHelper.LoadingType.Loading);
        // 发送到七牛
        QiniuTool.getInstance().UploadFile("history", data, m_oGameData.m_oPicData.origin_uuid, m_oGameData.m_oPid, (object result) =>
        {
            Log.I($"七牛 result = {result}");
            // 发送数据
            SendProgressToServer(callback);
        });
    }

    /// <summary>
    /// 卸载数据场景
    /// </summary>
    private void ExitGameScene()
    {
        if (null != m_oModeInstance)
        {
            // Destroys the model at once, and each slot view is destroyed before the maps are
            // cleared, so no view outlives the session.
            GameObject.DestroyImmediate(m_oModeInstance.gameObject);
        }
        // 清空数据
        m_oModeInstance = null;
        foreach (var items in m_dElementGroups.Values)
        {
            foreach (var item in items.Slots.Values)
            {
                item.Destroy();
            }
            items.Slots.Clear();
        }
        m_dElementGroups.Clear();
        m_oCameraControl?.ResetCamera();
        m_oCameraControl.WorkStatus = WorkStatus.WAITING;
        m_bIsDispose = false;
        if (null != m_oDisposeAction)
        {
            // The dispose action receives whether a send succeeded during this session.
            m_oDisposeAction(m_bIsSended);
        }
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    /// <param name="callback">回调</param>
    private void SendProgressToServer(Action callback = null)
    {
        string progress = m_dProgressData.progress();
        int dataVersion = 0;
        // A data version that cannot be parsed counts as 0. The version is raised by one and
        // stored in the game data before the request, e.g. "4" becomes "5".
        int.TryParse(m_oGameData.m_oDataVersion, out dataVersion);
        dataVersion++;
        m_oGameData.m_oDataVersion = $"{dataVersion}";
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("pid", m_oGameData.m_oPid);
        param.Add("data_version", $"{dataVersion}");
        param.Add("progress", progress);

        NetClient<BaseModel<PicProgressResultModel>>.Builder()
            .Params(param)
            .Url(ApiConst.GET_SAVE_PROGRESS_URL)
            .OnSuccess((BaseModel<PicProgressResultModel> res) =>
        {
            // Progress below 0.001 means every item is unplaced again, so the cached preview image
            // and the saved screenshot for this model are removed.
            if(float.Parse(progress, System.Globalization.CultureInfo.InvariantCulture) < 0.001f)
            {
                UnityImageLoader.ImageLoader.GetInstance().GetMemoryCache().GetCache().Remove(m_oGameData.m_oPid);
                // 进度清零后要将预览图删除
                string filePath = NativePersistent.PathForFile($"{m_oGameData.m_sPrefab}.jpg", "screenshot");
                if(System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                    Log.I("重新贴图，删除本地和换成文件");
                }
            }
            LoadingHelper.HideForce(LoadingHelper.LoadingType.Loading);
            m_bIsSended = true;
            Log.I($"res = {res}");
            GameView.GetGameUI()?.UpdatePicData(progress, $"{dataVersion}");
            // Teardown deferred by Dispose happens here, after m_bIsSended is set, so the dispose
            // action is told the send succeeded.
            if (m_bIsDispose)
            {
                ExitGameScene();
            }
            callback?.Invoke();
        })
        .OnFailure((code, msg) => {
            // A failed request only hides the loading indicator.
            LoadingHelper.HideForce(LoadingHelper.LoadingType.Loading);
        })
        .Build().Post();
    }

    /// <summary>
    /// 截屏文件
    /// </summary>
    /// <returns></returns>
    private string ScreenShot()
    {
        // Builds the screenshot path for this model's prefab under "screenshot"; it is the same
        // path SendProgressToServer deletes.
        string filePath = NativePersistent.PathForFile($"{m_oGameData.m_sPrefab}.jpg", "screenshot");
        Debug.Log(filePath);
        return filePath;
    }
}

/// <summary>
/// 加载来的进度数据，还有温馨小贴士数据
/// </summary>
[System.Serializable]
public  class ProgressData: SerializableDictionary<string, bool>
{
    // 创建时保证下当前的温馨小贴士的广告是哪个，之后就不会变了
    public string adName;

    /// <summary>
    /// The share of parts placed, as an invariant-culture number ("0" when empty).
    /// </summary>
    public string progress()
    {
        // An empty map reports "0", which avoids a division by zero.
        if (Count == 0)
        {
            return "0";
        }
        // The share of true values, written with the invariant culture, e.g. 3 placed of 4 entries
        // gives "0.75".
        return (1f * Values.Count(placed => placed) / Count).ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}

/// <summary>
/// 组内物品计算类
/// </summary>
public class SlotCount {

    /// <summary>
    /// 元素集合
    /// </summary>
    /// <value></value>
    public Dictionary<GameObject, ItemSlotView> Slots { get => m_dSlots; set => m_dSlots = value; }

    /// <summary>
    /// 元素集合
    /// </summary>
    private Dictionary<GameObject, ItemSlotView> m_dSlots;
    /// <summary>
    /// 总数量
    /// </summary>
    private int m_iTotalCount;

    /// <summary>
    /// 构造器
    /// </summary>
    /// <param name="slot">元素集合</param>
    /// <param name="total">总数量</param>
    public SlotCount (Dictionary<GameObject, ItemSlotView> slot, int total)
    {
        // Keeps the map by reference, so slots removed through Slots lower the remaining count
        // that Progress uses.
        m_dSlots = slot;
        m_iTotalCount = total;
    }

    /// <summary>
    /// 获取当前组的进度
    /// </summary>
    /// <returns></returns>
    public float Progress()
    {
        if (m_iTotalCount > 0)
        {
            // The share of items no longer in the map, e.g. 5 items with 2 remaining gives 1 - 2/5
            // = 0.6. A group with no items reports 0.
            return 1 - (1f * m_dSlots.Count) / this.m_iTotalCount;
        }
        return 0;
    }
}

/// <summary>
/// Holds a model resource path and prefab name; both have defaults when not given.
/// </summary>
public class GameData
{
    public string ModePath { get; set; }
    public string Prefab { get; set; }
    public GameData(string path = "Prefabs/lowpoly_to_unity_Ani_v7", string prefab = "lowpoly_to_unity_Ani_v7")
    {
        this.ModePath = path;
        this.Prefab = prefab;
    }
}

/// <summary>
/// Static helpers for materials and vibration; both shared materials load from Resources when the
/// class is first used.
/// </summary>
public class GameUtils
{
    // 默认材质
    public static Material m_oDefMat = Resources.Load<Material>("Mat/Default");
    // 取消材质
    public static Material m_oFocsMat = Resources.Load<Material>("Mat/ItemFocs");

    /// <summary>
    /// 重置材质
    /// </summary>
    /// <param name="obj"></param>
    public static void ResetMat (GameObject obj)
    {
        // The renderer on obj and on its direct children, but not deeper descendants, get every
        // material slot set to the default material through materials.
        MeshRenderer mr = obj.GetComponent<MeshRenderer> ();
        if (null != mr) {
            Material[] materials = new Material[mr.materials.Length];
            for (int i = 0; i < mr.materials.Length; i++) {
                materials[i] = m_oDefMat;
            }
            mr.materials = materials;
        }
        foreach (Transform item in obj.transform) {
            MeshRenderer childMr = item.gameObject.GetComponent<MeshRenderer> ();
            if (null == childMr)
            {
                continue;
            }
            Material[] materials = new Material[childMr.materials.Length];
            for (int i = 0; i < childMr.materials.Length; i++) {
                materials[i] = m_oDefMat;
            }
            childMr.materials = materials;
        }
    }

    /// <summary>
    /// 设置材质
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="mat"></param>
    public static void SetMat (GameObject obj, Material mat)
    {
        // Like ResetMat but with the given material, and it assigns sharedMaterials instead of
        // materials; only obj and its direct children change.
        MeshRenderer mr = obj.GetComponent<MeshRenderer> ();
        if (null != mr) {
            Material[] materials = new Material[mr.sharedMaterials.Length];
            for (int i = 0; i < mr.sharedMaterials.Length; i++) {
                materials[i] = mat;
            }
            mr.sharedMaterials = materials;
        }
        foreach (Transform item in obj.transform) {
            MeshRenderer childMr = item.gameObject.GetComponent<MeshRenderer> ();
            if (null == childMr)
            {
                continue;
            }
            Material[] materials = new Material[childMr.sharedMaterials.Length];
            for (int i = 0; i < childMr.sharedMaterials.Length; i++) {
                materials[i] = mat;
            }
            childMr.sharedMaterials = materials;
        }
    }

    /// <summary>
    /// 设置物品真实材质
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="mats"></param>
    public static void SetMats (GameObject obj, Material[] mats) {
        MeshRenderer mr = obj.GetComponent<MeshRenderer> ();
        if (null != mr) {
            Material[] materials = new Material[mr.sharedMaterials.Length];
            for (int i = 0; i < mr.sharedMaterials.Length; i++) {
                // Slots beyond the given array reuse its first material, e.g. 3 slots with 2
                // materials give [m0, m1, m0], so mats must hold at least one entry.
                materials[i] = (i < mats.Length) ? mats[i] : mats[0];
            }
            mr.sharedMaterials = materials;
        }
        foreach (Transform item in obj.transform) {
            MeshRenderer childMr = item.gameObject.GetComponent<MeshRenderer> ();
            if (null == childMr)
            {
                continue;
            }
            Material[] materials = new Material[childMr.sharedMaterials.Length];
            for (int i = 0; i < childMr.sharedMaterials.Length; i++) {
                materials[i] = (i < mats.Length) ? mats[i] : mats[0];
            }
            childMr.sharedMaterials = materials;
        }
    }

    /// <summary>
    /// 设置材质
    /// </summary>
    /// <param name="obj">物体</param>
    /// <param name="mat">材质</param>
    public static void SetObjMat (GameObject obj, Dictionary<string, Material[]> mat) {
        // Material arrays are matched by GameObject name for obj and its direct children; an
        // object whose name is in the map must have a MeshRenderer.
        MeshRenderer mr = obj.GetComponent<MeshRenderer> ();
        string name = obj.name;
        if (mat.ContainsKey(name))
        {
            mr.materials = mat[name];
        }
        foreach (Transform item in obj.transform) {
            string subName = item.gameObject.name;
            MeshRenderer childMr = item.gameObject.GetComponent<MeshRenderer> ();
            if (mat.ContainsKey(subName))
            {
                childMr.materials = mat[subName];
            }
        }
    }

    /// <summary>
    /// 震动
    /// </summary>
    /// <param name="milliseconds">持续时间毫秒</param>
    public static void Vibrate (long milliseconds = 1000)
    {
        // Duration is in milliseconds and defaults to one second.
        AndroidVibration.Vibrate (milliseconds);
    }

    

}
