/*
 * Scores a shot when the ball enters the goal trigger. In target mode, read once from gameScript
 * at Start, a ringed target is drawn on the goal's material through texture scale and offset.
 * FixedUpdate bounces its centre konum inside the goal. A hit scores 3, 2 or 1 by distance to that
 * centre. Otherwise the shot scores by which zone of the goal mouth it enters, and the matching
 * corner or top object is shown. Either way the result goes to gameScript.ShootEnd, and Reset
 * re-randomises the target or hides those objects.
 */
using UnityEngine;

public class GoalTarget : MonoBehaviour {
	//genel ayarlar
	public float boyut = 1f;
	//bu oranlari , toplamlari 1' geçmeyecek sekilde degistirebilirsiniz
	public float sariOran = 0.33333f;
	/// <summary>
	/// The ring radii are fractions of the outer radius; with both defaults, outer 1 gives 0.333
	/// and 0.667.
	/// </summary>
	public float kirmiziOran = 0.66666f;
	
	//hareketle ilgili
	public float hiz = 1;
	public GameScript gameScript;
	
	/// <summary>
	/// Directions are ±1 and flip when konum reaches an edge.
	/// </summary>
	private int xYon = -1;
	private int yYon = -1;
	public Vector2 konum;
	public bool changePos = false;
	
	public Texture targetTexture;
	public Texture targetYellow;
	public Texture targetRed;
	public Texture targetBlue;
	public Texture targetNull;
	public Texture targetArcade;
	
	// ortak
	public GameObject ballTarget;
	
	public GameObject goal90right;
	public GameObject goal90left;
	public GameObject goal30right;
	public GameObject goal30left;
	public GameObject goal60top;
	
	public TargetWave targetWave;
	
	float sariGen;
	float kirmiziGen;
	float maviGen;
	string currentBoard;
	
	float oran;
	Vector2 kaleScale;

	bool targetActive;
	
	Material thisMaterial;
	Transform thisTransform;
	
	// Use this for initialization
	void Start () {
		// Material is cached so texture, scale and offset changes go to this instance.
		thisMaterial = renderer.material;
		thisTransform = transform;
		
		kaleScale.x = thisTransform.localScale.x;
		// The goal's height comes from the scale's z component.
		kaleScale.y = thisTransform.localScale.z;
		
		// Width-to-height ratio; a 3 × 1 goal gives 3, which sets the target's horizontal range
		// and texture scale.
		oran = thisTransform.localScale.x / thisTransform.localScale.z;
		targetActive = gameScript.targetMode;
	}
	public void Reset()
	{
		if(targetActive)
		{
			// In target mode only the target is re-placed; the zone objects are hidden only in the
			// other mode.
			TargetReset();
		}
		else
		{
			goal90right.SetActive(false);
			goal90left.SetActive(false);
			goal30right.SetActive(false);
			goal30left.SetActive(false);
			goal60top.SetActive(false);		
		} 
	}
	void TargetReset()
	{
		transform.GetComponent<MeshRenderer>().enabled = true;
		// Picks a random centre within a third of the width either side and the lower half of the
		// height.
		konum.x = Random.Range(-(kaleScale.x/3f), kaleScale.x/3f);
		konum.y = Random.Range(0f, kaleScale.y/2f);
		
		thisMaterial.SetTexture("_MainTex",targetTexture);
	}
	
	
	void FixedUpdate ()
	{ 
		if(targetActive)
		{
			// The target moves only while changePos is set, and a hit clears it.
			if(changePos)
			{
				konum.x += xYon * hiz * Time.deltaTime;
				konum.y += yYon * hiz * Time.deltaTime;
			}
			
			// Outer radius is half the goal height times boyut; with height 2 and boyut 1 the
			// rings are 1, 0.667 and 0.333.
			maviGen = (kaleScale.y/2f) * boyut;
			kirmiziGen = maviGen * kirmiziOran;
			sariGen = maviGen * sariOran;
			
			// Keeps the centre inside the bounds by this margin, which is 0.167 with defaults, so
			// with oran 3 x stays within ±1.333 and y within 0.167–0.833.
			float sariMargin = ((boyut * sariOran) / 2f);

			if(konum.x > oran/2f - sariMargin)
			{
				konum.x = oran/2f - sariMargin;
				xYon = -xYon;
			}   
			if(konum.x < -(oran/2f - sariMargin))
			{
				konum.x = -((oran/2f) - sariMargin);
				xYon = -xYon;
			} 
			if(konum.y > 1f - sariMargin)
			{
				konum.y = 1f - sariMargin;
				yYon = -yYon;
			}
			if(konum.y < (0f + sariMargin))
			{
				konum.y = (0f + sariMargin);
				yYon = -yYon;
			}
			
			Vector2 uvOffset; 
			// The offset comes from konum measured from the quad's edge (oran/2 across, 1 up),
			// divided by boyut and shifted by half a tile.
			uvOffset.x = ((konum.x-oran/2f) / boyut) + .5f;
			uvOffset.y = ((konum.y-1f) / boyut) + .5f;
			
			// The horizontal scale is multiplied by oran so the target keeps its shape on a
			// non-square goal.
			thisMaterial.SetTextureScale("_MainTex", new Vector2( (1.0f/boyut)*oran, 1.0f/boyut) );
			thisMaterial.SetTextureOffset("_MainTex", uvOffset);
		}
	}
	public void OnTriggerEnter(Collider coll)
	{
		// Shots that have already ended and Bonus mode are ignored.
		if(Setting.shootEnded || Setting.currentMode == GameModes.Bonus)
			return;
	
		if(coll.name == "Ball")
		{  
			int shootPoint = 0;
			Vector2 tarPoint = targetPoint();    
   
			Vector3 tarPos; //coordinat target
			tarPos.x = tarPoint.x;
			tarPos.y = tarPoint.y;
			tarPos.z = thisTransform.position.z;
			
			Vector3 ballPos = coll.transform.position; //coordinat topun
			ballPos.z = thisTransform.position.z;

			// Distances are compared in one plane because the ball's z is set to the goal's.
			if(targetActive)
			{
				// The smallest ring is checked first, so a ball inside it scores 3 rather than 2
				// or 1.
				if(Mathf.Abs(Vector3.Distance(ballPos, tarPos)) <= sariGen)
				{
					shootPoint = 3;
				}
				else  if(Mathf.Abs(Vector3.Distance(ballPos, tarPos)) <= kirmiziGen)
				{
					shootPoint = 2;
				}
				else  if(Mathf.Abs(Vector3.Distance(ballPos, tarPos)) <= maviGen)
				{
					shootPoint = 1;
				}   
				
				if(shootPoint == 3)
				{
					thisMaterial.SetTexture("_MainTex",targetYellow);
					targetWave.Pulse( new Vector3(ballPos.x, ballPos.y, 49f),.75f, true);
				}else if(shootPoint == 2)
				{
					thisMaterial.SetTexture("_MainTex",targetRed);
					targetWave.Pulse( new Vector3(ballPos.x, ballPos.y, 49f),.75f, true);
				}else if(shootPoint == 1)
				{
					thisMaterial.SetTexture("_MainTex",targetBlue);
					targetWave.Pulse( new Vector3(ballPos.x, ballPos.y, 49f),.75f, true);
				}else
				{
					targetWave.Pulse( new Vector3(ballPos.x, ballPos.y, 49f),.75f, true);
				}
				changePos = false;
			}
			else {
				// Later checks overwrite earlier ones. With width 10 and height 3: x 4.5, y 1
				// scores 1; x 0, y 2.8 scores 2; x 4.5, y 2.5 scores 3; x 0, y 1 scores 0.
				if(Mathf.Abs(ballPos.x) > (kaleScale.x/10)*4 && ballPos.y <= (kaleScale.y/3)*2){shootPoint = 1; }
				if(Mathf.Abs(ballPos.x) <= (kaleScale.x/8)*3   && ballPos.y > (kaleScale.y/5)*4){shootPoint = 2; }
				if(Mathf.Abs(ballPos.x) > (kaleScale.x/8)*3   && ballPos.y > (kaleScale.y/3)*2){shootPoint = 3; }
				if(shootPoint == 3)
				{
					// The sign of the ball's x picks the left or right corner object.
					if(ballPos.x > 0)
					{
						goal90right.SetActive(true);
					}else
					{
						goal90left.SetActive(true);
						
					}
					
				}else if(shootPoint == 2)
				{	
					goal60top.SetActive(true);
				}else if(shootPoint == 1)
				{	
					if(ballPos.x > 0)
					{
						goal30right.SetActive(true);

					}else
					{
						goal30left.SetActive(true);
					}
				}else
				{
					targetWave.Pulse( new Vector3(ballPos.x, ballPos.y, 49f),.75f, true);
				}
			}

			//hata göre puan
			gameScript.ShootEnd(shootPoint, coll.gameObject.GetComponent<BallScript>().goalPost,coll.gameObject.GetComponent<BallScript>().hitWall);
		}
		
	}
	
	Vector2 targetPoint()
	{
		Vector2 targetPos;
		// Turns normalised konum into goal units: x times kaleScale.x / oran, which equals the
		// scale's z, and y times the goal height.
		targetPos.x = konum.x * (kaleScale.x / oran);
		targetPos.y = konum.y * kaleScale.y;
		return targetPos;
	}
}
