/*
 * Draws the guide lines around the player. Each frame in Game it advances MoveTime and swings the
 * GameController's SupportLinePointParent from PointerStartRot toward the Pointer's rotation. It
 * then casts one ray per lineRenderer toward GameOver colliders and colours each line by distance.
 * Each PlayerDistanceLineRenderer joins the matching lineRenderer's origin to SupportLinePoint, so
 * the two arrays are paired by index and lineRenderer needs at least as many entries. Reaching
 * Finish deactivates the object.
 */
using UnityEngine;
using Util.Singleton;

public class SupportLine : MonoBehaviour
{
    private const float supportLineSpeed = 0.5f;
    public Transform Player;
    public LineRenderer[] lineRenderer;
    public LineRenderer[] PlayerDistanceLineRenderer;
    public Player PlayerScript;
    [SerializeField]
    private float LineDistance;

    /// <summary>
    /// LineDistance is scaled by 0.1, so 30 in the inspector gives rays of 3 units.
    /// </summary>
    private float LineDistanceValue { get { return LineDistance * 0.1f; } }
    private float anglex;
    private float angley;
    private float anglez;

    // Start is called before the first frame update
    void Start()
    {
        // Dividing by the current world scale makes the world scale 0.1 when the local scale
        // starts at 1. Under a parent scaled 2, the local scale becomes 0.05.
        transform.localScale = new Vector3(0.1f / transform.lossyScale.x, 0.1f / transform.lossyScale.y, 0.1f / transform.lossyScale.z);
    }

    /// <summary>
    /// Sets both line sets to their starting shape, with guide lines drawn straight along the
    /// player's facing, unlike Ray, which draws along the velocity.
    /// </summary>
    public void SetLine()
    {
        for(int i=0;i< PlayerDistanceLineRenderer.Length; i++)
        {
            PlayerDistanceLineRenderer[i].SetPosition(0, lineRenderer[i].transform.position);
            PlayerDistanceLineRenderer[i].SetPosition(1, SingletonMonoBehaviour<GameController>.Instance.SupportLinePoint.position);
            PlayerDistanceLineRenderer[i].startWidth = 0.001f;
            PlayerDistanceLineRenderer[i].endWidth = 0.001f;
            lineRenderer[i].SetPosition(0, lineRenderer[i].transform.position);
            lineRenderer[i].SetPosition(1, lineRenderer[i].transform.position + Player.forward * LineDistanceValue);
            lineRenderer[i].startWidth = 0.001f;
            lineRenderer[i].endWidth = 0.001f;
        }
    }
    // Update is called once per frame
    void Update()
    {
        switch (SingletonMonoBehaviour<GameController>.Instance.GameStatus)
        {
            case GameController.GameState.Finish:
                gameObject.SetActive(false);
                break;
            case GameController.GameState.Game:
                SingletonMonoBehaviour<GameController>.Instance.MoveTime += Time.deltaTime;
                float angle = Quaternion.Angle(SingletonMonoBehaviour<GameController>.Instance.PointerStartRot, Player.GetComponent<Player>().Pointer.rotation);
                // The slerp fraction is MoveTime × 180 / angle, so the swing runs at 180 degrees
                // per second. A 90° gap closes in 0.5 seconds, after which Slerp's clamp holds the
                // marker on the Pointer rotation.
                SingletonMonoBehaviour<GameController>.Instance.SupportLinePointParent.rotation = Quaternion.Slerp(SingletonMonoBehaviour<GameController>.Instance.PointerStartRot, Player.GetComponent<Player>().Pointer.rotation, SingletonMonoBehaviour<GameController>.Instance.MoveTime * (180 / angle));
                Ray();

                for (int i = 0; i < PlayerDistanceLineRenderer.Length; i++)
                {
                    PlayerDistanceLineRenderer[i].SetPosition(0, lineRenderer[i].transform.position);
                    PlayerDistanceLineRenderer[i].SetPosition(1, SingletonMonoBehaviour<GameController>.Instance.SupportLinePoint.position);
                    PlayerDistanceLineRenderer[i].startWidth = 0.001f;
                    PlayerDistanceLineRenderer[i].endWidth = 0.001f;
                }
                break;
        }

    }
    /// <summary>
    /// Cast the ray
    /// </summary>
    void Ray()
    {
        for (int i = 0; i < lineRenderer.Length; i++)
        {
            RaycastHit hit;
            // The ray follows Player.forward, and only GameOver-layer colliders count. The drawn
            // line follows PlayerScript.Direction, cut to the hit distance.
            if (Physics.Raycast(lineRenderer[i].transform.position, Player.forward, out hit, LineDistanceValue, LayerMask.GetMask(GameController.Layer.GameOver.ToString())))
            {
                Vector3 dir = PlayerScript.Direction;
                lineRenderer[i].SetPosition(0, lineRenderer[i].transform.position);
                lineRenderer[i].SetPosition(1, lineRenderer[i].transform.position + dir * hit.distance);
                // The hit distance, measured in thirds of the range, picks the colour. With a
                // 3-unit range, up to 1 is red, up to 2 is yellow and beyond that is green. When
                // nothing is hit, the full length is drawn in black.
                if (hit.distance <= LineDistanceValue / 3)
                {
                    lineRenderer[i].startColor = Color.red;
                    lineRenderer[i].endColor = Color.red;
                }
                else if (hit.distance <= (LineDistanceValue / 3) * 2)
                {
                    lineRenderer[i].startColor = Color.yellow;
                    lineRenderer[i].endColor = Color.yellow;
                }
                else
                {
                    lineRenderer[i].startColor = Color.green;
                    lineRenderer[i].endColor = Color.green;
                }
            }
            else
            {
                Vector3 dir = PlayerScript.Direction;

                lineRenderer[i].SetPosition(0, lineRenderer[i].transform.position);
                lineRenderer[i].SetPosition(1, lineRenderer[i].transform.position + dir * LineDistanceValue);
                lineRenderer[i].startColor = Color.black;
                lineRenderer[i].endColor = Color.black;      
            }
            lineRenderer[i].startWidth = 0.001f;
            lineRenderer[i].endWidth = 0.001f;
        }
    }

}
