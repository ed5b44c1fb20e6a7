/*
 * Holds one public integer index on a GameObject for other scripts to read.
 */
using UnityEngine;

public class CheckPanelInfo : MonoBehaviour
{
    public int index;

}
