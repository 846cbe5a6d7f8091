/*
 * Hover effect for a game tile: entering scales it to 1.1 and leaving returns it to 1. Each enable
 * hides the tile's Image and optional text and resets its scale. gameTitle maps short game codes
 * to display titles.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ImageHover : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler,IPointerClickHandler {
	void Awake () {
		this.transform.localScale = new Vector3(1f,1f,1f);
	}

	/// <summary>
	/// Runs on every re-enable, so a tile left enlarged or shown when disabled comes back hidden at
	/// normal size.
	/// </summary>
	public void OnEnable () {
		this.GetComponent<Image>().enabled = false;
		this.transform.localScale = new Vector3(1f,1f,1f);

		// The text is optional; the null check lets tiles without one skip it.
		if(text)
        {
			text.gameObject.SetActive(false);
        }
	}
	

	public System.Action<string,int> onClick;
	public string gameName;
	public int index;
	public Sprite highlightSprite;
	public Sprite normalSprite;

	public Text text;
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		this.transform.localScale = new Vector3(1.1f,1.1f,1.1f);
	}
	/// <summary>
	/// Exact, case-sensitive match, e.g. "DC1" gives "DOUBLE CHANCE TIMER"; any unlisted code gives
	/// an empty string.
	/// </summary>
	string gameTitle()
    {
		if(	gameName == "TC1")
		return "TRIPLE CHANCE TIMER";
		else if(	gameName == "RT1")
		return "JEETO VIP 36 TIMER";
		else if(	gameName == "DC1")
		return "DOUBLE CHANCE TIMER";
		else if(	gameName == "AB1")
		return "DOUBLE CHANCE PRO TIMER";
		else if(	gameName == "STW1")
		return "SPIN 2 WIN TIMER";
		else if(	gameName == "JJ1")
		return "JEETO JOKER TIMER";
		else if(	gameName == "SC1")
		return "16 CARDS TIMER";
		else if(	gameName == "FC1")
		return "52 CARDS TIMER";
		return string.Empty;
    }
	public void OnPointerExit(PointerEventData eventData)
	{
		this.transform.localScale = new Vector3(1f,1f,1f);


	}
	public void OnPointerClick(PointerEventData eventData)
	{
	}

	 
  
}
