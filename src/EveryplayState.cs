/*
 * Keeps one persistent Everyplay handler across scenes. Awake destroys any later copy, and Start
 * initializes the SDK and subscribes to its recording and upload events. OnDestroy ends a face-cam
 * session, stops recording when the app allows it, and unsubscribes. Handlers store the thumbnail
 * path and recording permission for other code to read. A completed upload sends an analytics
 * event and, if no recording is running, shows a toast and grants a share bonus.
 */
using UnityEngine;

public class EveryplayState : MonoBehaviour {

    public static EveryplayState instance;
    public string thumbnailPath;
    public bool readyRecodingGranted = false;



    void Awake() {
        if(instance) {
            // Immediate destruction keeps a duplicate from running Start and subscribing a second
            // set of handlers.
            DestroyImmediate(gameObject);

        }
        else {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }

    // Use this for initialization
    void Start() {
        Everyplay.Initialize();
        Everyplay.ReadyForRecording += HandleReadyForRecording;
        Everyplay.RecordingStarted += HandleRecordingStarted;
        Everyplay.RecordingStopped += HandleRecordingStopped;
        Everyplay.ThumbnailReadyAtFilePath += ThumbnailReadyAtFilePathDelegate;
        Everyplay.UploadDidStart += HandleUploadDidStart;
        Everyplay.UploadDidComplete += HandleUploadDidComplete;
        Everyplay.WasClosed += HandleWasClosed;

    }

    void HandleWasClosed() {
    }

    void OnDestroy() {
        if(Everyplay.FaceCamIsSessionRunning()) {
            Everyplay.FaceCamStopSession();
        }

        if(ApplicationData.instance.canRecordVideo()) {
            Everyplay.StopRecording();
        }

        Everyplay.ReadyForRecording -= HandleReadyForRecording;
        Everyplay.RecordingStarted -= HandleRecordingStarted;
        Everyplay.RecordingStopped -= HandleRecordingStopped;
        Everyplay.ThumbnailReadyAtFilePath -= ThumbnailReadyAtFilePathDelegate;
        Everyplay.UploadDidStart -= HandleUploadDidStart;
        Everyplay.UploadDidComplete -= HandleUploadDidComplete;

    }


    void ThumbnailReadyAtFilePathDelegate(string filePath) {
        thumbnailPath = filePath;
    }

    void HandleUploadDidComplete(int videoId) {
        WelrinorGoogleAnalytics.instance.TrackEvent("Social", "EpShareVideoComplete");
        // The toast and coin bonus are skipped while a recording is still in progress.
        if(!Everyplay.IsRecording()) {
            Toast.instance.Show(TextStrings.Toast.VideoPosted, true, 5f);
            CoinManager.instance.AddBonusEvent(CoinEventsManager.BonusEvents.EveryplayShare);
        }
    }

    void LogCallback(FBResult result) {

    }

    void HandleUploadDidStart(int videoId) {
        WelrinorGoogleAnalytics.instance.TrackEvent("Social", "EpShareVideoStart");
    }

    void HandleRecordingStopped() {
        Debug.Log("Recording stopped");

    }

    void HandleRecordingStarted() {
        Debug.Log("Recording started");
    }

    void HandleReadyForRecording(bool granted) {
        // Stores the permission reported by Everyplay's ReadyForRecording event.
        readyRecodingGranted = granted;
    }


}
