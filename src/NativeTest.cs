/*
 * Test component whose handlers open a banner and a reward video through AppNative and log each
 * call.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class NativeTest : MonoBehaviour
{
    public Button mBanner;
    public Button mVideo;

    private void Start()
    {
        //5s后改变Siblingindex
        Invoke( "ChangeSlibingIndex", 5 );

    }

    /// <summary>
    /// Called by name through Invoke five seconds after Start, so renaming it silently stops the
    /// reorder. It moves both buttons to a high sibling index, after their siblings.
    /// </summary>
    private void ChangeSlibingIndex()
    {
        mBanner.transform.SetSiblingIndex( 100 );
        mVideo.transform.SetSiblingIndex( 100 );
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnBanner()
    {
        Debug.Log( "OnBanner" );

        AppNative.getInstance().showBanner( true, null );
    }

    public void ShowVideo()
    {
        Debug.Log( "ShowVideo" );
        AppNative.getInstance().showRewardVideo( ( string isSuccess ) =>
         {

             Debug.Log( "ShowVideo = " + isSuccess );
         } );
    }
}
