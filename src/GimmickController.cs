/*
 * Starts one endless back-and-forth iTween move on this object at startup, chosen by the
 * inspector's Index. Each case targets the current local position plus an offset on one axis and
 * ping-pongs between the two, so the starting pose is one end of the travel. Time sets the seconds
 * for each leg.
 */
using UnityEngine;

public class GimmickController : MonoBehaviour
{
    private enum IndexInfo
    {
        moveUpDown,
        moveLeftRight,
        elevator,
        Stage10UpDown,
        Stage10ForwardBack,
        Door,
        Stage8UpDown
    }
    [SerializeField]
    double Time = default;
    [SerializeField]
    int Index = default;

    void Start()
    {
        StartAnimation();
    }

    public void StartAnimation()
    {
        // Index is compared with the IndexInfo order, 0 for moveUpDown through 6 for Stage8UpDown.
        // Any other value matches no case and the object stays still. Calling StartAnimation again
        // adds the offset to wherever the object is at that moment.
        switch (Index)
        {
            case (int)IndexInfo.moveUpDown:
                iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y + 9, "time", Time * 1.5, "loopType", "pingPong", "easeType", iTween.EaseType.linear, "islocal", true));
                break;
            case (int)IndexInfo.moveLeftRight:
                iTween.MoveTo(gameObject, iTween.Hash("x", transform.localPosition.x + 1.25f, "time", Time, "loopType", "pingPong", "easeType", iTween.EaseType.linear, "islocal", true));
                break;
            case (int)IndexInfo.elevator:
                iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y + 2, "time", Time, "loopType", "pingPong", "easeType", iTween.EaseType.easeInOutQuad, "islocal", true));
                break;
            case (int)IndexInfo.Stage10UpDown:
                iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y  + 2.2f, "time", Time, "loopType", "pingPong", "easeType", iTween.EaseType.easeInOutQuad, "islocal", true));
                break;
            case (int)IndexInfo.Stage10ForwardBack:
                iTween.MoveTo(gameObject, iTween.Hash("z", transform.localPosition.z + 2, "time", Time, "loopType", "pingPong", "easeType", iTween.EaseType.easeInOutQuad, "islocal", true));
                break;
            case (int)IndexInfo.Door:
                iTween.MoveTo(gameObject, iTween.Hash("z", transform.localPosition.z + 0.25f, "time", Time, "loopType", "pingPong", "easeType", iTween.EaseType.easeInOutQuad, "islocal", true));
                break;
            case (int)IndexInfo.Stage8UpDown:
                iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y + 3f, "time", Time, "loopType", "pingPong", "easeType", iTween.EaseType.linear, "islocal", true));
                break;
        }

    }
}
