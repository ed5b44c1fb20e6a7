/*
 * Switches the assigned canvas by the saved VR flag: in VR it becomes a world-space panel placed
 * and sized with MenuInfo's constants, otherwise a screen overlay; a missing canvas is skipped.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public Canvas MyCanvas;

    private void Start()
    {
        if (MyCanvas != null)
        {
            if (Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
            {
                RectTransform rect = MyCanvas.GetComponent<RectTransform>();

                MyCanvas.renderMode = RenderMode.WorldSpace;
                // MenuInfo's VR canvas constants, so both canvases line up.
                rect.transform.localScale = new Vector3(MenuInfo.CanvasScale, MenuInfo.CanvasScale, MenuInfo.CanvasScale);
                // Centred on x and y and pushed straight ahead along z.
                rect.transform.position = new Vector3(0, 0, MenuInfo.CanvasPos);
                rect.sizeDelta = new Vector2(MenuInfo.CanvasWidth, MenuInfo.CanvasHeight);
            }
            else
            {
                MyCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
            }
        }
    }
}
