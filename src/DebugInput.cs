/*
 * Each frame writes input diagnostics into TextMeshPro labels: whether Cancel is held or was
 * pressed this frame, the first touch's position and raw position, whether Horizontal was pressed
 * this frame, and the EventSystem's selected object. The axis label is never written.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class DebugInput : MonoBehaviour {

    public TextMeshProUGUI axis;
    public TextMeshProUGUI submit;
    public TextMeshProUGUI haveJoy;
    public TextMeshProUGUI curInput;
    public TextMeshProUGUI text4;

    void Start () {

    }

    // Update is called once per frame
    void Update () {
        submit.text = "Cancel = " + Input.GetButton( "Cancel" ) + " " + Input.GetButtonDown( "Cancel" );


        if ( Input.touchCount > 0 ) {
            Touch t = Input.GetTouch(0);
            haveJoy.text = "Touch = " + t.position + " _ " + t.rawPosition;
        }
        else {
            haveJoy.text = "Touch = none";
        }

        text4.text = "ButtonX" + Input.GetButtonDown("Horizontal");

        // A missing EventSystem is reported apart from one with nothing selected.
        EventSystem es = EventSystem.current;
        if ( es ) {
            GameObject go = es.currentSelectedGameObject;
            if ( go ) {
                curInput.text = "Cur Input = " + go.name;
            }
            else {
                curInput.text = "Cur Input = null";
            }
        }
        else {
            curInput.text = "No EventSystem";
        }
    }
}
