/*
 * Inventory tile for one 3D part. Init saves the part's materials, renders a cropped preview of
 * the part into this Image and adds a number label. A drag that starts mostly vertically lifts the
 * tile onto the canvas above the pointer and highlights the part while the tile overlaps the
 * part's screen rectangle. A mostly horizontal drag is passed to the inventory panel instead. On
 * release over the part, ECSManager.RemoveItems decides the attach: success restores the saved
 * materials and plays scale animations, sound, particles and vibration, and any other result puts
 * the tile back in its slot.
 */
using System;
using System.Collections.Generic;
using Components.Animal;
using Components.Contexts;
using Components.Services.Locators;
using Components.UI;
using Components.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
//物体点击事件
public class ItemElement : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler,IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler   {
    //初始化数据
    private Dictionary<string, Material[]> m_mMat = new Dictionary<string, Material[]>();
    private Vector3 m_v3ScreenSpace;//屏幕空间

    private float m_fActiveScale = 1;//激活缩放系数
    
    private Vector3 m_v3ItemScale = Vector3.one;
    //记录触点坐标
    private Vector2 m_v2StartPosition = new Vector2(0f, 0f);
    /// <summary>
    /// Set when a drag begins and cleared by the first drag event that moves 3 pixels or more on
    /// either axis, so the lift-or-scroll choice is made once per gesture.
    /// </summary>
    private bool m_bNeedCheck;

    private ItemSlotView m_oSlot;//插槽

    private Image m_oItemImage;//物体图片

    private Texture2D m_oItemImageTexture;
    
    /// <summary>
    /// True lifts and moves this tile; false forwards the rest of the drag to the inventory panel.
    /// </summary>
    private bool m_bIsDragItem;
    //截屏区域大小
    private float m_fRenderSize = 128f;
    
    public GameObject m_oMainCamObj;

    private UIManager m_oUiManager;//屏幕管理器

    /// <summary>
    /// Screen rectangle of the part as seen by its preview camera, used by the hover and drop
    /// overlap tests.
    /// </summary>
    private Rect m_oModeItemRect = new Rect(0f,0f,0f,0f);//mode投影

    private float m_fScreenScale;
    
    /// <summary>
    /// Scale that fits the preview into m_fRenderSize; Reset restores the tile to it.
    /// </summary>
    private Vector3 m_fScale;//缩放

    private Vector2 m_v2Offset;

    /// <summary>
    /// The part's projected bounds center; the number label and the attach particle are placed
    /// here.
    /// </summary>
    private Vector2 m_v2ItemCenter = Vector2.zero;//截屏图片中心点

    private Text m_oModeItemNo;//模型编号

    public ItemSlotView Slot
    {
        get { return m_oSlot; }
        set { m_oSlot = value; }
    }

    /// <summary>
    /// Gap between the pointer and the lifted tile; Init replaces this default with 160 divided by
    /// the screen scale, so a screen scale of 2 gives 80.
    /// </summary>
    private float m_fItemOffset = 144f;//物体偏移

    //处理唤醒应用事件
    void OnApplicationFocus(bool hasFocus)
    {
        // Each time focus returns, the tile is put back into its slot.
        if (hasFocus)
        {
            Reset();
        }
    }

    // 初始化
    public void Init()
    {
        m_fItemOffset = 160f / CommonUtil.GetSCreenScale();
        m_oMainCamObj = Camera.main.gameObject;
        m_oUiManager = ApplicationContext.Instance.GetService<UIManager>();
        m_oItemImage = GetComponent<Image>();
        // 保存材质
        var mr=m_oSlot.ModeItem.GetComponent<MeshRenderer>();
        // Materials are keyed by GameObject name, and GameUtils.SetObjMat uses this map to restore
        // them after a successful attach.
        var key = m_oSlot.ModeItem.name;
        if (null != mr)
        {
            m_mMat[key] = mr.materials;
        }
        // Only direct children with a MeshRenderer are recorded.
        foreach (Transform child in m_oSlot.ModeItem.transform) 
        {
            var r=child.gameObject.GetComponent<MeshRenderer>();
            var childKey = child.gameObject.name;
            if (null != r)
            {
                // A child whose name matches the part or another child overwrites the earlier
                // entry.
                m_mMat[childKey] = r.materials;
            }
        }
    
        // 生成图片
        GetAssetPreview(m_oSlot.ModeItem);
        // 设置材质
        GameUtils.ResetMat(m_oSlot.ModeItem);

        ResourcesViewLocator resourcesViewLocator = ApplicationContext.Instance.GetService<ResourcesViewLocator>();
       
        //生成编号
        m_oModeItemNo = resourcesViewLocator.LoadView<Text>("Prefabs/Font",m_oSlot.transform.parent.parent);
        // The label's child named Text shows the slot number; SetItemNumberActive later moves it
        // to the part center and toggles it.
        m_oModeItemNo.transform.Find("Text").GetComponent<Text>().text = m_oSlot.No.ToString();


    }

    public void SetItemNumberActive(bool show)
    {
        if (show)
        {
            m_oModeItemNo.gameObject.SetActive(true);
            m_oModeItemNo.GetComponent<RectTransform>().transform.position = m_v2ItemCenter;
            return;
        }
        m_oModeItemNo.gameObject.SetActive(false);
    }

    // 生成物体图片
    private void GetAssetPreview(GameObject obj) 
    {
        int count = 0;

        m_fScreenScale = CommonUtil.GetSCreenScale();


        // The part and its direct children go to the render layer, which is the only layer the
        // slot camera culls in, so only they appear in the preview; deeper descendants keep their
        // layer.
        obj.layer = LayerMask.NameToLayer(ApplicationContext.m_sRenderObj);
        foreach (Transform child in obj.transform)
        {
            count++;
            child.gameObject.layer = LayerMask.NameToLayer(ApplicationContext.m_sRenderObj);
        }

        var manager = ECSManager.GetManager();
        // The part's parent name selects both the stored camera pose and the sibling camera named
        // camera_ plus that name.
        var pit = manager.Views[obj.transform.parent.name];
        var camera = obj.transform.parent.parent.Find("camera_" + obj.transform.parent.name).GetComponent<Camera>();
        // The clear colour has alpha 0, so the area around the part stays transparent in the
        // copied texture.
        camera.backgroundColor =  new Color(0.8f,0.8f,0.8f,0f);
        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.cameraType = CameraType.Preview;
        camera.cullingMask = 1 << LayerMask.NameToLayer(ApplicationContext.m_sRenderObj);
        
        camera.transform.position = pit.position;
        camera.transform.eulerAngles = pit.rotation;
        camera.fieldOfView = pit.view + manager.GetFieldOfViewDeviation();
        
        var vertexPositions = CommonUtil.GetVertexPositions(CommonUtil.GetBounds(obj));
        m_oModeItemRect = CommonUtil.GetRect(camera,vertexPositions);
        // 得到物体中心点的投影
        m_v2ItemCenter= camera.WorldToScreenPoint(CommonUtil.GetBounds(obj).center);
        
        //左右上下边距
        var spaceHorizontal = 15f;
        var spaceVertical = 15f;

        // 渲染区域大小计算
        var x1 = (int) Mathf.Max(m_oModeItemRect.x - spaceHorizontal, 0);
        // Example: a part rectangle at (100, 50), 201 by 80, gives x1 85, y1 35, x2 316 and y2 145
        // with the 15-pixel margins.
        var y1 = (int) Mathf.Max(m_oModeItemRect.y - spaceVertical, 0);
        var x2 = x1 + (int) m_oModeItemRect.width + (int) spaceHorizontal * 2;
        var y2 = y1 + (int) m_oModeItemRect.height + (int) spaceVertical * 2;
        // The far edges are clamped to the screen size, which matches the full-screen render
        // texture below.
        x2 = Mathf.Min(x2, Screen.width);
        y2 = Mathf.Min(y2, Screen.height);
        var width = x2 - x1;
        var height = y2 - y1;
        // Sizes are rounded down to even numbers and kept at 1 or more; in the example, 231 by 110
        // becomes 230 by 110.
        width = Mathf.Max(width / 2 * 2, 1);
        height = Mathf.Max(height / 2 * 2, 1);
        
        // 绘制RenderTexture
        var renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 32, RenderTextureFormat.ARGB32);

        camera.targetTexture = renderTexture;
        // The camera draws once into the temporary texture, which is then made active so
        // ReadPixels copies from it.
        camera.RenderDontRestore();
        
        //储存截取区域
        m_oItemImageTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        
        RenderTexture.active = renderTexture;
        // On Android, iOS and macOS the crop is read from y1 directly; on other platforms its row
        // is Screen.height minus y2, counted from the opposite edge.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer  || Application.platform == RuntimePlatform.OSXPlayer ||  Application.platform == RuntimePlatform.OSXEditor)
        {
            m_oItemImageTexture.ReadPixels(new Rect(x1,y1 , width, height), 0, 0, false);  
        }else
        {
            m_oItemImageTexture.ReadPixels(new Rect(x1, Screen.height - y2, width, height), 0, 0, false);   
        }
        m_oItemImageTexture.Apply();
     
        // The part and its direct children are then set to Default, not to the layers they had
        // before.
        obj.layer = LayerMask.NameToLayer("Default");
        foreach (Transform child in obj.transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("Default");
        }
        m_oItemImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

        // 计算比例并赋值
        var scale = Mathf.Min((m_fRenderSize / width), (m_fRenderSize / height));
        // The image is sized to the crop and scaled so its larger side equals m_fRenderSize; a 256
        // by 200 crop gives 0.5 and shows as 128 by 100.
        m_fScale = new Vector3(scale, scale, 1f);
        m_oItemImage.GetComponent<RectTransform>().localScale = m_fScale;
        m_oItemImage.sprite =
            Sprite.Create(m_oItemImageTexture, new Rect(0, 0, width, height), Vector2.zero);
        
        // The active texture and the camera target are cleared before the temporary texture is
        // released.
        RenderTexture.active = null;
        camera.targetTexture = null;
        RenderTexture.ReleaseTemporary(renderTexture);

    }

    //拖动开始
    public void OnBeginDrag(PointerEventData eventData)
    {
        m_v2StartPosition = CommonUtil.GetInputPosition();
        m_bNeedCheck = true;
        // The inventory panel receives every begin and end, so it can follow a horizontal scroll
        // that starts on a tile.
        GameView.GetGameUI()?.m_oInventoryPanel?.OnBeginDrag(eventData);

        //停止動作
        
        var manager= ECSManager.GetManager(); 
          
        if (manager!=null)
        {
            // Any running hint is cancelled as soon as a drag starts.
            manager.CancelHintAction();
        }
    }
   //拖动中
    public void OnDrag(PointerEventData eventData)
    {

        if (m_bNeedCheck)
        {
            //计算X Y轴距离
            Vector2 pos = CommonUtil.GetInputPosition();
            var d1 = Mathf.Abs(pos.x - m_v2StartPosition.x);
            var d2 = Mathf.Abs(pos.y - m_v2StartPosition.y);
            // Under 3 pixels on both axes returns early and leaves the decision for the next
            // event.
            if (d1 < 3f && d2 < 3f)
            {
                return;
            }

            // Vertical movement at least as large as horizontal lifts the tile, ties included: 4
            // right and 10 up lifts it, while 10 right and 4 up scrolls the panel.
            if (d1 <= d2)
            {
                m_bIsDragItem = true;
                // Reparenting to the canvas takes the tile out of its slot; Reset puts it back.
                transform.SetParent(ApplicationContext.Instance.Canvas.transform);
                var position = new Vector3(pos.x, pos.y + m_fItemOffset, 1f);
                this.transform.position = position;
                
                if (ApplicationContext.m_bActionMusicParticleIsOn)
                {
                    ECSManager.GetManager()?.MoveTrailParticle(position);
                    ECSManager.GetManager()?.SetTrailParticleStat(true);
                }
                
                // While lifted, the tile uses the screen scale instead of the preview scale
                // m_fScale.
                transform.localScale = new Vector3(m_fScreenScale, m_fScreenScale, 1f);
                // The camera stays in CHARTLETING for the drag, and OnEndDrag switches it back to
                // CHARTLET.
                m_oMainCamObj.GetComponent<CameraControl>().WorkStatus = WorkStatus.CHARTLETING;
                
                if (ApplicationContext.m_bVibrateIsOn)
                {
                    GameUtils.Vibrate(60);
                }
            }
            else
            {
                m_bIsDragItem = false;
            }
        }

        // Reached only once the decision is made, so later events skip the threshold and keep the
        // chosen mode.
        m_bNeedCheck = false;

        if (m_bIsDragItem)
        {
            //抓取物体操作
            var position = new Vector3(eventData.position.x, eventData.position.y + m_fItemOffset, 1f);
            
            this.transform.position =position;

            if (ApplicationContext.m_bActionMusicParticleIsOn)
            {
                ECSManager.GetManager()?.MoveTrailParticle(position);
            }
            
            var rectTransform = this.transform as RectTransform;
            // Hover test: a rectangle 30% of the tile's unscaled rect size, centred on the tile;
            // the part shows the focus material while it overlaps m_oModeItemRect.
            var width = (int) (rectTransform.rect.width * 0.3f);
            var height = (int) (rectTransform.rect.height * 0.3f);
            var rect = new Rect((int) transform.position.x - width / 2, (int) transform.position.y - height / 2, width,
                height);

            if (m_oModeItemRect.Overlaps(rect))
            {
                GameUtils.SetMat(m_oSlot.ModeItem, GameUtils.m_oFocsMat);
            }
            else
            {
                GameUtils.SetMat(m_oSlot.ModeItem, GameUtils.m_oDefMat);
            }
        }
        else
        {
            var _ = m_oUiManager.CurrentView;
            //滑动切换
            GameView.GetGameUI()?.m_oInventoryPanel?.OnDrag(eventData);
        }
    }
    
   //拖动结束
    public void OnEndDrag(PointerEventData eventData)
    {
        //占据选项检测

        m_oMainCamObj.GetComponent<CameraControl>().WorkStatus = WorkStatus.CHARTLET;
        
        // Camera status, the trail particle and the panel's end event are handled for every drag,
        // whether lifted or not.
        if (ApplicationContext.m_bActionMusicParticleIsOn)
        {
            ECSManager.GetManager()?.SetTrailParticleStat(false);
        }
        GameView.GetGameUI()?.m_oInventoryPanel?.OnEndDrag(eventData);
        // A horizontal gesture never moved the tile, so nothing needs resetting.
        if (m_bIsDragItem)
        {
            //物体贴上操作

            var rectTransform = this.transform as RectTransform;
            // The drop test uses half the rect size, larger than the 30% hover test, so a drop can
            // succeed slightly outside the highlighted range.
            var width =(int)(rectTransform.rect.width * 0.5f);
            var height = (int)(rectTransform.rect.height * 0.5f);
            var rect = new Rect((int)transform.position.x - width/2, (int)transform.position.y - height/2, width, height);

            if (m_oModeItemRect.Overlaps(rect))
            {
                //贴纸操作
                var obj =m_oSlot.ModeItem.transform.parent.gameObject;
                // The part's parent and this slot go to RemoveItems; only the exact string success
                // attaches, and any other result sends the tile back.
                ECSManager.GetManager().RemoveItems(obj,m_oSlot,(result =>
                {
                    if ("success".Equals(result))
                    {
                        //贴纸成功
                        MoveToTarget();
                    }
                    else
                    {
                        Reset();
                    }

                }));
               
            }
            else
            {
                Reset();
            }
        }
    }
    //贴纸成功
    private void MoveToTarget()
    {
        //条状恢复颜色
        GameUtils.SetObjMat(m_oSlot.ModeItem, m_mMat);
        //贴纸动画
        var meshRenders = m_oSlot.ModeItem.GetComponentsInChildren<MeshRenderer>();
        // Each MeshRenderer in the part's hierarchy, including the part's own, gets its own
        // animation; the bare part is animated only when none exist.
        if (meshRenders.Length > 0)
        {
            foreach (var mesh in meshRenders)
            {
                AnimalForItem(mesh.gameObject);
            }
        }
        else
        {
            AnimalForItem(m_oSlot.ModeItem);
        }

        var obj =m_oSlot.ModeItem.transform.parent.gameObject;
        var manager= ECSManager.GetManager();
        if (ApplicationContext.m_bActionMusicParticleIsOn)
        {
            manager?.PlayActionSound();
            // The particle appears at the part's projected center, not at the tile.
            manager?.PlayChartletParticle(new Vector3(m_v2ItemCenter.x, m_v2ItemCenter.y, 1f));
        }
        
        if (ApplicationContext.m_bVibrateIsOn)
        {
            GameUtils.Vibrate(60);
        }
    }
   //初始化
    private void Reset()
    {
        //回归原位
        transform.SetParent(m_oSlot.transform);
        // The tile returns to the slot's position as its first sibling, at the preview scale, and
        // the part loses its highlight.
        transform.position = m_oSlot.transform.position;
        transform.localScale = m_fScale;
        transform.SetSiblingIndex(0);
        GameUtils.SetMat(m_oSlot.ModeItem, GameUtils.m_oDefMat);
    }
    //设置偏移量    
    public void OnPointerDown(PointerEventData eventData)
    {
        m_v2Offset = eventData.position - new Vector2(transform.position.x, transform.position.y);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        
    }
    //物体变化动画
    private void AnimalForItem(GameObject obj)
    {
        ScaleAnimal scaleAnimal = obj.AddComponent<ScaleAnimal>();
        var objTransform = obj.gameObject.GetComponent<Transform>();
        objTransform.gameObject.isStatic = false;
        scaleAnimal.m_oAnimal.m_fTotalTime = 1f;
        scaleAnimal.m_oAnimal.m_oAnimalEase = Components.Easing.Ease.OutElastic;
        // Grows from 1% of the current scale back to that scale over 1 second with an elastic
        // ease; the animation component is destroyed when it ends.
        scaleAnimal.m_v3StartSize = objTransform.localScale * 0.01f;
        scaleAnimal.m_v3EndSize = objTransform.localScale;
        scaleAnimal.m_oAnimal.m_eCompleteAction = PlayEndAction.DestoryAnimation;
        scaleAnimal.SetAllFlag(false, false, false).Play();
    }
    //删除
    public void Destroy()
    {
        if (m_oModeItemNo)
        {
            DestroyImmediate(m_oModeItemNo.gameObject);
            m_oModeItemNo = null;
        }

        if (m_oItemImage)
        {
            // m_oItemImage sits on this same GameObject, so this destroys the tile itself.
            DestroyImmediate(m_oItemImage.gameObject);
            m_oItemImage = null;
        }

        if (m_oItemImageTexture)
        {
            DestroyImmediate(m_oItemImageTexture);
            m_oItemImageTexture = null;
        }

        m_mMat.Clear();
    }
}
