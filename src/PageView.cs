/*
 * Runs a horizontal banner carousel. InitBanner fills Container with one ItemPrefab copy per item
 * from GetData, lets the subclass bind each copy, and records the anchored X that shows each page.
 * While the component is enabled, AutoChanger advances curIndex every AutoTime real-time seconds
 * and restarts TranslateAnimation, which eases Container to that page and then notifies the
 * listener. A drag stops both coroutines, and on release a target page is chosen and both restart.
 * AutoChanger reads mData after its first wait, so InitBanner has to run within AutoTime of
 * enabling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PageItem 
{
    public GameObject itemObject;
    public int position;
}

public abstract class PageView<T> : MonoBehaviour, IEndDragHandler, IEventSystemHandler, IBeginDragHandler
{
    public GameObject Container;
    public GameObject ItemPrefab;
    public bool IsAuto = true;
    public float AutoTime = 2f;
    private float mContainerWidth;
    private List <T> mData;
    /// <summary>
    /// Page i sits at the left edge when Container's anchored X equals minus the widths of pages 0
    /// to i-1; with 300-wide pages the values are 0, -300 and -600.
    /// </summary>
    private List<float> mItemPositions;
    private List<GameObject> pageItems;
    private int curIndex;//index of items

    protected abstract void OnBindItemHolder(PageItem pageItem, int position);
    ScrollRect scrollRect;
    private bool isAnimating;
    private float deltaDiff;
    private float itemWidth;
    private IEnumerator translateAnim;
    private IEnumerator autoChanger;
    /// <summary>
    /// When true, AutoChanger waits a full AutoTime before its next advance, so a banner that was
    /// just enabled or just released is not moved at once.
    /// </summary>
    private bool isSkip;
    private bool isActive = false;
    private OnPageChangedListener onPageChangedListener;
    protected abstract List<T> GetData();

    private void OnEnable()
    {
        isSkip = true;
        translateAnim = TranslateAnimation();
        autoChanger = AutoChanger();
        StartCoroutine(autoChanger);
    }

    private void OnDisable()
    {
        try
        {
            // Snaps to the nearest page: with 300-wide pages, x = -430 gives round(-1.43) = -1, so
            // index 1 and position -300. If InitBanner has not run, the lookup throws and the
            // catch skips the remaining steps.
            curIndex = Convert.ToInt32(Math.Abs(Math.Round((double)(Container.GetComponent<RectTransform>().anchoredPosition.x / itemWidth))));
            Container.GetComponent<RectTransform>().anchoredPosition = new Vector2(mItemPositions[curIndex], 0);
            StopCoroutine(autoChanger);
            StopCoroutine(translateAnim);
        }
        catch (Exception)
        {
            //ignore
        }
    }

    public void InitBanner()
    {
        mData = GetData();
        if (IsEmptyData())
        {
            return;
        }
        mItemPositions = new List<float>();
        pageItems = new List<GameObject>();
        float maxHeight = 0;
        //calc banner content's width and height
        for (int i = 0; i < mData.Count; i++)
        {
            GameObject itemObj = GameObject.Instantiate(ItemPrefab, Container.transform,true);
            PageItem pageItem = new PageItem();
            pageItem.itemObject = itemObj;
            pageItem.position = i;
            float itemWidth = itemObj.GetComponent<RectTransform>().rect.width;
            float itemHeight = itemObj.GetComponent<RectTransform>().rect.height;
            // Index math elsewhere divides by this single width, which ends up as the last item's
            // width, so all pages are treated as equally wide.
            this.itemWidth = itemWidth;
            // The position is recorded before this item's width is added, so the first page sits
            // at 0.
            mItemPositions.Add(-mContainerWidth);
            mContainerWidth += itemWidth;
            maxHeight = Math.Max(maxHeight, itemHeight);
            itemObj.name = "banner_" + i;
            pageItems.Add(itemObj);
            OnBindItemHolder(pageItem, i);
        }
        Container.GetComponent<RectTransform>().sizeDelta = new Vector2(mContainerWidth, maxHeight);
        Container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        if (Container.GetComponent<HorizontalLayoutGroup>() == null)
        {
            Container.AddComponent<HorizontalLayoutGroup>();
        }
        Container.GetComponent<HorizontalLayoutGroup>().SetLayoutHorizontal();
        // With inertia off, Container stops where the finger leaves it, and only
        // TranslateAnimation moves it afterwards.
        GetComponent<ScrollRect>().inertia = false;
     }

    private IEnumerator AutoChanger()
    {
        while (IsAuto)
        {
            if (isSkip)
            {
                isSkip = false;
                yield return new WaitForSecondsRealtime(AutoTime);
            }
            // Wraps around: with three items, index 2 goes to 0.
            curIndex++;
            if (curIndex >= mData.Count)
            {
                curIndex = 0;
            }
            isAnimating = true;
            // Stopping the running animation first keeps two coroutines from writing the position
            // at once.
            StopCoroutine(translateAnim);
            translateAnim = TranslateAnimation();
            StartCoroutine(translateAnim);
            yield return new WaitForSecondsRealtime(AutoTime);
        }
        yield return 0;
    }
    private IEnumerator TranslateAnimation()
    {
        while (isAnimating)
        {
             // Each step covers 8% of the remaining distance every 0.01 s of real time; going from
             // 0 toward -300, the positions are -24, then -46.08.
             Container.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(new Vector2(Container.GetComponent<RectTransform>().anchoredPosition.x, 0), new Vector2(mItemPositions[curIndex], 0), 0.08f);
            // Within 5 units the position is snapped exactly onto the page, which ends the loop.
            if (Math.Abs(Math.Abs(Container.GetComponent<RectTransform>().anchoredPosition.x) - Math.Abs(mItemPositions[curIndex])) < 5)
            {
                Container.GetComponent<RectTransform>().anchoredPosition = new Vector2(mItemPositions[curIndex], 0);
                isAnimating = false;
            }
            yield return new WaitForSecondsRealtime(0.01f);
        }
        if (onPageChangedListener != null)
        {
            onPageChangedListener.OnChanged(pageItems[curIndex], curIndex, mData[curIndex]);
        }
        yield return 0;
    }
     
    /// <summary>
    /// keep the index within the bounds of the data
    /// </summary>
    private void VerifyIndex()
    {
        // Clamps rather than wraps, so dragging past the last page stays on it.
        if (curIndex >= mData.Count)
        {
            curIndex = mData.Count-1;
        }
        if (curIndex < 0)
        {
            curIndex = 0;
        }
    }

    /// <summary>
    /// whether the banner data is empty
    /// </summary>
    /// <returns></returns>
    private bool IsEmptyData()
    {
        return mData == null || mData.Count == 0;
    }

    /// <summary>
    /// add page change listener
    /// </summary>
    /// <param name="onPageChangedListener"></param>
    public void AddOnBannerChangedListener(OnPageChangedListener onPageChangedListener)
    {
        this.onPageChangedListener = onPageChangedListener;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // delta is the pointer's movement over its last frame, so a flick of more than one unit
        // picks a neighbouring page (rightward goes back). A slow release picks the nearest page
        // from the current offset.
        float deltaX = eventData.delta.x;
        if (Math.Abs(deltaX) > 1f)
        {
            if (deltaX > 0)
            {
                curIndex--;
            }
            else
            {
                curIndex++;
            }

        }
        else
        {
            curIndex = Convert.ToInt32(Math.Abs(Math.Round((double)(Container.GetComponent<RectTransform>().anchoredPosition.x / itemWidth))));
        }
        VerifyIndex();
        isAnimating = true;
        isSkip = true;
        translateAnim = TranslateAnimation();
        StartCoroutine(translateAnim);
        autoChanger = AutoChanger();
        StartCoroutine(autoChanger);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Both are stopped so that auto-advance and easing do not override the user's drag.
        StopCoroutine(autoChanger);
        StopCoroutine(translateAnim);
    }

    public interface OnPageChangedListener
    {
        void OnChanged(GameObject bannerItem, int position, T bannerData);
    }

}
