//stand-in for the Standard Assets image effect: it holds the bloom intensity; nothing is drawn
namespace UnityStandardAssets.ImageEffects {
	public class BloomAndFlares : UnityEngine.MonoBehaviour {
		public float bloomIntensity;
	}
}
