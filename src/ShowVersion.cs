/*
 * Appends the application version to whatever the attached Text component already shows, once at
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowVersion : MonoBehaviour
{
    void Start()
    {
        GetComponent<Text>().text += Application.version;
    }
}
