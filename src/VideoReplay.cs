/*
 * Wraps Everyplay recording in static flags, driven by a singleton whose Update runs timed stops
 * and deferred starts. Once Everyplay stops a recording, a new Record cannot start until
 * RecordingStopped arrives. Until then, Record only sets localRecordNeeded, and Update retries it
 * once the stop has finished and recording is unpaused. StopRecording with a positive delay arms a
 * countdown. A delay of zero stops at once and marks a video as available. Show ends any recording
 * and replays the last one.
 */
using UnityEngine;

public class VideoReplay : Renrivan.SingletonMonoBehaviour<VideoReplay> {

    /// <summary>
    /// Runs once for the type, so the Everyplay callbacks are subscribed a single time, whatever
    /// the number of instances.
    /// </summary>
    static VideoReplay(){
        ready = true;
        // Subscribe to recording events sent from Everyplay
        Everyplay.ReadyForRecording += OnReadyForRecording;
        Everyplay.RecordingStopped  += OnRecordingStopped;
        Everyplay.RecordingStarted += OnRecordingStarted;
            
        Everyplay.SetDisableSingleCoreDevices(true);
    }

    public override void Init()
    {
    }

    static bool ready = true;
	static bool recording = false;
    static bool paused = false;
    static bool haveVideo = false;
    static bool localRecordNeeded = false;
    static bool waitingForStop = false;


    public static bool HaveVideo
    {
        get{
            // tell the game we have video if we want to record and a video is ready or being recorded
            if( FERecordVideo.ShouldRecordVideo == false)
                return false;

            // Reports a video while recording is still in progress too, because Show stops the
            // recording before playing it.
            return (haveVideo == true || recording == true);
        }
    }

    public static bool Show()
    {
        if (recording)
        {
            StopRecording();
        }
        if (haveVideo)
        {
            RenrivanMetrics.LogEvent("shared_video");
            Everyplay.PlayLastRecording();
        }
        // Returns false when nothing has been recorded, and then nothing is played.
        return haveVideo;
    }
    public static bool Supported
    {
        get
        {
            return Everyplay.IsSupported() && Everyplay.IsRecordingSupported();
        }

    }

    public static void Record()
    {
        if (waitingForStop)
        {
            localRecordNeeded = true;
            return;
        }

        // don't record when things like the photo capture UI are happening
        if( FERecordVideo.ShouldRecordVideo == false)
            return;

        if (ready && Everyplay.IsSupported() == true && Everyplay.IsRecordingSupported() == true)
        {
            Everyplay.StartRecording();
            localRecordNeeded = false;
            recording = true;
            paused = false;
        }
    }

    public static void StopRecording(float delay = 0)
    {
        if (ready && Everyplay.IsSupported() == true && Everyplay.IsRecordingSupported() == true)
        {
            if (Everyplay.IsRecording() || Everyplay.IsPaused())
            {
                // Keeps the shortest pending delay. With 3 seconds pending, a call with 1 lowers
                // it to 1, and a call with 5 leaves it at 3. A call with 0 clears the countdown.
                if (Renrivan.SingletonMonoBehaviour<VideoReplay>.Instance.delay <= 0 || delay < Renrivan.SingletonMonoBehaviour<VideoReplay>.Instance.delay)
                    Renrivan.SingletonMonoBehaviour<VideoReplay>.Instance.delay = delay;

                if (delay == 0)
                {
                    Everyplay.StopRecording();
                    recording = false;
                    paused = false;
                    haveVideo = true;
                    // Stays set until OnRecordingStopped clears it, and Record defers while it is
                    // set.
                    waitingForStop = true;
                }
            }
        }
    }

    float delay = 0;

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            // The stop runs once the countdown passes zero. Delay is also reset here, because
            // StopRecording only changes it while Everyplay is still recording.
            if (delay < 0)
            {
                StopRecording(0);
                delay = 0;
            }
                
        }

        if (localRecordNeeded && !paused && !waitingForStop)
        {
            Record();
        }
    }



    public static void PauseRecording(bool pause)
    {
        if (recording)
        {
            if (pause && !paused)
            {
                // Everyplay is paused or resumed only when no deferred Record is pending. The
                // paused flag changes either way, and while it is set, Update will not start the
                // deferred recording.
                if (!localRecordNeeded)
                    Everyplay.PauseRecording();
                paused = true;
            }
            if (!pause && paused)
            {
                if (!localRecordNeeded)
                    Everyplay.ResumeRecording();
                paused = false;
            }
        }
    }

    public static void TakeThumbnail()
    {
        if (recording)
        {
            Everyplay.TakeThumbnail();
        }
    }


    /**
     * Called when Everyplay is ready for recording. Enable UI buttons here.
     */
    static void OnReadyForRecording (bool ready)
    {
        // Record and StopRecording do nothing unless this flag is true.
        VideoReplay.ready = ready;
    }

    /**
     * Called when a recording has started.
     */
    static void OnRecordingStarted ()
    {
    }

    /**
     * Called when a started recording has finished and encoding has begun.
     */
    static void OnRecordingStopped ()
    {
        waitingForStop = false;
    }

}
