using UnityEngine;

/// <summary>
/// Moves its object along a quadratic Bezier curve from m_From through m_Control to m_To in
/// m_Duration seconds, and calls m_OnPlayEnd when it arrives. Reset puts it back at the start and
/// stops it; Play runs it from where it is.
/// </summary>
public class TweenBezier : MonoBehaviour {

	public delegate void OnPlayEnd();
	public OnPlayEnd m_OnPlayEnd;

	public Vector3 m_From;
	public Vector3 m_Control;
	public Vector3 m_To;
	public float m_Duration = 1f;

	private float m_Time = 0f;
	private bool m_IsPlaying = false;

	public void Reset()
	{
		m_Time = 0f;
		m_IsPlaying = false;
		transform.localPosition = m_From;
	}

	public void Play()
	{
		m_IsPlaying = true;
	}

	void Update()
	{
		if (!m_IsPlaying)
		{
			return;
		}

		m_Time += Time.deltaTime;
		float t = Mathf.Clamp01(m_Time / m_Duration);
		float u = 1f - t;
		transform.localPosition = m_From * (u * u) + m_Control * (2f * u * t) + m_To * (t * t);

		if (t >= 1f)
		{
			m_IsPlaying = false;
			if (m_OnPlayEnd != null)
			{
				m_OnPlayEnd();
			}
		}
	}
}
