/*
 * Slot holding one inventory tile and the number label shown on it. Assigning ModeItem links the
 * tile to this slot, runs its Init and then hides the slot view. Drag events on the slot are
 * forwarded to the tile, so dragging either one behaves the same. The hint methods highlight the
 * part and pulse the tile, CancelHint undoes both, and Destroy tears down the tile before the base
 * view.
 */
using Components.Animal;
using Components.UI;
using Components.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemSlotView : UIView, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public ItemElement m_oItem;//元素

    public Text m_oItemNoText;//文本
    //编号
    private int m_iNo;//编号

    private GameObject m_oModeItem;//条状物
    
    private PositionAnimal m_oSlotAnimal;//动画

    private bool m_bIsHint = false;//是否提示
    //初始化
    protected override void Awake()
    {
    }
    //条状动画获取
    public PositionAnimal SlotAnimal
    {
        get
        {
            if (null == m_oSlotAnimal)
            {
                // The PositionAnimal is looked up on first use and cached after that.
                m_oSlotAnimal = GetComponent<PositionAnimal>();
            }

            return m_oSlotAnimal;
        }
    }
    //编号获取
    public int No
    {
        get
        {
            return m_iNo;
        }

        set
        {
            m_iNo = value;
            // Setting No also rewrites the slot's label text.
            m_oItemNoText.text = m_iNo.ToString();
        }
    }
     
    //条状得到与设置查看可见性
    public GameObject ModeItem
    {
        get
        {
            return m_oModeItem;
        }

        set
        {
            m_oModeItem = value;
            // Slot must be set before Init, which reads m_oSlot.ModeItem to save materials and
            // render the preview.
            m_oItem.Slot = this;
            m_oItem.Init();
            Visibility = false;
        }
    }
    //元素得到与设置
    public ItemElement Item
    {
        get
        {
            return m_oItem;
        }
        set
        {
            m_oItem = value; 
        }
    }

    //显示插槽
    public virtual void Show(bool ignoreAnimation = false)
    {
        //显示在一层
        Transform.SetParent(ECSManager.GetManager().m_oSlotPanel.transform);
    }
    //插槽出现动画
    public void ShowAnimalForSlot(int offset, System.Action action = null)
    {
        // Example: offset 2 waits 0.2 s and rises from (408, -220) to (408, 6.5); each slot sits
        // 160 units right of the previous one.
        SlotAnimal.m_oAnimal.m_fActionDelayTime = offset * 0.1f;
        SlotAnimal.m_v3StartPosition = new Vector3(88 + offset * 160, -220f, 0f);
        SlotAnimal.m_v3EndPosition = new Vector3(88 + offset * 160, 6.5f, 0f);
        SlotAnimal.SetAllFlag(false, false, false).SetAfterAction(action).RePlay();
    }
    //寻找物品的显示
    public  void AnimalForFindItem()
    {
        GameUtils.SetMat(ModeItem, GameUtils.m_oFocsMat);
        m_bIsHint = true;
    }
    //寻找物品
    public void AnimalForFind()
    {
        var scaleAnimal = m_oItem.gameObject.AddComponent<ScaleAnimal>();
        scaleAnimal.m_bIsSizeDelta = false;
        // Loops back and forth between 120% and 80% of the tile's current scale until CancelHint
        // removes the component.
        scaleAnimal.m_v3StartSize = m_oItem.transform.localScale * 1.2f;
        scaleAnimal.m_v3EndSize = m_oItem.transform.localScale * 0.8f;
        scaleAnimal.m_oAnimal.m_bIsLoop = true;
        scaleAnimal.m_oAnimal.m_bIsBack = true;
        scaleAnimal.m_oAnimal.m_fTotalTime = 1f;
        scaleAnimal.m_oAnimal.Play();
    }

    //取消高亮
    public  void CancelHint()
    {
        // Nothing in this class sets m_bIsHint back to false, so after the first hint, every call
        // resets the material and removes all ScaleAnimal components from the tile.
        if (m_bIsHint)
        {
            GameUtils.SetMat(ModeItem, GameUtils.m_oDefMat);
            foreach (ScaleAnimal scaleAnimal in m_oItem.gameObject.GetComponents<ScaleAnimal>())
            {
                Destroy(scaleAnimal);
            }
        }
    }

    //拖动
    public void OnBeginDrag(PointerEventData eventData)
    {
        m_oItem.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        m_oItem.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_oItem.OnEndDrag(eventData);
    }

    //删除
    public override void Destroy()
    {
        m_oItem.Destroy();
        base.Destroy();
    }

}
