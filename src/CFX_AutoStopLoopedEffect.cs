using UnityEngine;

/// <summary>
/// Auto disables looped particle systems after a specified amount of time has passed.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;
	float m_timeDelay;

	private void OnEnable ()
	{
		m_timeDelay = effectDuration;
	}

	void Update ()
	{
		// Counts down once per enable. At zero, emission stops on this system and its children,
		// and any CFX_Demo_Translate is turned off so the effect stays in place.
		if (m_timeDelay > 0) {
			m_timeDelay -= Time.deltaTime;
			if (m_timeDelay <= 0) {
				GetComponent<ParticleSystem>().Stop(true);
				var demoTranslate = gameObject.GetComponent<CFX_Demo_Translate>();
                if(demoTranslate!= null)
                    demoTranslate.enabled = false;
			}
		}
	}
}
