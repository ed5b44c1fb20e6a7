/*
 * Pairs a percentage threshold with the colour a gauge takes at or below it.
 */
namespace Util.Guage {
	[System.Serializable]
	public class ColorBoundary {
		/// <summary>％以下なら</summary>
		[UnityEngine.TooltipAttribute("%以下なら")]
		public float Boundary;
		
		public UnityEngine.Color Color;

		public ColorBoundary(float boundary, UnityEngine.Color color) {
			this.Boundary = boundary;
			this.Color = color;
		}
	}
}
