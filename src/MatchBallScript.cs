/*
 * Controls one ball in a matching game, from its spawner through launch, collisions and removal.
 * Aiming goes through ReadyForLaunch, then UpdateLaunch, then Launch or OnSwipe, and each path
 * ends in ReleaseSpawnedBall, which makes the rigidbody dynamic and notifies the spawner once. On
 * a collision, CountTouching gathers the chain of touching same-tag balls. A chain of two or more
 * scores and is dropped from the field; otherwise the hit object's tag decides the points.
 * SetCanCollisionMatch(true) must come before SetCanSwipe, which does nothing while matching is
 * off.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchBallScript : MonoBehaviour
{
	[System.Serializable]
	public class ImpactTagInfo
	{
		public string m_Tag;
		public Vector3 m_Offset;
		public Transform m_Effect;
	}
	/// <summary>
	/// For a non-matching hit, every entry whose tag equals the hit object's tag spawns its effect
	/// at that object's position plus the offset, so duplicate tags each fire.
	/// </summary>
	public ImpactTagInfo[] m_ImpactTagList;
	
	bool m_CanCollisionMatch;
	bool m_CanSwipe;
	bool m_Tilting;
	private bool m_Matched;
	/// <summary>
	/// Time at which CountTouching last counted this ball; a neighbour is only visited when its
	/// stamp is earlier than the current Time.time, so each ball counts at most once per frame.
	/// </summary>
	private float m_ScoreTime;

	public Transform m_MatchEffect;
	public int m_MatchScore = 1000;
	/// <summary>
	/// Together with m_LastPointsHitTime, this stops the same object from scoring again until more
	/// than one second has passed.
	/// </summary>
	private Transform m_LastPointsHit;
	private float m_LastPointsHitTime;
	public Transform m_PointsPrefab;

	/// <summary>
	/// Cleared on release, so BallSpawned is called once per SetSpawner.
	/// </summary>
	private GameObject m_Spawner;

	public Transform m_LaunchArrowPrefab;
	private Transform m_LaunchArrowRef;

	void Start()
	{
	}
	
	void OnDisable()
	{
		// The spawner is notified even if the ball is disabled without being launched.
		ReleaseSpawnedBall();
	}

	public void SetSpawner( GameObject spawner )
	{
		m_Spawner = spawner;
	}

	void ReleaseSpawnedBall()
	{	
		rigidbody.isKinematic = false;
		if(m_Spawner)
		{
			m_Spawner.GetComponent<BallSpawnerScript>().BallSpawned();
			m_Spawner = null;
		}
		
		if(m_LaunchArrowRef)
		{
			Destroy(m_LaunchArrowRef.gameObject);
		}
	}

	/// <summary>
	/// Creates the arrow once, one unit along +z from the ball, and reuses it on later calls.
	/// </summary>
	public bool ReadyForLaunch()
	{
		if(!m_CanSwipe)
		{
			return false;	
		}
		
		if(m_LaunchArrowPrefab && !m_LaunchArrowRef)
		{
			m_LaunchArrowRef = (Transform)Instantiate(m_LaunchArrowPrefab, transform.position + Vector3.forward, Quaternion.identity);
		}
		return true;
	}

	/// <summary>
	/// A false result tells the caller that aiming has ended and the ball has already been
	/// released.
	/// </summary>
	public bool UpdateLaunch( Vector3 launchPos )
	{
		if(!m_CanSwipe)
		{
			ReleaseSpawnedBall();
			return false;	
		}
		
		if(m_LaunchArrowRef)
		{
			Vector3 launchDir = launchPos - transform.position;
			launchDir.Normalize();
			// The arrow sits two units along the aim direction, for example an aim offset of
			// (3,4,0) gives (0.6,0.8,0) and places it at ball+(1.2,1.6,1).
			m_LaunchArrowRef.position = transform.position + Vector3.forward + (launchDir * 2);
			m_LaunchArrowRef.right = launchDir;
		}

		return true;
	}

	public void Launch( Vector3 launchPos )
	{
		SetCanSwipe(false);
		ReleaseSpawnedBall();
		
		Vector3 launchVec = launchPos - transform.position;
		// An offset shorter than 1 is scaled up to length 1, for example (0.3,0.4,0) becomes
		// (0.6,0.8,0), and one longer than 25 is cut to 25, for example (30,40,0) becomes
		// (15,20,0).
		if(launchVec.magnitude < 1)
		{
			launchVec.Normalize();
		}
		if(launchVec.magnitude > 25.0f)
		{
			launchVec.Normalize();
			launchVec *= 25.0f;
		}
		rigidbody.velocity = launchVec;

	}
	
	public void OnSwipe( Vector3 swipeVec )
	{
		if(!m_CanSwipe)
		{
			return;
		}

		// Unlike Launch, a swipe has a cap of 10 and no minimum.
		if(swipeVec.magnitude > 10.0f)
		{
			swipeVec.Normalize();
			swipeVec *= 10.0f;
		}
		SetCanSwipe(false);
		ReleaseSpawnedBall();
		
		rigidbody.velocity = swipeVec;
	}
	
	public void SetCanSwipe( bool canSwipe )
	{
		// The highlight children only change when the flag actually flips.
		if(m_CanCollisionMatch && m_CanSwipe != canSwipe)
		{
			m_CanSwipe = canSwipe;
			foreach(Transform childTransform in transform)
			{
				if(childTransform.tag == "TouchHighlight")
				{	
					if(childTransform.GetComponent<TouchHighlightScript>())
					{
						childTransform.GetComponent<TouchHighlightScript>().SetShow(canSwipe, false);
					}
				}
			}
		}
	}
	
	public bool CanCollisionMatch()
	{
		return m_CanCollisionMatch;
	}

	public void SetCanCollisionMatch( bool collMatch )
	{
		m_CanCollisionMatch = collMatch;
	}

	/// <summary>
	/// Depth-first flood fill of touching same-tag balls. A radius of 2.01 times its own finds
	/// equal balls whose centres are 2r apart, and the raycast confirms nothing lies between them.
	/// For a chain A-B-C, the count becomes 3 and the list holds all three.
	/// </summary>
	void CountTouching( ref int scoreCount, ref List<GameObject> gobList )
	{
		// Stamped before the neighbours are searched so that they cannot count this ball again.
		m_ScoreTime = Time.time;

		scoreCount++;
		
		gobList.Add(gameObject);

		SphereCollider mySphere = (SphereCollider)collider;
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, mySphere.radius * 2.01f);
		foreach (Collider hitCollider in hitColliders)
		{
			if(hitCollider == collider)
			{
				continue;
			}

			if(hitCollider.transform.tag != tag)
			{
				continue;
			}
			
			MatchBallScript otherMBS = hitCollider.transform.GetComponent<MatchBallScript>();
			if(otherMBS && otherMBS.m_ScoreTime < Time.time)
			{
				RaycastHit hitInfo;
				Vector3 checkDir = (hitCollider.transform.position - transform.position);
				
				if(Physics.Raycast(transform.position, checkDir, out hitInfo))
				{
					if(hitInfo.transform == hitCollider.transform)
					{
						otherMBS.CountTouching(ref scoreCount, ref gobList);
					}
				}
			}
		}
	}

	void DropBallFromPlayfield()
	{
		if( rigidbody && collider )
		{
			// Being a trigger removes the ball from collisions and also marks it as dropped for
			// the sweep in OnCollisionEnter.
			collider.isTrigger = true;
			
			if(m_Spawner)
			{
				ReleaseSpawnedBall();
			}
			// Clearing the Z freeze lets the dropped ball fall out of the playfield plane toward the
			// camera, however often it is dropped.
			rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
			rigidbody.AddTorque( Random.onUnitSphere * 150.0f );
			rigidbody.AddForce( Vector3.up * 250.0f );
			rigidbody.AddForce( Vector3.forward * -250.0f );
			Vector3 fixedVel = rigidbody.velocity;
			// Caps the upward speed at 2.5 so the drop stays a short hop.
			fixedVel.y = Mathf.Min( 2.5f, fixedVel.y );
			rigidbody.velocity = fixedVel;
		}
		else
		{
			Destroy( gameObject );
		}
	}

	void OnCollisionEnter( Collision collisionInfo )
	{
		if(!rigidbody)
		{
			return;
		}
		
		if(!m_CanCollisionMatch)
		{
			return;
		}

		// Hits with no sideways relative motion get a random sideways push of up to ±12.5, so a
		// ball cannot rest balanced on another.
		if( Mathf.Abs( collisionInfo.relativeVelocity.x ) <= 0 )
		{
			rigidbody.AddForce(Vector3.right * (Random.value - 0.5f) * 25.0f);
		}

		List<GameObject> connectedList = new List<GameObject>();
		int scoreCount = 0;
		CountTouching(ref scoreCount, ref connectedList);
		
		int addScore = 0;
		if( scoreCount >= 2 )
		{
			EncryptedPlayerPrefs.SetInt("DogPile_Pref_RoundDogsMatched", EncryptedPlayerPrefs.GetInt("DogPile_Pref_RoundDogsMatched", 0) + scoreCount);
			// For example, three connected balls with a match score of 1000 give 3000, before any
			// peg-light multiplier.
			addScore = m_MatchScore * scoreCount;
			Messenger.Broadcast("matchsound");
			if(m_MatchEffect)
			{
				Transform matchHitInst = (Transform)Instantiate(m_MatchEffect, transform.position, Quaternion.identity);
				matchHitInst.position += Vector3.forward;
				matchHitInst.parent = transform;
			}

			Vector3 fixedVel = rigidbody.velocity;
			fixedVel.y = Mathf.Min( 2.5f, fixedVel.y );
			rigidbody.velocity = fixedVel;
			
			foreach( GameObject connGob in connectedList )
			{
				// This ball is in the list too and already has its effect.
				if(m_MatchEffect && connGob != gameObject)
				{
					Transform matchHitInst = (Transform)Instantiate(m_MatchEffect, connGob.transform.position, Quaternion.identity);
					matchHitInst.position += Vector3.forward;
					matchHitInst.parent = connGob.transform;
				}

				// The list includes this ball, so it is dropped too.
				connGob.GetComponent<MatchBallScript>().DropBallFromPlayfield();
			}
			Messenger<GameObject>.Broadcast("matched", gameObject);

			GameObject[] otherBalls = GameObject.FindGameObjectsWithTag(transform.tag);
			// True when some same-tag ball still on the field cannot match yet; only when none exists
			// are all remaining ones dropped.
			bool bSomeCannotMatch = false;
			foreach( GameObject otherBall in otherBalls )
			{
				// Balls that are already triggers have been dropped and are ignored.
				if(!otherBall.collider.isTrigger && !otherBall.GetComponent<MatchBallScript>().CanCollisionMatch())
				{
					bSomeCannotMatch = true;
					break;
				}
			}
			if(!bSomeCannotMatch)
			{
				foreach( GameObject otherBall in otherBalls )
				{
					if(!otherBall.collider.isTrigger)
					{
						otherBall.GetComponent<MatchBallScript>().DropBallFromPlayfield();
					}
				}
			}
		}
		else if (collisionInfo.transform != m_LastPointsHit || Time.time - m_LastPointsHitTime > 1.0f )
		{
			// Non-matching hits reach this point only for a new object, or for the same object
			// after the one-second gap.
			foreach(ImpactTagInfo impactTag in m_ImpactTagList)
			{
				if(impactTag.m_Tag == collisionInfo.transform.tag)
				{
					Transform impactEffect = (Transform)Instantiate(impactTag.m_Effect, collisionInfo.transform.position + impactTag.m_Offset, Quaternion.identity);
					impactEffect.parent = collisionInfo.transform;
				}
			}

			// Tags not listed here score 0, though a fast hit can still play a sound.
			if(collisionInfo.transform.tag == "Peg")
			{
				addScore = 100;
			}
			else if(collisionInfo.transform.tag == "PegLarge" || collisionInfo.transform.tag == "SparkLarge")
			{
				addScore = 500;
			}
			else if(collisionInfo.transform.tag == "SatLarge")
			{
				addScore = 1000;
			}
			else if(collisionInfo.transform.tag == "AsteroidLarge")
			{
				addScore = 500;
			}
			else if(collisionInfo.transform.tag == "AsteroidMedium")
			{
				addScore = 100;
			}
			else if(collisionInfo.transform.tag == "AsteroidSmall")
			{
				addScore = 50;
			}
			else if(collisionInfo.transform.tag == "Breakable")
			{
				addScore = 100;
			}
			else if(collisionInfo.transform.tag == "PegLight")
			{
				addScore = collisionInfo.transform.GetComponent<PegLightScript>().GetCollisionScore();
			}

			//play sound if we're smashing something or moving fast enough
			if(addScore > 0 || collisionInfo.relativeVelocity.magnitude > 4.0f)
			{
				Messenger<string>.Broadcast("impactsound", collisionInfo.transform.tag);
			}
			// Only hits that score restart the debounce.
			if(addScore > 0)
			{
				m_LastPointsHit = collisionInfo.transform;
				m_LastPointsHitTime = Time.time;
			}
		}
		if(addScore > 0)
		{
			Transform pointsInst = null;
			if(m_PointsPrefab)
			{	
				pointsInst = ((Transform)Instantiate(m_PointsPrefab));
				Messenger.Broadcast("textcreate");
				Vector2 worldScreenPos = Camera.main.WorldToScreenPoint( collisionInfo.transform.position );
				// The screen point is divided by the screen size to give a 0–1 fraction on each
				// axis.
				pointsInst.transform.position = new Vector3(worldScreenPos.x/Screen.width, worldScreenPos.y/Screen.height, 25);
		
				int pegLights = PlayerPrefs.GetInt("DogPile_Pref_PegLights");
				// The multiplier applies only when a points prefab exists, for example 100 with
				// three peg lights gives "+300", and 300 is broadcast.
				if(pegLights > 1)
				{
					pointsInst.guiText.text = "+" + (addScore*pegLights);
					addScore *= pegLights;
				}
				else
				{
					pointsInst.guiText.text = "+" + addScore;
				}
				
				Destroy(pointsInst.gameObject, 2.0f);
			}
			Messenger<int>.Broadcast("score", addScore);
		}
		
	}

	void FixedUpdate()
	{
		// Tilt only pushes balls that can still match and that are awake and dynamic.
		if ( CanCollisionMatch() && !rigidbody.isKinematic && !rigidbody.IsSleeping() )
		{
			Vector3 tilt = Vector3.zero;
			 
			if( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				tilt.x = Input.acceleration.x;
			}
			else
			{
				tilt.x = Input.GetAxis("Horizontal") * 0.5f;
			}

			// Accelerometer input is capped at unit length, while desktop input, halved above,
			// tops out at 0.5.
			if( tilt.sqrMagnitude > 1.0f )
			{
				tilt.Normalize();
			}
			
			rigidbody.AddForce( tilt * 250.0f * Time.deltaTime );
		}		
	}
	

	void Update()
	{
	}
}
