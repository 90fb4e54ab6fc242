/*
 * Scales a shot effect by level: init evaluates the curve once and uses that value to grow the
 * transform toward maxScale and to multiply the listed particle settings.
 */
using UnityEngine;

public class ShotFxScaler : MonoBehaviour {

	float globalScaleFactor;
	float particuleCountFactor;

	public ParticleSystem[] particleSize;
	public ParticleSystem[] particleSpeed;
	public ParticleSystem[] particleRate;

	public AnimationCurve curve;
	public float maxScale = 2.2f;
	
	public void init(int level){
		float ev = curve.Evaluate(level/30f)*100;
		// For example, a curve value of 0.5 gives ev 50 and, with the default maxScale, a scale of
		// 1 + 1.2 × 0.5 = 1.6.
		float newScale = 1 + ((maxScale - 1) * ev)/100;

		transform.localScale = new Vector3(newScale, newScale, newScale);

		// Particles scale by ev/100, not newScale, so a curve value of 0 zeroes them.
		foreach(ParticleSystem pS in particleSize){
			pS.startSize = pS.startSize * ev / 100;
		}

		foreach(ParticleSystem pSP in particleSpeed){
			pSP.startSpeed = pSP.startSpeed * ev / 100;
		}

		foreach(ParticleSystem pSR in particleRate){
			pSR.emissionRate = pSR.emissionRate * ev / 100;
		}

	}

	// Update is called once per frame
	void Update () {
	
	}
}
