/*
 * The animated hint shown beside a tutorial question. The question says which animation goes with
 * it; UIQuestionCharacter lays out its speech bubble and character to suit that animation.
 */
using UnityEngine;

public class UITutorialAnimation : MonoBehaviour
{
	public enum TutorialAnimType
	{
		none,
		speedAnim,
		rotationAnim1,
		rotationAnim2,
		rotationAnim3,
	}
}
