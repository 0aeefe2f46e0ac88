using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public static class TimeCapturingHelper
{
    public class CaptureSegment
    {
        public string name;
        public TimeSpan duration;
        public string startExtraMessage;
        public string stopExtraMessage;
    }

    static List<CaptureSegment> segments = new List<CaptureSegment>();
    static CaptureSegment currentCaptureSegment;

    static Stopwatch loadTimeStopwatch = new Stopwatch();
    static TimeSpan totalDuration;

    static string titleMessage;

    public static bool isRecordLoadTimeSegment = false;

    public static string downloadSupportedVersionCsvKey = "Download Supported Version Cvs";
    public static string checkSupportedVersionKey = "Check Supported Version process";
    public static string downloadBundleVersionAndSettingCsvKey = "Download Bundle Version And Setting Cvs";
    public static string checkBundleVersionAndSettingKey = "Check Bundle Version And Setting process";
    public static string checkBuildManifestBundleKey = "Check Build Manifest Bundle process";
    public static string checkCachedAndUncachedBundlesKey = "Check Cached And Uncached Bundles process";
    public static string loadingCachedBundlesKey = "Loading Cached Bundles process";
    public static string processUncachedBundlesKey = "Check Uncached Bundles process";
    public static string downloadingUncachedBundlesKey = "DownloadingUncachedBundles process";
    public static string loadLevelAsyncKey = "Load Next Level Async Loading Scene process (around 0-0.9 progress)";
    public static string changeToSceneKey = "Change To Scene process";
    public static string openNetworkConnectionKey = "Open Network Connection To Backend process";
    public static string updateLangKey = "Update Lang With Backend process.";
    public static string authenticateKey = "Authenticate With Backend process";
    public static string registerGuestKey = "Register Guest process";
    public static string loginFacebookKey = "Login Facebook process";

    public static void SetTitleMessage(string message)
    {
        titleMessage = message;
    }

    public static void StartCapture(string segmentName, string startExtraMessage = null)
    {
        if (currentCaptureSegment != null)
        {
            UnityEngine.Debug.LogError("TimeCapturingHelper: currently capturing: " + currentCaptureSegment.name + ". Unable to capture new segment: " + segmentName);
            return;
        }

        currentCaptureSegment = new CaptureSegment
        {
            name = segmentName,
            startExtraMessage = startExtraMessage
        };

        loadTimeStopwatch.Start();
    }

    public static void StopCapture(string segmentName = null, string stopExtraMessage = null)
    {
        if (currentCaptureSegment == null)
        {
            UnityEngine.Debug.LogError("TimeCapturingHelper: currently, not capturing segment, unable to StopCapture.");
            return;
        }

        if (!string.IsNullOrEmpty(segmentName) && segmentName != currentCaptureSegment.name)
        {
            UnityEngine.Debug.LogError("TimeCapturingHelper: fail to StopCapture because the specify segment name is different from the current capture. Specify name: " + segmentName + ", current capture: " + currentCaptureSegment.name);
            return;
        }

        loadTimeStopwatch.Stop();
        currentCaptureSegment.duration = loadTimeStopwatch.Elapsed;
        currentCaptureSegment.stopExtraMessage = stopExtraMessage;

        totalDuration += currentCaptureSegment.duration;
        segments.Add(currentCaptureSegment);

        loadTimeStopwatch.Reset();
        currentCaptureSegment = null;
    }

    public static bool IsCapturing()
    {
        return (currentCaptureSegment != null);
    }

    public static void Reset()
    {
        if (currentCaptureSegment != null)
        {
            UnityEngine.Debug.LogWarning("TimeCapturingHelper: Reset() is called while capturing segment: " + currentCaptureSegment.name);
        }

        loadTimeStopwatch.Reset();
        currentCaptureSegment = null;
        segments.Clear();
        totalDuration = new TimeSpan();
    }

    public static string GetLogString()
    {
        string lineBreak = "%0D%0A";
        string logString = @"========= This is a log from TimeCapturingHelper ========" + lineBreak;

        // Title
        string titleMessageString = string.Empty;
        if (!string.IsNullOrEmpty(titleMessage))
        {
            titleMessageString = "*** " + titleMessage + " ***" + lineBreak;
        }

        // Device info
        string deviceNameString = string.Format("Device Name: {0}" + lineBreak, SystemInfo.deviceName);
        string deviceModelString = string.Format("Device Model: {0}" + lineBreak, SystemInfo.deviceModel);
        string systemMemorySizeString = string.Format("System Memory Size: {0}" + lineBreak, SystemInfo.systemMemorySize);
        string platformString = string.Format("Platform: {0}" + lineBreak, Application.platform);
        string versionString = string.Format("Version: {0}" + lineBreak, Application.version);
        string applicationModeString = null;
#if IS_DEBUG
        applicationModeString = string.Format("Application Mode: DEBUG" + lineBreak);
#else
        applicationModeString = string.Format("Application Mode: RELEASE" + lineBreak);
#endif

        string dashString = string.Format("==========================================================" + lineBreak);

        string completeMessageWithoutSegments = string.Empty;

        completeMessageWithoutSegments = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}",
            logString, titleMessageString, deviceNameString, deviceModelString, systemMemorySizeString, platformString, versionString, applicationModeString, dashString);

        // Segments
        string segmentsString = "NO CAPTURED SEGMENT FOUND." + lineBreak;
        if (segments.Count > 0)
        {
            segmentsString = string.Format("Total Segments Count: {0}" + lineBreak + "Total Duration: {1}" + lineBreak + dashString, segments.Count, totalDuration);
        }

        for (int i = 0; i < segments.Count; i++)
        {
            CaptureSegment aSegment = segments[i];

            string segmentInfo = string.Format("------ Segment Index: {0} [{1}] ------" + lineBreak, i, aSegment.name);

            string durationString = string.Format("Duration: {0}" + lineBreak, aSegment.duration);

            float percent = (float)(aSegment.duration.TotalSeconds / totalDuration.TotalSeconds);

            // to persentage 
            float percentValue = percent * 100;

            // We need to replace the "%" to %25 because Unity email cannot handle "%" correctly....further, "%" won't be able
            // to show correctly in the body if we just use String.Format here.
            string percentString = "Percent: " + percentValue + "%25" + lineBreak;

            string startMessageString = string.Empty;
            string stopMessageString = string.Empty;

            if (!string.IsNullOrEmpty(aSegment.startExtraMessage))
            {
                startMessageString = "Start Message: " + aSegment.startExtraMessage + lineBreak;
            }

            if (!string.IsNullOrEmpty(aSegment.stopExtraMessage))
            {
                stopMessageString = "Stop Message: " + aSegment.stopExtraMessage + lineBreak;
            }

            string dashSeparator = "-----------------------------------------------------------------------------------" + lineBreak;

            string segmentResult = segmentInfo + durationString + percentString + startMessageString + stopMessageString + dashSeparator;

            segmentsString += segmentResult;
        }



        string completeSegmentsString = segmentsString + dashString;

        return completeMessageWithoutSegments + completeSegmentsString;
    }

    public static void SendLogStringToEmail(string email)
    {
        string msg = GetLogString();

        Application.OpenURL("mailto:" + email + "?subject=" + "[" + Application.productName + "]" + "  [" + Application.platform + "]" + "  [" + Application.version + "]" + " Loading Time Report" + "&body=" + msg);
    }

}
