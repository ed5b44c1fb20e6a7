using UnityEngine;
using UnityEngine.Events;

namespace Example
{
    /// <summary>What a pointer-down and pointer-up event trigger on a UI object calls, for buttons that act while held.</summary>
    public class Press : MonoBehaviour
    {
        public readonly UnityEvent Down = new UnityEvent(), Up = new UnityEvent();

        public static void On(GameObject go, UnityAction down, UnityAction up)
        {
            var press = go.AddComponent<Press>();
            press.Down.AddListener(down);
            press.Up.AddListener(up);
        }
    }
}
