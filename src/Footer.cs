/*
 * Shows a footer line that, for English players, is replaced by a random entry from a downloaded
 * text list and opens that entry's link when tapped. Start shows the default text and starts the
 * download; TextDownloaded picks the entry, shortens and wraps it, and pushes it to the GUIText
 * and its animator. For any other language the object destroys itself.
 */
using SimpleJSON;
using System;
using UnityEngine;


public class Footer : MonoBehaviour, IDownload {
	private const int FOOTER_TEXT_MAXLENGTH = 73;

	private const int MAXCHAR_PER_LINE = 73;


    private DownloadLib  downloadLib;
    private GUIText      guiText;
	private AnimateGuiText animateGuiText;

    private string footerText = "www.studio.example";
    private string footerTextLink = String.Empty;

    void IDownload.TextDownloaded(string result) {
        Debug.Log("Result =" + result);

        JSONNode json = JSON.Parse(result);

        // An unparseable body leaves the default text shown and no link set.
        if (json == null) {
            return;
        }

        var dataList = json["data"].AsArray;
        Debug.Log("dataList =" + dataList);
        if (dataList != null && dataList.Count > 0) {
            Debug.Log("dataList.Count = " + dataList.Count);
            // Random.Range with int bounds excludes the maximum, so the index runs from 0 to Count
            // minus 1.
            var dict = dataList[UnityEngine.Random.Range(0, dataList.Count)].AsObject;
            Debug.Log("dict="+dict.ToString());
            footerText = Utility.Break(Utility.Truncate(dict["text"].Value, FOOTER_TEXT_MAXLENGTH), MAXCHAR_PER_LINE);
            footerTextLink = dict["link"].Value;
        }
		Debug.Log ("Text = " + footerText);
        this.guiText.text = footerText;
		animateGuiText.SetValue (footerText);
		Debug.Log(" text = " + footerText + " , link =" + footerTextLink);
    }

    private void Start() {
        downloadLib = new DownloadLib(this, this);
        guiText = GetComponentInChildren<GUIText>();
		animateGuiText = GetComponentInChildren<AnimateGuiText>();
        guiText.text = this.footerText;
        UpdateFooterText();
		animateGuiText.SetValue (footerText);
    }

    private void UpdateFooterText() {
		if (LanguageManager.Instance.language == "en") {
        	downloadLib.DownloadTextAsync("https://cdn.studio.example/ref/unity/text/config.txt");
		} else {
			Destroy (this.gameObject);
		}
    }

    // Update is called once per frame
    void Update() {
        if (footerText != null) {
            for (int i = 0; i < Input.touchCount; i++) {
                if (Input.GetTouch(i).phase.Equals(TouchPhase.Ended)) {
                    SomeGuiElementPressed(Input.GetTouch(i).position);
                }
            }
        }
    }

    /// <summary>
    /// Opens the link only if the release point hits the text and a link was downloaded; the
    /// default text has none.
    /// </summary>
    private void SomeGuiElementPressed(Vector2 position) {
		if (guiText.HitTest (position) && !String.IsNullOrEmpty(footerTextLink)) {
            Application.OpenURL(footerTextLink);
		}
    }
}
