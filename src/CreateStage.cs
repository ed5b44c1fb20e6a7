/*
 * Places Count copies of the Cube prefab at random points inside a 9-unit cube centred on the
 * origin. Each point is redrawn until it lies at least 1 unit from Player's position.
 */
using UnityEngine;

public class CreateStage : MonoBehaviour
{

    [SerializeField]
    private int Count;

    [SerializeField]
    private GameObject Cube;

    [SerializeField]
    private Transform Player;

    private static void Create()
    {
        CreateStage create = new CreateStage();
        for (int i = 0; i < create.Count; i++)
        {
            GameObject cube = GameObject.Instantiate(create.Cube);

            Vector3 pos;
            do
            {
                pos.x = UnityEngine.Random.Range(-4.5f, 4.5f);
                pos.y = UnityEngine.Random.Range(-4.5f, 4.5f);
                pos.z = UnityEngine.Random.Range(-4.5f, 4.5f);

            } while (Vector3.Distance(pos, create.Player.position) < 1);

            cube.transform.position = pos;
        }
    }
}
