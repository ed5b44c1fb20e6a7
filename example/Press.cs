using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Example
{
    /// <summary>What a pointer-down and pointer-up event trigger on a UI object calls, for buttons that act while held.</summary>
    public class Press : MonoBehaviour
    {
        public UnityAction Down, Up;

        public static void On(GameObject go, UnityAction down, UnityAction up)
        {
            var press = go.AddComponent<Press>();
            press.Down = down;
            press.Up = up;
        }
    }
}
