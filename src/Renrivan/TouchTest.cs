/*
 * Records each frame's touches into a fixed ring of reusable TouchSample objects and drives one
 * TouchVisual clone per touch slot. Start must run first, because it allocates bufferSize samples
 * with maxTouches entries each and clones touchVisual maxTouches times. Update then overwrites the
 * sample at bufferEnd, updates each slot's visual and advances the ring, dropping the oldest
 * sample when the ring is full.
 */
using UnityEngine;

namespace Renrivan
{
    public class TouchRecorded
    {
        public Vector2 deltaPosition;
        public float deltaTime;
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
        public int tapCount;
        /// <summary>
        /// Overwrites every field, so an instance reused from an older frame carries no stale
        /// values after the call.
        /// </summary>
        public void Copy(Touch t)
        {
            deltaPosition = t.deltaPosition;
            deltaTime = t.deltaTime;
            fingerId = t.fingerId;
            phase = t.phase;
            position = t.position;
            tapCount = t.tapCount;
        }

    }

    public class TouchSample
    {
        public float realTime;
        public float scaledTime;
        /// <summary>
        /// Only touches[0] to touches[numTouches - 1] belong to this sample; later entries keep
        /// data from whichever earlier frame last filled them.
        /// </summary>
        public int numTouches;
        public TouchRecorded[] touches;
    }

    public class TouchTest : MonoBehaviour
    {
        public Camera visualCamera;
        public TouchVisual touchVisual;
        public TouchVisual[] visuals;

        public int bufferSize = 2000;
        public int maxTouches = 5;

        /// <summary>
        /// bufferStart is the oldest kept sample and bufferEnd is the next slot to write. They are
        /// equal only when the ring is empty, so at most bufferSize - 1 samples are kept.
        /// </summary>
        int bufferStart;
        int bufferEnd;
        TouchSample[] buffer;
        // Use this for initialization
        void Start()
        {
            if (visualCamera == null)
                visualCamera = GetComponent<Camera>();

            buffer = new TouchSample[bufferSize];
            for (int i = 0; i < bufferSize; i++)
            {
                buffer[i] = new TouchSample();
                buffer[i].touches = new TouchRecorded[maxTouches];
                for (int j = 0; j < maxTouches; j++)
                    buffer[i].touches[j] = new TouchRecorded();
            }

            visuals = new TouchVisual[maxTouches];
            for (int i = 0; i < maxTouches; i++)
                visuals[i] = (Instantiate(touchVisual.gameObject) as GameObject).GetComponent<TouchVisual>();

            touchVisual.gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            TouchSample t = buffer[bufferEnd];

            t.realTime = Time.realtimeSinceStartup;
            t.scaledTime = Time.time;
            t.numTouches = Mathf.Min(Input.touches.Length, maxTouches);
            int i;
            // Touches beyond maxTouches are not recorded, so the touch and visual arrays stay in range.
            for (i = 0; i < t.numTouches; i++)
            {
                t.touches[i].Copy(Input.GetTouch(i));
                visuals[i].Set(t.touches[i], visualCamera);
            }
            for (; i < maxTouches; i++)
                visuals[i].Set(null, visualCamera);

            bufferEnd++;
            if (bufferEnd >= bufferSize)
                bufferEnd = 0;
            // Example with bufferSize 3, start 0 and end 2: the write goes to slot 2, end wraps to
            // 0 and meets start, so start moves to 1 and the oldest sample is dropped.
            if (bufferEnd == bufferStart)
            {
                bufferStart++;
                if (bufferStart >= bufferSize)
                    bufferStart = 0;
            }
        }
    }
}
