/*
 * Drives a bar made of one or more segment images as one continuous gauge: a value between 0 and
 * the maximum maps to a length over the summed segment lengths, and the segments fill in list
 * order. SetValue and AddValue store the new value at once and tween the fill amounts from the old
 * value with iTween, while the shadow images trail after a delay to show the loss or gain.
 * Callbacks fire on every bar update, on completion, and when the value reaches zero or below.
 * GuageReset, run by Init or by Start, must come before any update because it computes the total
 * length every fill step divides by. The bar colour follows the first colour boundary at or above
 * the current percentage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

namespace Util.Guage {
	public class LineGauge : MonoBehaviour {
		/// <summary>
		/// Receives value divided by the maximum on every bar fill update, animated or not.
		/// </summary>
		public Action<float> UpdateAction { get; set; }
		/// <summary>
		/// Called with Value when the completing tween ends, or synchronously when ChangedAnimation
		/// is off.
		/// </summary>
		public Action<float> OnComplete { get; set; }
		public Action<float> OnChangeValue { get; set; }

		/// <summary>
		/// Invoked synchronously from SetValue whenever the new value is zero or below, before any
		/// tween ends.
		/// </summary>
		public Action<float> OnChangeValueZero;
		/// <summary>
		/// Registered as the tween completion only while OnComplete is null and the new value is
		/// zero or below; the non-animated path never calls it.
		/// </summary>
		public Action<float> OnCompleteValueZero;
		
		/// <summary>ゲージの最大値</summary>
		[Tooltip("ゲージの最大値")]
		public float GuageMaxValue = 100;
		
		/// <summary>複数段用ゲージ</summary>
		[Tooltip("複数段用ゲージ")]
		public List<GaugeImage> GuageImages;
		
		/// <summary>ゲージの背景Image</summary>
		[Tooltip("ゲージの背景Image")]
		public Image BGImage;

		/// <summary>ゲージの初期値</summary>
		[Tooltip("ゲージの初期値")]
		public float GuageDefaultValue;

		/// <summary>ゲージ増減時のアニメーション有無</summary>
		[Tooltip("ゲージ増減時のアニメーション有無")]
		public bool ChangedAnimation = true;
		
		/// <summary>ゲージ増減時の影の使用有無</summary>
		[Tooltip("ゲージ増減時の影の使用有無")]
		public bool OnShadow=false;
		
		/// <summary>ゲージ増減の時間　秒</summary>
		[Tooltip("ゲージ増減の時間　秒")]
		public float AnimationTime = 1.0f;
		
		/// <summary>影の増減時間　秒</summary>
		[Tooltip("影の増減時間　秒")]
		public float ShadowTime = 2.0f;
		
		/// <summary>影の増減までのディレイ</summary>
		[Tooltip("影の増減までのディレイ")]
		public float ShadowDelay = 2.0f;

		/// <summary>ゲージ減少時の影の色</summary>
		[Tooltip("ゲージ減少時の影の色")]
		[SerializeField]
		private Color damegeShadowColor = Color.red;

		/// <summary>ゲージ回復時の影の色</summary>
		[Tooltip("ゲージ回復時の影の色")]
		[SerializeField]
		private Color healShadowColor = Color.green;

		/// <summary>ゲージ背景の色</summary>
		[Tooltip("ゲージ背景の色")]
		[SerializeField]
		private Color bgColor = Color.black;
		
		/// <summary>Boundary昇順</summary>
		[Tooltip("Boundary昇順")]
		[SerializeField]
		private ColorBoundary[] colorBoundaryList;
		
		public Color GuageValueColor {
			set {
				// Only the first segment's colour is compared, so this needs at least one entry in
				// GuageImages.
				if(this.GuageImages[0].ValueImage.color != value) {
					foreach(GaugeImage image in this.GuageImages) {
						image.ValueImage.color = value;
					}
				}
			}
		}

		public Color DamegeShadowColor {
			set {
				// The stored colour is also what GuageReset applies again; segments without a
				// damage shadow are skipped.
				if(this.damegeShadowColor != value) {
					this.damegeShadowColor = value;
					foreach(GaugeImage image in this.GuageImages) {
						if(image.DamegeShadow != null) {
							image.DamegeShadow.color = value;
						}
					}
				}
			}
		}

		public Color HealShadowColor {
			set {
				if(this.healShadowColor != value) {
					this.healShadowColor = value;
					foreach(GaugeImage image in this.GuageImages) {
						if(image.HealShadow != null) {
							image.HealShadow.color = value;
						}
					}
				}
			}
		}

		public Color BGColor {
			set {
				if(this.bgColor != value) {
					this.bgColor = value;
					if(this.BGImage != null) {
						this.BGImage.color = value;
					}
				}
			}
		}

		/// <summary>
		/// Holds the target value as soon as SetValue runs, not the value currently being animated.
		/// </summary>
		public float Value { get; protected set; }

		public iTween.EaseType Easetype = iTween.EaseType.easeOutExpo;

		public iTween.EaseType ShadowEasetype = iTween.EaseType.easeOutExpo;

		public void Start() {
			// Init or an earlier GuageReset sets resetFlag, so Start then leaves that state as it
			// is.
			if(!resetFlag) {	//このゲージのゴール判定後にUIManagerなどでもリセットが呼び出される可能性がある。
				GuageReset();
			}
		}
		
		protected bool resetFlag = false;

		/// <summary>現在のゲージをリセットする。</summary>
		public virtual void GuageReset() {
			this.resetFlag = true;
			this.Value = this.GuageDefaultValue;

			// The total is summed only here; every later fill update uses it, so resized segments
			// need another reset.
			this.guageLength = 0f;
			foreach(var image in this.GuageImages) {
				this.guageLength += image.ValueLength;
			}
			
			// For example, max 100, value 50 and two segments 200 long each give a total of 400
			// and a length of 200: the first segment fills 200/200 = 1, leaving 0 for the second.
			float leng = this.Value * this.guageLength / this.GuageMaxValue;
			for(int i = 0; i < this.GuageImages.Count; i++) {
				this.GuageImages[i].ValueImage.fillAmount = this.GuageImages[i].ValueLength < leng ? 1 : leng / this.GuageImages[i].ValueLength;
				this.changeGuageColor(!Mathf.Approximately(0f, GuageMaxValue) ? this.GuageDefaultValue / GuageMaxValue : 0);
				// The remainder is clamped at zero so that later segments show empty.
				leng = Mathf.Max(0, leng - this.GuageImages[i].ValueLength);
				if(this.GuageImages[i].DamegeShadow != null) {
					// Shadows start equal to the bar so that the first tween begins from aligned
					// fills.
					this.GuageImages[i].DamegeShadow.enabled = this.OnShadow;
					this.GuageImages[i].DamegeShadow.color = this.damegeShadowColor;
					this.GuageImages[i].DamegeShadow.fillAmount = this.GuageImages[i].ValueImage.fillAmount;
				}
				if(this.GuageImages[i].HealShadow != null) {
					this.GuageImages[i].HealShadow.enabled = this.OnShadow;
					this.GuageImages[i].HealShadow.color = this.healShadowColor;
					this.GuageImages[i].HealShadow.fillAmount = this.GuageImages[i].ValueImage.fillAmount;
				}
				if(this.BGImage != null) {
					this.BGImage.color = this.bgColor;
				}
			}
		}

		/// <summary>ゲージの値を更新する</summary>
		/// <param name="value">ゲージの値</param>
		public void SetValue(float value) {
			this.SetValue(value, this.ShadowTime, this.ShadowDelay);
		}

		/// <summary>ゲージの値を更新する</summary>
		/// <param name="value">ゲージの値</param>
		/// <param name="shadowTime">影の増減時間　秒</param>
		/// <param name="shadowDelay">影の増減までのディレイ</param>
		public virtual void SetValue(float value, float shadowTime, float shadowDelay) {
			// The old value is captured before the assignment because the tweens run from it to
			// the new one; the value is not clamped to the range 0 to max.
			var beforeValue = this.Value;
			this.Value = value;
			this.updateGuage(shadowTime, shadowDelay, beforeValue);

			// Fires with the requested value right after the tweens start, not when they finish.
			this.OnChangeValue?.Invoke(value);

			if(value <= 0) {
				this.OnChangeValueZero?.Invoke(value);
			}
		}

		/// <summary>ゲージの値を足す</summary>
		/// <param name="value">足す値</param>
		public void AddValue(float value) {
			this.SetValue(this.Value + value);
		}

		/// <summary>ゲージの値を足す</summary>
		/// <param name="value">足す値</param>
		/// <param name="shadowTime">影の増減時間　秒</param>
		/// <param name="shadowDelay">影の増減までのディレイ</param>
		public void AddValue(float value, float shadowTime, float shadowDelay) {
			this.SetValue(this.Value + value, shadowTime, shadowDelay);
		}

		protected void updateGuage(float shadowTime, float shadowDelay, float beforeValue) {
			var defaultHash = iTween.Hash(
				"time", this.AnimationTime
			);

			// At most one completion is registered and OnComplete takes priority; iTween calls the
			// method by name on this GameObject, so the string must match the method name.
			if(this.OnComplete != null) {
				defaultHash.Add("oncompletetarget", this.gameObject);
				defaultHash.Add("oncomplete", "onCompleteAction");
			} else if(this.OnCompleteValueZero != null && this.Value <= 0) {
				defaultHash.Add("oncompletetarget", this.gameObject);
				defaultHash.Add("oncomplete", "onCompleteValueZeroAction");
			}

			defaultHash.Add("easetype", this.Easetype);
			// Shadow tweens use their own duration and delay and carry no completion callback.
			var defaultDelayHash = iTween.Hash(
				"time", shadowTime,
				"delay", shadowDelay,
				"easetype", this.ShadowEasetype
			);

			this.updateFillAmount(defaultHash, defaultDelayHash, beforeValue);
		}

		protected void updateFillAmount(Hashtable defaultHash, Hashtable defaultDelayHash, float beforeValue) {
			var value = this.Value;
			defaultHash.Add("from", beforeValue);
			defaultHash.Add("to", value);

			defaultDelayHash.Add("from", beforeValue);
			defaultDelayHash.Add("to", value);
			defaultHash.Add("onupdatetarget", gameObject);

			if(this.ChangedAnimation) {
				if(this.OnShadow) {
					// On a drop the bar and the heal shadow move together at AnimationTime, while
					// the damage shadow lags after the delay to show the lost amount.
					if(value < beforeValue) {
						// Stopping the running value tweens first keeps old and new tweens from
						// writing the same fill amounts.
						GuageStop();
						var guageHash = (Hashtable)defaultHash.Clone();
						var damegeHash = (Hashtable)defaultDelayHash.Clone();
						var healHash = (Hashtable)defaultHash.Clone();
						// The bar's tween alone tells of the completion.
						healHash.Remove("oncomplete");

						guageHash.Add("onUpdate", "updateFillAmountActionGuageValue");
						damegeHash.Add("onUpdate", "updateFillAmountActionDamegeShadow");
						healHash.Add("onUpdate", "updateFillAmountActionHealShadow");
						iTween.ValueTo(gameObject, guageHash);
						iTween.ValueTo(gameObject, damegeHash);
						iTween.ValueTo(gameObject, healHash);
					} else {
						// An equal value also takes this branch: the bar and the damage shadow
						// follow after the delay, and the heal shadow moves at once, carrying the
						// completion from defaultHash.
						GuageStop();
						var guageHash = (Hashtable)defaultDelayHash.Clone();
						var damegeHash = (Hashtable)defaultDelayHash.Clone();
						var healHash = (Hashtable)defaultHash.Clone();

						guageHash.Add("onUpdate", "updateFillAmountActionGuageValue");
						damegeHash.Add("onUpdate", "updateFillAmountActionDamegeShadow");
						healHash.Add("onUpdate", "updateFillAmountActionHealShadow");
						iTween.ValueTo(gameObject, guageHash);
						iTween.ValueTo(gameObject, damegeHash);
						iTween.ValueTo(gameObject, healHash);
					}
				} else {
					// Without shadows a single tween drives the bar and carries the completion.
					GuageStop();
					defaultHash.Add("onUpdate", "updateFillAmountActionGuageValue");
					iTween.ValueTo(gameObject, defaultHash);
				}
			} else {
				// Without animation the fill is set immediately and OnComplete runs synchronously.
				updateFillAmountActionGuageValue(value);
				if(OnComplete != null) {
					OnComplete(Value);
				}
				if(this.OnShadow) {
					updateFillAmountActionDamegeShadow(value);
					updateFillAmountActionHealShadow(value);
				}
			}
		}

		/// <summary>ゲージの割合</summary>
		/// <returns></returns>
		protected float Percentage {
			// Returns zero when the maximum is about zero instead of dividing by it.
			get => Mathf.Approximately(0f, this.GuageMaxValue) ? 0 : this.Value / this.GuageMaxValue;
		}

		/// <summary>ゲージの更新を止める</summary>
		public virtual void GuageStop() {
			try {
				// A destroyed GameObject tests false here; only tweens of the value type are
				// stopped, and failures are logged rather than thrown.
				if(this.gameObject && 0 < iTween.Count(this.gameObject)) {
					iTween.Stop(this.gameObject, "value");
				}
			} catch(Exception e) {
				Debug.Log(e.StackTrace + "\n" + e.Message + "\n" + iTween.Count(this.gameObject));
			}
		}

		/// <summary>ゲージの更新を一時ストップ</summary>
		public virtual void GuagePause() {
			try {
				if(this.gameObject && 0 < iTween.Count(this.gameObject)) {
					iTween.Pause(this.gameObject, "value");
				}
			} catch(Exception e) {
				Debug.Log(e.StackTrace + "\n" + e.Message + "\n" + iTween.Count(this.gameObject));
			}
		}

		/// <summary>ゲージの更新を再開する</summary>
		public virtual void GuageRestart() {
			try {
				if(this.gameObject && 0 < iTween.Count(this.gameObject)) {
					iTween.Resume(this.gameObject, "value");
				}
			} catch(Exception e) {
				Debug.Log(e.StackTrace + "\n" + e.Message + "\n" + iTween.Count(this.gameObject));
			}
		}

		protected virtual void onCompleteValueZeroAction() {
			// Reports the target Value rather than the last animated value.
			this.OnCompleteValueZero(this.Value);
		}

		protected virtual void updateFillAmountActionGuageValue(float value) {
			// The rate comes from the unscaled value; the value is then turned into a length. For
			// example, max 100, segments 100 and 200 and value 60 give a length of 180: the first
			// fills 1, and the remaining 80 fills the second to 0.4, with rate 0.6.
			float rate = value / this.GuageMaxValue;
			value *= this.guageLength / this.GuageMaxValue;
			for(int i = 0; i < this.GuageImages.Count; i++) {
				this.GuageImages[i].ValueImage.fillAmount = this.GuageImages[i].ValueLength < value ? 1 : value / this.GuageImages[i].ValueLength;
				value = Mathf.Max(0, value - this.GuageImages[i].ValueLength);
			}
			this.UpdateAction?.Invoke(rate);
			this.changeGuageColor(rate);
		}

		protected virtual void updateFillAmountActionDamegeShadow(float value) {
			value *= this.guageLength / this.GuageMaxValue;
			for(int i = 0; i < this.GuageImages.Count; i++) {
				if(this.GuageImages[i].DamegeShadow != null) {
					this.GuageImages[i].DamegeShadow.fillAmount = this.GuageImages[i].ValueLength < value ? 1 : value / this.GuageImages[i].ValueLength;
				}
				// The remaining length is reduced on every segment, as on the bar, so each shadow
				// lines up with its own segment even where an earlier one has no shadow image.
				value = Mathf.Max(0, value - this.GuageImages[i].ValueLength);
			}
		}

		protected virtual void updateFillAmountActionHealShadow(float value) {
			value *= this.guageLength / this.GuageMaxValue;
			for(int i = 0; i < this.GuageImages.Count; i++) {
				if(this.GuageImages[i].HealShadow != null) {
					this.GuageImages[i].HealShadow.fillAmount = this.GuageImages[i].ValueLength < value ? 1 : value / this.GuageImages[i].ValueLength;
				}
				// The remainder drops on every segment, matching the bar and the damage shadow.
				value = Mathf.Max(0, value - this.GuageImages[i].ValueLength);
			}
		}

		protected virtual void onCompleteAction() {
			// Runs as the iTween completion with the target Value.
			this.OnComplete?.Invoke(this.Value);
		}

		public void OnDestroy() {
			// Stops the value tweens still running on this object when it is destroyed.
			this.GuageStop();
		}

		/// <summary>初期化</summary>
		/// <param name="defaultValue">初期ゲージ値</param>
		/// <param name="maxValue">最大ゲージ値</param>
		public virtual void Init(float? defaultValue = null, float? maxValue = null) {
			// A null argument keeps the current inspector value, and the reset then applies both
			// values without animation.
			if(defaultValue != null) {
				this.GuageDefaultValue = defaultValue.Value;
			}

			if(maxValue != null) {
				this.GuageMaxValue = maxValue.Value;
			}

			this.GuageReset();
		}

		private float guageLength = 0f;

		private void changeGuageColor(float value) {
			if(0 < this.colorBoundaryList.Length) {
				// The fraction is scaled to a percentage, and the first boundary at or above it
				// wins, so the list must be in ascending order. With boundaries 20, 50 and 100, a
				// rate of 0.35 gives 35, which skips 20 and takes the colour of 50. A value above
				// every boundary, or an empty list, leaves the colour as it is.
				value *= 100;
				for(int i = 0; i < this.colorBoundaryList.Length; i++) {
					if(value <= this.colorBoundaryList[i].Boundary) {
						this.GuageValueColor = this.colorBoundaryList[i].Color;
						break;
					}
				}
			}
		}

		public void SetColorBoundaryList(ColorBoundary[] colorBoundaryList) {
			// The new list takes effect at the next fill update or reset and does not recolour the
			// bar at once.
			this.colorBoundaryList = colorBoundaryList;
		}
	}
}
