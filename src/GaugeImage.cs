/*
 * Holds one gauge segment's fill image and its optional shadow images, and measures the segment's
 * length along its fill direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaugeImage : MonoBehaviour {
	/// <summary>ゲージのImage</summary>
	[Tooltip("ゲージのImage")]
	public Image ValueImage;
	
	/// <summary>ゲージ減少時の影のImage</summary>
	[Tooltip("ゲージ減少時の影のImage")]
	public Image DamegeShadow;
	
	/// <summary>ゲージ回復時の影のImage</summary>
	[Tooltip("ゲージ回復時の影のImage")]
	public Image HealShadow;

	private float? valueLength = null;
	
	public float ValueLength {
		get {
			// Measured lazily and measured again while zero, so a read made before layout has
			// sized the rect is retried on a later read.
			if(this.valueLength == null || this.valueLength.Value == 0) {
				this.valueLength = this.ValueImage.fillMethod == Image.FillMethod.Horizontal ? ((RectTransform)this.transform).rect.width : ((RectTransform)this.transform).rect.height;
			}
			return this.valueLength.Value;
		}
	}
}
