/*
 * Slides the object along its local x axis, bouncing within bounceDistance of its start when that
 * is nonzero, and resets it on each EKGameState restart.
 */
using UnityEngine;

public class EKTrain : MonoBehaviour
{
  public float speed;
  public float bounceDistance;

  float sign = 1;
  Vector3 startPos;

  // Use this for initialization
  void Start ()
  {
    startPos = transform.localPosition;
    EKGameState.onRestart += OnRestart;
  }

  void OnDestroy()
  {
    EKGameState.onRestart -= OnRestart;
  }

  void OnRestart()
  {
    transform.localPosition = startPos;
    sign = 1;
  }

  // Update is called once per frame
  void Update ()
  {
    // Positive speed moves +x. The offset is measured toward speed's direction and clamped to
    // 0..bounceDistance, and sign flips at either end.
    Vector3 pos = transform.localPosition - Vector3.left * (speed * Time.deltaTime * sign);

    if (bounceDistance != 0)
    {
      float offset = pos.x - startPos.x;
      if (speed < 0) offset *= -1;

      if (offset > bounceDistance)
      {
        offset = bounceDistance;
        this.sign = -this.sign;
      }
      else if (offset < 0)
      {
        offset = 0;
        this.sign = -this.sign;
      }

      if (speed < 0) offset *= -1;
      pos.x = offset + startPos.x;
    }    

    transform.localPosition = pos;
  }

  private void OnDrawGizmosSelected()
  {
    Gizmos.matrix = transform.localToWorldMatrix;
    Gizmos.DrawLine(Vector3.zero, new Vector3(bounceDistance, 0, 0));
  }
}
