/*
 * Holds the layout data for a support pole: crossbar entries with height, offset and visibility
 * mode, the sprites for the crossbars, front and back poles and bolts, and the limits for
 * auto-filling and spacing crossbars. BarInfo and Bolt both compare by height through IComparable,
 * so sorting their lists orders them by ascending height. It carries ExecuteInEditMode, so its
 * components also run in the editor. The static bolt map is keyed by Collider2D and shared by
 * every pole.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SupportPole : MonoBehaviour
{
	public float maxHeight = 1000;
	public float poleTops;
	public float autoFillCrossBarSpacing = 2;
	public float autoFillPosition = 0.8f;
	
	public List<BarInfo> crossBarInfo = new List<BarInfo>();
	
	public enum BarVisibilities
    {
        ForceHide,
        ForceShow,
        AutoVisible,
        AutoHidden,

        Count,
    }
	
	[System.Serializable]
    public class BarInfo : System.IComparable
    {
        public float height;
        public float offset;
        public BarVisibilities visibility = BarVisibilities.AutoVisible;

        int System.IComparable.CompareTo(object obj)
        {
            BarInfo other = obj as BarInfo;

            if (other != null)
            {
                return height.CompareTo(other.height);
            }
            // A null or non-BarInfo argument makes this entry compare greater, so such values sort
            // before it.
            return 1;
        }
		
    }

	public List<TDQSprite9> crossBars = new List<TDQSprite9>();
	
    public TDQSprite9 frontPole;
    public TDQSprite9 backPole;
    public float backPoleXOffset = 0.5f;

    public Transform dynamic;

    public float highest;

    public float minCrossBarHeight = 4;
    public float minCrossBarBelow = 2;

    private float overlapTollerance = 0.01f;

    private Vector2 lastRefreshPos;

    public List<Bolt> boltList;
    public List<TDQSprite9> boltVisuals = new List<TDQSprite9>();

    /// <summary>
    /// Tracks a vertical span: index 0 holds the lowest sample and index 1 the highest. Each angle
    /// is the one recorded with its extreme height. The constructor seeds both ends with the first
    /// sample.
    /// </summary>
    public class Bolt : System.IComparable
    {
        public float[] height = new float[2];
        public float[] angle = new float [2];

        public Bolt(float height, float angle)
        {
            this.height[0] = height;
            this.angle[0] = angle;

            this.height[1] = height;
            this.angle[1] = angle;
        }
        
        int System.IComparable.CompareTo(object obj)
        {
            Bolt other = obj as Bolt;

            if (other != null)
            {
                return height[0].CompareTo(other.height[0]);
            }
            return 1;
        }

        public float AverageHeight
        {
            get
            {
                // Takes a point 41% of the way up the span: heights 1 and 5 give 1 + 4 × 0.41 =
                // 2.64.
                return Mathf.Lerp(height[0], height[1], 0.41f); // fudge factor for the match between sprite and distance joint
            }
        }

        public float AverageAngle
        {
            get
            {
                return (angle[0] + angle[1]) * 0.5f;
            }
        }

        /// <summary>
        /// Widens the span only when a sample is outside it. Starting from Bolt(3, 10), Add(5, 20)
        /// gives heights [3, 5]. A later Add(1, 0) gives heights [1, 5] and angles [0, 20], so
        /// AverageAngle is 10.
        /// </summary>
        public void Add(float height, float angle)
        {
            if (height > this.height[1])
            {
                this.height[1] = height;
                this.angle[1] = angle;
            }

            if (height < this.height[0])
            {
                this.height[0] = height;
                this.angle[0] = angle;
            }
        }
    }
	
	private static Dictionary<Collider2D, Bolt> bolts = new Dictionary<Collider2D, Bolt>();
	
}
