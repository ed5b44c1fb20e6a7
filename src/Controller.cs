using UnityEngine;
using UnityEngine.UI;

public class Controller : MonoBehaviour {
    public Text text;
    // Update is called once per frame
    void Update () {
        // Shows the controller's connection state and applies its orientation every frame.
        text.text = VvrController.ConnectionState().ToString();
        transform.localRotation = VvrController.Orientation();
	}
}
