/*
 * Runs a timed ad sequence each time the object is enabled. OnEnable shows ad1 with the market
 * button and counter hidden, and then starts the AdsAnimation coroutine. The coroutine swaps to
 * ad2 and ad3, reveals the button and counter, and hides counter5 down to counter1 one at a time.
 * It then enables UnityAds and, half a second later, CardBackSelection. Meanwhile Update raycasts
 * on every left click and, when the object named "MarketButton" is hit, opens the listing picked
 * by market. EnableAll and DisableAll set an object and all of its descendants active or inactive.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class AdScreen : MonoBehaviour
{
	
	public int Ad1Timer;
	
	public int Ad2Timer;
	
	public int Ad3Timer;
	
	public string market;
	
	public GameObject adScreen;
	
	public GameObject marketButton;
	
	public GameObject counter;

	public GameObject counter1;
	
	public GameObject counter2;

	public GameObject counter3;
	
	public GameObject counter4;
	
	public GameObject counter5;
	
	public Texture2D ad1;
	
	public Texture2D ad2;
	
	public Texture2D ad3;
	
	public Texture2D button_on;
	
	public Texture2D button_off;
	
	public GameObject CardBackSelection;
	
	public GameObject UnityAds;
	
	void OnEnable(){
	
		marketButton.transform.GetComponent<Renderer>().material.mainTexture = button_off;
		DisableAll(marketButton);
		DisableAll(counter);
		adScreen.transform.GetComponent<Renderer>().material.mainTexture = ad1;
		// Started last, after the ad1 texture is set and the button and counter are hidden, so
		// each run of the sequence begins from that state.
		StartCoroutine(AdsAnimation());
	}
	
	IEnumerator AdsAnimation()
	{
		
		yield return new WaitForSeconds(Ad1Timer);
		adScreen.transform.GetComponent<Renderer>().material.mainTexture = ad2;
		
		yield return new WaitForSeconds(Ad2Timer);
		adScreen.transform.GetComponent<Renderer>().material.mainTexture = ad3;
		EnableAll(marketButton);
		EnableAll(counter);
		
			// Six equal waits follow, so the countdown lasts Ad3Timer seconds in total; for
			// example, Ad3Timer 12 gives op 2 seconds.
			float op = Ad3Timer / 6f;
			
			yield return new WaitForSeconds(op);
			
			DisableAll(counter5);
			print("Counter5 disabled.");
			yield return new WaitForSeconds(op);
			
			DisableAll(counter4);
			print("Counter4 disabled.");
			yield return new WaitForSeconds(op);
			
			DisableAll(counter3);
			print("Counter3 disabled.");
			yield return new WaitForSeconds(op);
			
			DisableAll(counter2);
			print("Counter2 disabled.");
			yield return new WaitForSeconds(op);
			
			DisableAll(counter1);
			print("Counter1 disabled.");
			yield return new WaitForSeconds(op);
		
		
		print("Restart game...");
		EnableAll(UnityAds);

		yield return new WaitForSeconds(0.5f);
		EnableAll(CardBackSelection);
		
	}
	
	void Update(){
		if (Input.GetMouseButtonDown(0)){
			print ("Mouse clicked...");
			RaycastHit hit = new RaycastHit();
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);		
						
			// Hits farther than 3000 units from the camera are ignored.
			if(Physics.Raycast(ray, out hit, 3000)){
				
				print ("Ray hit... "+hit.transform.gameObject.name);
				
				// Exceptions in the click handling are printed and swallowed, so Update keeps
				// running on later frames.
				try{
					if (hit.transform.gameObject.name == "MarketButton"){
						marketButton.transform.GetComponent<Renderer>().material.mainTexture = button_on;
						
						// Any other market value only swaps the button texture.
						if(market=="Google"){
							GooglePlayListing();
						}
							
						else if(market=="Amazon"){
							AmazonListing();
						}
							
						else
						if(market=="Apple"){
							AppleListing();
						}
						
					}
					
					else{
					
						print("Hit and miss?");
					
					}
						
					
				}catch(System.Exception e){
					print("error:"+e);
				}
			}
		}
	}
	
	void RestartGame(){
		
	
	}
	
	void GooglePlayListing(){
	
		Application.OpenURL("");
	
	}
	
	void AmazonListing(){
	
		Application.OpenURL("");
		
	}
	
	void AppleListing(){
	
		Application.OpenURL("");
		
	}
	
	//Recursively apply active state
	void EnableAll (GameObject obj) 
	{
		obj.SetActive(true);
		ActiveRecursive(obj , true);
	}
	
	void DisableAll (GameObject obj) 
	{
		obj.SetActive(false);
		ActiveRecursive(obj , false);
	}
	
	/// <summary>
	/// Depth-first walk that reaches every descendant, not only direct children.
	/// </summary>
	void ActiveRecursive (GameObject obj , bool state) 
	{
		foreach (Transform child in obj.transform)
		{ 
			child.gameObject.SetActive(state); 
			ActiveRecursive(child.gameObject, state); 
		} 
	}
	
}
