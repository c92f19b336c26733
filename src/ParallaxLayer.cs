using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Offsets a background layer inside the camera's travel area so the layer slides from one edge to
/// the other as the camera crosses it; world-space layers instead define that travel area.
/// </summary>
public class ParallaxLayer : MonoBehaviour
{
    private const float camOrthoMod = 17f;

    public Rect dimensions;
    public bool scaleLayer;
    public bool lockXToCenterOfCamera;
    public bool lockY;
    public bool lockToWorldSpace;

    Rect cameraDimensions = new Rect();

    Camera gameCam;
    bool initialised;
    bool cameraRectSet;
    Vector3 camTopLeft;
    Vector3 camBottomRight;

    /// <summary>
    /// Shared by every layer in the scene so each one can merge the bounds of all world-space
    /// layers; entries join in Awake and leave in OnDestroy.
    /// </summary>
    static List<ParallaxLayer> layers = new List<ParallaxLayer>();

    void Awake()
    {
        layers.Add(this);
    }

    void OnDestroy()
    {
        layers.Remove(this);
    }

    void Start()
    {
        Init();
    }

    // get the area of the camera bounds
    void GetCameraBounds()
    {
        // Unions the rects of every world-space layer into cameraDimensions; the first one seeds
        // the rect, so with no world-space layers it stays empty and LateUpdate never moves this
        // layer.
        for (int l = 0; l < layers.Count; l++)
        {
            if (layers[l].lockToWorldSpace)
            {
                // cameraRectSet is never cleared, so world-space layers added after the first Init
                // are not merged in.
                if (!cameraRectSet)
                {
                    cameraDimensions = layers[l].dimensions;
                    cameraRectSet = true;
                }
                else
                {
                    if (layers[l].dimensions.xMin < cameraDimensions.xMin)
                    {
                        cameraDimensions.xMin = layers[l].dimensions.xMin;
                    }
                    if (layers[l].dimensions.yMin < cameraDimensions.yMin)
                    {
                        cameraDimensions.yMin = layers[l].dimensions.yMin;
                    }

                    if (layers[l].dimensions.xMax > cameraDimensions.xMax)
                    {
                        cameraDimensions.xMax = layers[l].dimensions.xMax;
                    }
                    if (layers[l].dimensions.yMax > cameraDimensions.yMax)
                    {
                        cameraDimensions.yMax = layers[l].dimensions.yMax;
                    }
                }
            }
        }
    }

    bool GetCamera()
    {
        gameCam = EKGame.LevelCamera;

        if (gameCam == null)
        {
            return false;
        }

        return true;
    }

    void Init()
    {
        if (!initialised)
        {
            if (gameCam == null)
            {
                // With no level camera yet, Init returns early and LateUpdate calls it again every
                // frame until one exists.
                if (!GetCamera())
                {
                    return;
                }
            }

            GetCameraBounds();

            if (gameCam)
            {
                // Viewport (0,0) is the bottom-left corner and (1,1) the top-right, so the
                // differences taken later are the full view width and height; they are sampled
                // once, so later zoom changes are not reflected.
                camTopLeft = gameCam.ViewportToWorldPoint(new Vector3(0, 0, gameCam.nearClipPlane));
                camBottomRight = gameCam.ViewportToWorldPoint(new Vector3(1, 1, gameCam.nearClipPlane));

                initialised = true;
            }
        }
    }

    void OnDrawGizmos()
    {
        if (lockToWorldSpace)
        {
            float minX = dimensions.xMin;
            float minY = dimensions.yMin;
            float maxX = dimensions.xMax;
            float maxY = dimensions.yMax;

            Debug.DrawLine(new Vector3(minX, minY, transform.position.z), new Vector3(maxX, minY, transform.position.z), Color.blue);
            Debug.DrawLine(new Vector3(maxX, minY, transform.position.z), new Vector3(maxX, maxY, transform.position.z), Color.blue);
            Debug.DrawLine(new Vector3(maxX, maxY), new Vector3(minX, maxY, transform.position.z), Color.blue);
            Debug.DrawLine(new Vector3(minX, maxY, transform.position.z), new Vector3(minX, minY, transform.position.z), Color.blue);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (!lockToWorldSpace)
        {
            float minX = transform.position.x + dimensions.xMin;
            float minY = transform.position.y + dimensions.yMin;
            // In this mode dimensions is relative to the layer's own position, while the blue
            // gizmo above treats it as absolute world coordinates.
            float maxX = minX + dimensions.width; 
            float maxY = minY + dimensions.height;

            Debug.DrawLine(new Vector3(minX, minY, transform.position.z), new Vector3(maxX, minY, transform.position.z), Color.green);
            Debug.DrawLine(new Vector3(maxX, minY, transform.position.z), new Vector3(maxX, maxY, transform.position.z), Color.green);
            Debug.DrawLine(new Vector3(maxX, maxY), new Vector3(minX, maxY, transform.position.z), Color.green);
            Debug.DrawLine(new Vector3(minX, maxY, transform.position.z), new Vector3(minX, minY, transform.position.z), Color.green);
        }
    }

    void LateUpdate()
    {
        // make sure we're initialised before anything
        if (!initialised)
        {
            Init();
        }

        // make sure we're initialised before we do anything
        if (gameCam)
        {
            // if we're looking for the position in the world or if we're outside the camera bounds, just quit out
            if (lockToWorldSpace || !cameraDimensions.Contains(gameCam.transform.position))
            {
                return;
            }

            // depending on this variable, set the scale of this layer
            if (scaleLayer)
            {
                // Example: orthographicSize 8.5 gives a scale of 1 + 8.5/17 = 1.5.
                float scale = 1 + gameCam.orthographicSize / camOrthoMod;
                transform.localScale = new Vector3(scale, scale, 1);
            }

            float camWidth = camBottomRight.x - camTopLeft.x;
            // Widens the area by half a view on each side, because the camera position is the view
            // centre, so these are the extreme visible edges.
            float camXMin = cameraDimensions.xMin - camWidth / 2.0f;
            float camXMax = cameraDimensions.xMax + camWidth / 2.0f;

            float camHeight = camBottomRight.y - camTopLeft.y;
            float camYMax = cameraDimensions.yMax + camHeight / 2.0f;
            float camYMin = cameraDimensions.yMin - camHeight / 2.0f;

            // find x space
            float x = 0;

            // if we're locking to the center of the camera
            if (lockXToCenterOfCamera)
            {
                float center = dimensions.xMin + dimensions.width / 2;

                // offset the point by the distance between the camera edge
                float layerXMin = center - (camWidth / 2.0f);

                // get the distance between the camera edge and the layer
                float xOffset = (camXMin - layerXMin);

                // get the distance between the other edge
                float xOffset2 = (camXMax - layerXMin - camWidth);

                // get the distance between the two edges
                float xDelta = xOffset2 - xOffset;

                // find how far in to the area the camera is
                float camDist = Mathf.Abs(cameraDimensions.xMax - cameraDimensions.xMin);
                // camPos/camDist measures the distance from the right edge, so pro runs 0 at xMin
                // to 1 at xMax; a zero-width area divides by zero.
                float camPos = Mathf.Abs(cameraDimensions.xMax - gameCam.transform.position.x);

                // find how much it has moved
                float pro = 1 - camPos / camDist;
                // Clamping keeps the layer between its two end positions even if the camera sits
                // on the boundary.
                pro = Mathf.Clamp(pro, 0, 1);

                // set the x to that position
                x = xOffset + xDelta * pro;
            }
            // otherwise work out which end it should be locked to
            else
            {
                // get the distance between the camera edge and the layer
                float xOffset = (camXMin - dimensions.xMin);

                // get the distance between the other edge
                float xOffset2 = (camXMax - dimensions.xMin - dimensions.width);

                // get the distance between the two edges
                float xDelta = xOffset2 - xOffset;

                // find how far in to the area the camera is
                float camDist = Mathf.Abs(cameraDimensions.xMax - cameraDimensions.xMin);
                float camPos = Mathf.Abs(cameraDimensions.xMax - gameCam.transform.position.x);

                // find how much it has moved
                float pro = 1 - camPos / camDist;
                pro = Mathf.Clamp(pro, 0, 1);

                // set the x to that position
                x = xOffset + xDelta * pro;
            }

            // find y space
            float y = 0;

            // if we want to lock it to the y
            if (lockY)
            {
                // Keeps the current height, so the layer only moves horizontally.
                y = transform.position.y;
            }
            // otherwise work out which end it should be locked to
            else
            {
                // get the distance between the camera edge and the layer
                float yOffset = (camYMax - dimensions.yMin - dimensions.height);

                // get the distance between the other edge
                float yOffset2 = (camYMin - dimensions.yMin);

                // get the distance between the two edges
                float yDelta = yOffset - yOffset2;

                // find how far in to the area the camera is
                float camDist = Mathf.Abs(cameraDimensions.yMax - cameraDimensions.yMin);
                float camPos = Mathf.Abs(cameraDimensions.yMax - gameCam.transform.position.y);

                // find how much it has moved
                float pro = 1 - camPos / camDist;
                pro = Mathf.Clamp(pro, 0, 1);

                // set the y to that position
                y = yOffset2 + yDelta * (pro);
            }

            // set the position
            transform.position = new Vector3(x, y, transform.position.z);
        }
    }
}
