// Stand-in for the FXMaker plugin's NcAutoDestruct component (see README).
using UnityEngine;

/// <summary>
/// Destroys its GameObject m_fLifeTime seconds after it starts; 0 or less keeps it alive.
/// Changing m_fLifeTime later counts from the same start.
/// </summary>
public class NcAutoDestruct : MonoBehaviour
{
	public float m_fLifeTime = 2f;

	[System.NonSerialized]
	float m_fElapsed;

	void Start()
	{
		m_fElapsed = 0f;
	}

	void Update()
	{
		m_fElapsed += Time.deltaTime;
		if (0f < m_fLifeTime && m_fLifeTime <= m_fElapsed)
		{
			Object.Destroy(gameObject);
		}
	}
}
