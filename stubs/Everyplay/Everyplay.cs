// Stand-in for the Everyplay recorder plug-in: supported, keeps the recording state and raises its events; face cam never runs.
using System;
using System.IO;
using UnityEngine;

public static class Everyplay
{
    public static event Action<bool> ReadyForRecording;
    public static event Action RecordingStarted;
    public static event Action RecordingStopped;
    public static event Action<string> ThumbnailReadyAtFilePath;
    public static event Action<int> UploadDidStart;
    public static event Action<int> UploadDidComplete;
    public static event Action WasClosed;

    static bool recording, paused;
    static int recordings, lastVideoId;

    public static bool IsSupported() { return true; }
    public static bool IsRecordingSupported() { return true; }
    public static bool IsRecording() { return recording; }
    public static bool IsPaused() { return paused; }
    public static bool FaceCamIsSessionRunning() { return false; }
    public static void FaceCamStopSession() { }
    public static void SetDisableSingleCoreDevices(bool disable) { }

    public static void Initialize()
    {
        if (ReadyForRecording != null) ReadyForRecording(true);
    }

    public static void StartRecording()
    {
        if (recording) return;
        recording = true;
        paused = false;
        Debug.Log("Everyplay: recording started");
        if (RecordingStarted != null) RecordingStarted();
    }

    public static void StopRecording()
    {
        if (!recording) return;
        recording = false;
        paused = false;
        recordings++;
        Debug.Log("Everyplay: recording stopped");
        if (RecordingStopped != null) RecordingStopped();
        // The path handed out names a file this stub never writes, whereas the plug-in raises this
        // once a thumbnail image exists.
        if (ThumbnailReadyAtFilePath != null)
            ThumbnailReadyAtFilePath(Path.Combine(Path.GetTempPath(), "everyplay-thumbnail-" + recordings + ".png"));
    }

    public static void PauseRecording()
    {
        if (recording && !paused) { paused = true; Debug.Log("Everyplay: recording paused"); }
    }

    public static void ResumeRecording()
    {
        if (recording && paused) { paused = false; Debug.Log("Everyplay: recording resumed"); }
    }

    /// <summary>
    /// No modal opens here. Upload start, upload completion and close are raised at once, in that
    /// order, before the call returns; the plug-in raises them as the user acts.
    /// </summary>
    public static void ShowSharingModal()
    {
        int id = ++lastVideoId;
        Debug.Log("Everyplay: sharing video " + id);
        if (UploadDidStart != null) UploadDidStart(id);
        if (UploadDidComplete != null) UploadDidComplete(id);
        if (WasClosed != null) WasClosed();
    }

    public static void PlayLastRecording() { Debug.Log("Everyplay: playing the last recording"); }
    public static void ShowWithPath(string path) { Debug.Log("Everyplay: showing " + path); }
    public static void SetMetadata(string key, object value) { Debug.Log("Everyplay: metadata " + key + " = " + value); }

    public static void ResetStandIn()
    {
        recording = paused = false;
        recordings = lastVideoId = 0;
        ReadyForRecording = null; RecordingStarted = null; RecordingStopped = null; ThumbnailReadyAtFilePath = null;
        UploadDidStart = null; UploadDidComplete = null; WasClosed = null;
    }
}
