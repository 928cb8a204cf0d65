using UnityEngine;
using System.Collections;

public class CardSelect : MonoBehaviour
{
	//Card back object
	public GameObject CardBack1;
	public GameObject CardBack2;
	public GameObject CardBack3;
	
	public GameObject PleaseSelect;
	
	//Card back background
	public GameObject BackDrop;
	
	//GameObject containing the "GameScript" script
	public GameObject GameObj;
	
	public GameObject CardBacks;
	
	public GameObject cameraTarget;
	
	//Background drop speed
	public float scrollSpeed;
	
  public GameObject raysObject;

  public Texture2D[] raysTextures;
  
  public GameObject[] raysTexObjects;
  
  /// <summary>
  /// Counts down by one per pick; card scales are restored only when it reaches 0 in StartGame.
  /// </summary>
  int counter=3;
  Vector3 cardSize;
  
	//prevents onTouch events from firing more than once
	long hitCnt = 0;    
	
	void OnEnable(){
		System.Threading.Interlocked.Exchange(ref hitCnt, 0);
		// Records the original card size from CardBack1 so shrunken cards can be restored; all
		// three backs are assumed to share it. It is read only at counter 3, while no back is shrunk.
		if (counter == 3)
			cardSize = CardBack1.transform.localScale;
	}

	void Update () {
		
		//Scroll the background
		float offset = Time.time * scrollSpeed;
		// Offset grows with Time.time, so the backdrop scrolls continuously without storing state.
		BackDrop.transform.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offset, -offset));

		if (Input.GetMouseButtonDown(0)){
			
			if(hitCnt==0){
				RaycastHit hit = new RaycastHit();
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);		
				
			    
				if(Physics.Raycast(ray, out hit, 2000)){
					
					try{
						
							// Dispatch relies on the hit object's name exactly matching the case
							// strings.
							switch (hit.transform.gameObject.name)
							{	
									case "CardBack1":
									counter = counter-1;
										DisableAll(CardBack2);
										  DisableAll(CardBack3);
										  
										  DisableAll(PleaseSelect);
										  SelectAnimation(CardBack1);
										  System.Threading.Interlocked.Increment(ref hitCnt);
										break;
				
				                    case "CardBack2":
				                    counter = counter-1;
										  DisableAll(CardBack1);
										  DisableAll(CardBack3);
										  
										  DisableAll(PleaseSelect);
										  SelectAnimation(CardBack2);
										  System.Threading.Interlocked.Increment(ref hitCnt);
										break;
									
									case "CardBack3":
									counter = counter-1;
										  DisableAll(CardBack1);
										  DisableAll(CardBack2);
										  DisableAll(PleaseSelect);
										  SelectAnimation(CardBack3);
										  System.Threading.Interlocked.Increment(ref hitCnt);
										break;
							}
						
					}catch(System.Exception e){
						print("error:"+e);
					}
				}
			}
		}
		
		if(Input.GetKey(KeyCode.Escape)){
			Application.Quit();
		}
	}

	//Perform the animation
	void SelectAnimation(GameObject obj)
	{
		Hashtable ht = new Hashtable();
		ht.Add("delay", 0.5);
		ht.Add("scale", new Vector3(0f, 0f, 0f));
		ht.Add("time", 0.5);
		ht.Add("oncomplete", "StartGame");
		// StartGame is invoked on cameraTarget, not on this object, with the tapped card as its
		// argument.
		ht.Add("onCompleteTarget", cameraTarget);
		ht.Add("oncompleteparams", obj);
		iTween.ScaleTo(obj, ht);
	}
     
	public void StartGame(GameObject obj){

		DisableAll(obj);
		DisableAll (BackDrop);

		//Get the texture of the selected card back
		Texture2D thetexture = (Texture2D)obj.transform.FindChild("CardBack").transform.GetComponent<Renderer>().material.mainTexture;
 
		//Get an instance of the "GameScript" script component
		GameScript gameScriptObj = (GameScript)GameObj.GetComponentInChildren(typeof(GameScript));
 
		//Instantiate the game board and pass it the selected card back
		gameScriptObj.InitGame(thetexture);
		
		if (counter == 0){
			counter=3;
			CardBack1.transform.localScale = cardSize;
			CardBack2.transform.localScale = cardSize;
			CardBack3.transform.localScale = cardSize;
		}
		
		// Rays textures are matched by index to raysTexObjects; the swap is skipped unless both
		// arrays are non-empty and equal in length.
		if(raysTexObjects.Length>0 && raysTextures.Length == raysTexObjects.Length){
			for(int s = 0; s<raysTexObjects.Length; s++){
				GameObject raysObj = raysTexObjects[s];
				Texture2D raysTex = (Texture2D)raysObj.transform.FindChild("CardBack").transform.GetComponent<Renderer>().material.mainTexture;
				// Compares texture references, so only the same asset instance matches.
				if(raysTex==thetexture){
					raysObject.transform.GetComponentInChildren<Renderer>().material.mainTexture = raysTextures[s];
				}
			}
		}
		
		EnableAll(GameObj);
		// Resetting last allows a new pick only after the board has been started.
		System.Threading.Interlocked.Exchange(ref hitCnt, 0);
	}
	
	//Recursively apply active state
	void EnableAll (GameObject obj) 
	{
		obj.SetActiveRecursively(true);
	}
	
	void DisableAll (GameObject obj) 
	{
		obj.SetActiveRecursively(false);
	}

}
