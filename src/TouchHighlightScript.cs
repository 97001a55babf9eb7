/*
 * Blinks a highlight mesh on a match ball after SetShow(true), called on round start or by other
 * code, or shows a steady tilt material instead. It destroys itself when the parent ball cannot
 * collision-match.
 */
using UnityEngine;

public class TouchHighlightScript : MonoBehaviour {
	
	public float m_ShowTime = 2;
	public float m_RepeatShowTime = 4;
	private float m_ShowTimer;
	private bool m_Show;
	private MeshRenderer m_MeshRen;
	public bool m_ShowOnStart;
	public Material m_TiltMaterial;
	private bool m_ShowTilt;

	// Use this for initialization
	void Start () {
	
		Messenger.AddListener("roundstart", OnRoundStart);
		
		MatchBallScript ballInfo = transform.parent.GetComponent<MatchBallScript>();
		if(ballInfo && !ballInfo.CanCollisionMatch())
		{
			Destroy(gameObject);
		}
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("roundstart", OnRoundStart);
	}
	
	void OnRoundStart()
	{
		if(m_ShowOnStart)
		{
			SetShow(true, false);
		}
	}
	
	void Awake()
	{
		m_MeshRen = GetComponent<MeshRenderer>();
	}
	
	public void SetShow(bool show, bool showTilt = false)
	{
		if(m_Show != show)
		{
			m_Show = show;
			// A zero timer makes the next Update toggle at once, so the mesh appears on the first
			// frame.
			m_ShowTimer = 0;
			
			if(m_MeshRen)
			{
				m_MeshRen.enabled = false;
				m_ShowTilt = false;
				
				if(showTilt && m_TiltMaterial)
				{
					m_ShowTilt = true;
					m_MeshRen.material = m_TiltMaterial;
					m_MeshRen.enabled = true;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if(m_MeshRen && m_Show && !m_ShowTilt)
		{
			m_ShowTimer -= Time.deltaTime;
			
			if(m_ShowTimer <= 0)
			{
				// Visible periods last m_ShowTime and hidden ones m_RepeatShowTime: with 2 and 4,
				// the mesh is on for 2 s and off for 4 s, repeating.
				if(m_MeshRen.enabled)
				{
					m_ShowTimer = m_RepeatShowTime;
				}
				else
				{
					m_ShowTimer = m_ShowTime;
				}
				
				m_MeshRen.enabled = !m_MeshRen.enabled;
				
				// A period of zero or less ends blinking after this toggle.
				if(m_ShowTimer <= 0)
				{
					m_Show = false;
				}
			}
		}
		
		if(m_MeshRen && m_MeshRen.enabled)
		{
			if(m_ShowTilt)
			{
				transform.up = Vector3.MoveTowards(transform.up, Vector3.up, 1.0f);
			}
			else
			{
				transform.Rotate(Vector3.forward * Mathf.Sin(Time.time * m_ShowTime));
			}
		}
	}
}
