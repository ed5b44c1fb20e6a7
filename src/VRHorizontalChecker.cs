/*
 * Each frame turns this object toward the camera and aims the cone horizontally away from the
 * world's vertical axis at its own height. It also lays AnderImage flat, following the main
 * camera's yaw.
 */
using UnityEngine;

public class VRHorizontalChecker : MonoBehaviour
{
    [SerializeField]
    Transform camera = default;
    [SerializeField]
    Transform cameraParent = default;
    [SerializeField]
    GameObject cone = default;

    [SerializeField]
    Transform AnderImage = default;

    private void Start()
    {
    }
    void Update()
    {
        transform.LookAt(camera,Vector3.up);
        cone.transform.LookAt(new Vector3(cone.transform.position.x * 2, cone.transform.position.y, cone.transform.position.z * 2),Vector3.up);
        AnderImage.rotation = Quaternion.Euler(90, Camera.main.transform.eulerAngles.y, 0);
    }
}
