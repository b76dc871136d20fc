/*
 * Fills a paging banner from a server list. Awake posts the banner request, stores the returned
 * list and builds the pages, and the base class then reads items through GetData and binds each
 * page through OnBindItemHolder. Each page loads its image from the configured domain plus the
 * item's img path, and clicks go to the listener set through SetOnItemClickListener. A failed
 * request is ignored, and the list stays null.
 */
using System;
using System.Collections.Generic;
using Components.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class HomeBanner : PageView<BannerData>
{
    private List<BannerData> mHomeItems;


    void Awake()
    {
        NetClient<BaseModel<BannerModel>>.Builder().Url(ApiConst.GET_BANNER_LIST).OnSuccess(res =>
        {
            mHomeItems = res.data.list;
            InitBanner();
        }).OnFailure((code, msg) => { }).Build().Post();
    }

    protected void InitBanner()
    {
        base.InitBanner();
    }

    private Action<BannerData> _onItemClickListener;

    public void SetOnItemClickListener(Action<BannerData> onItemClickListener)
    {
        _onItemClickListener = onItemClickListener;
    }

    /// <summary>
    /// The click handler reads pageItem.position at click time instead of the position argument, so
    /// the reported item is the one the page holder points to at that moment.
    /// </summary>
    protected override void OnBindItemHolder(PageItem pageItem, int position)
    {
        GameObject itemGameObject = pageItem.itemObject;
        itemGameObject.transform.localScale = new Vector3(1, 1, 1);
        itemGameObject.GetComponentInChildren<Image>().transform.localScale = new Vector3(1, 1, 1);
        string imagePath = GameDataMgr.getInstance().GetBaseInfo()?.qiniu_domain + mHomeItems[position].img;

        UnityImageLoader.DisplayOption option = UnityImageLoader.DisplayOption.GetDefaultDisplayOption();
        option.loadErrorImagePath = "Sprites/homepage/banner_placeholder";
        UnityImageLoader.ImageLoader.GetInstance().Display(itemGameObject.GetComponentInChildren<Image>(), imagePath,
            option);

        itemGameObject.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            _onItemClickListener?.Invoke(mHomeItems[pageItem.position]);
        });
    }

    /// <summary>
    /// Appends a 320x320 thumbnail query, using &amp; when the path already has a query: "a.jpg"
    /// becomes "a.jpg?imageView2/1/w/320/h/320", and "a.jpg?x=1" gets
    /// "&amp;imageView2/1/w/320/h/320".
    /// </summary>
    public string ImagePath(string path)
    {
        if (path.Contains("?"))
        {
            path += "&imageView2/1/w/320/h/320";
        }
        else
        {
            path += "?imageView2/1/w/320/h/320";
        }

        return path;
    }

    protected override List<BannerData> GetData()
    {
        return mHomeItems;
    }
}
