/*
 * A plain helper class that runs its work as coroutines on the MonoBehaviour passed to the
 * constructor, so the work lives only as long as that behaviour. Image downloads write straight
 * into the target they are given. Text downloads report only through the IDownload callback, which
 * must be supplied for DownloadTextAsync to deliver anything.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class DownloadLib
{	
	private MonoBehaviour monoCaller;
    private IDownload downloadCaller;
    public DownloadLib(MonoBehaviour monoCaller, IDownload downloadCaller = null)
	{
		this.monoCaller = monoCaller;
        this.downloadCaller = downloadCaller;
	}
	
	public void DownloadImageAsync(string url, SpriteRenderer sr)
	{
		monoCaller.StartCoroutine(DownloadImageInternal(url, sr));
	}
	
	public void DownloadImageAsync(string url, Texture2D t)
	{
		monoCaller.StartCoroutine(DownloadImageInternal(url, t));
	}
	
	public void DownloadImageAsync(string url, GUITexture t)
	{
		monoCaller.StartCoroutine(DownloadImageInternal(url, t));
	}	
	
	public void CaptureScreenshot(string fileName)
	{
		monoCaller.StartCoroutine(CaptureScreenshotInternal(fileName));
	}

    public void DownloadTextAsync(string url)
    {
        monoCaller.StartCoroutine(DownloadTextInternal(url));
    }

    /// <summary>
    /// On a request error a warning is logged and TextDownloaded is not called.
    /// </summary>
    IEnumerator DownloadTextInternal(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (downloadCaller != null)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                downloadCaller.TextDownloaded(www.text);
            }
            else
            {
                Debug.LogWarning("----Cannot download: " + www.error);
            }
        }
        else
        {
            Debug.LogError("Download Text is called without downloadCaller");
        }
    }
	
	IEnumerator CaptureScreenshotInternal(string fileName)
	{
		Application.CaptureScreenshot(fileName);
		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator DownloadImageInternal(string url, Texture2D t)
	{		
	    WWW www = new WWW(url);
		yield return www;
		www.LoadImageIntoTexture(t);
	}
	
	IEnumerator DownloadImageInternal(string url, GUITexture t)
	{		
	    WWW www = new WWW(url);
		yield return www;
		t.texture = www.texture;
	}
	
	IEnumerator DownloadImageInternal(string url, SpriteRenderer sr)
	{		
	    WWW www = new WWW(url);
		yield return www;
		// The new sprite reuses the current sprite's rect, a centred pivot and 100 pixels per
		// unit. sr.sprite must already be set before this runs.
		sr.sprite = Sprite.Create(www.texture, sr.sprite.rect, new Vector2(0.5f, 0.5f), 100);
	}
}
