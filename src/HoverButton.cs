/*
 * Turns a row of sibling chip buttons into a single-choice chip picker whose look and side effects
 * depend on UIManager.Instance.gameType. A click runs SelectChip with this button's chips value.
 * SelectChip resets every sibling (scale, selected flag, spinning child), stores the value in
 * UIManager.Instance.curChip and marks this chip selected. Update then keeps the current game's
 * chip highlight on the selected chip every frame. Hover enter and exit enlarge or outline the
 * chip, and exit leaves a selected chip's look alone.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



public class HoverButton : HandCursorButton, IPointerEnterHandler, IPointerExitHandler {

	/// <summary>
	/// Chip value handed to SelectChip on click; it becomes UIManager.Instance.curChip.
	/// </summary>
	public int chips;

	/// <summary>
	/// Needs a Button on the same GameObject; the lambda reads chips when the click happens, not
	/// when the listener is added.
	/// </summary>
	void Awake() {
		GetComponent<Button>().onClick.AddListener(() => {
			SelectChip(chips);
		});
	}
	

	/// <summary>
	/// Written by SelectChip on this chip and its siblings; read by Update to move the highlight
	/// and by OnPointerExit to keep the selected chip's hover look.
	/// </summary>
	public bool selected {
		get;
		set;
	}

	/// <summary>
	/// Runs every frame, so the highlight follows the selected chip even if it moves; game types
	/// not listed here do nothing.
	/// </summary>
	void Update () {
		switch(UIManager.Instance.gameType)
        {
            // Only this case offsets the highlight, by 32 units up, e.g. a chip at local (100,
            // -20, 0) puts the highlight at (100, 12, 0).
            case UIManager.GameType.GameS2W_P:
				if(selected)
				UIManager.Instance.game.GetComponent<GameSpinPrint>().chipHighLight.transform.
				localPosition = (this.transform.localPosition + new Vector3(0,32,0));
				break;
            case UIManager.GameType.GameJJ:
				if(selected)
				UIManager.Instance.game.GetComponent<GameJoker>().chipHighlight.localPosition = this.transform.localPosition;
				break;
			case UIManager.GameType.GameJJ16C:
				if(selected)
				UIManager.Instance.game.GetComponent<GameJoker16C>().chipHighlight.localPosition = this.transform.localPosition;
				break;
			case UIManager.GameType.GameJJ52C:
				if(selected)
				UIManager.Instance.game.GetComponent<Game52C>().chipHighlight.localPosition = this.transform.localPosition;
				break;
            case UIManager.GameType.RT1:
                if (selected)
                    UIManager.Instance.game.GetComponent<GameR>().chipHightLight.localPosition = this.transform.localPosition;
                break;
        }
	}

	/// <summary>
	/// Only JEETO (scale to 1.2) and RT1 (show outlines and image) react; other game types ignore
	/// hover.
	/// </summary>
	public void OnPointerEnter (PointerEventData eventData)  {

		switch(UIManager.Instance.gameType)
        {
		    case UIManager.GameType.JEETO:
                
                base.OnPointerEnter(eventData);
                this.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
                break;
            case UIManager.GameType.RT1:
                var outlins = this.transform.GetComponents<Outline>();
                foreach (var item in outlins)
                {
                    item.enabled = true;
                }
                this.transform.GetComponent<Image>().enabled = true;
                break;
        }
	}

	/// <summary>
	/// The base call always runs, but scale and outline reset only for an unselected chip, so a
	/// selected JEETO chip stays at 1.2 and a selected RT1 chip stays outlined.
	/// </summary>
	public void OnPointerExit (PointerEventData eventData) {
		base.OnPointerExit(eventData);

		if(!selected)
        {
            this.transform.localScale = new Vector3(1f,1f,1f);
            switch (UIManager.Instance.gameType)
            {
                case UIManager.GameType.RT1:
                    var outlins = this.transform.GetComponents<Outline>();
                    foreach(var item in outlins)
                    {
                        item.enabled = false;
                    }
                    this.transform.GetComponent<Image>().enabled = false;
                    break;
            };

        }
	}

	/// <summary>
	/// Game types not listed here do nothing: no sound, no curChip change.
	/// </summary>
	public void SelectChip (int chip) {

		switch(UIManager.Instance.gameType)
        {
			case UIManager.GameType.JEETO:
				AudioManager.Instance.PlayMusic(Music.CHIPS);
				
				// Unlike the other cases, this loop has no HoverButton check, so every sibling
				// must carry a HoverButton and have at least one child.
				var count = this.transform.parent.childCount;
				for(int i =0 ; i < count; i ++)
				{
					this.transform.parent.GetChild(i).transform.localScale = new Vector3(1f,1f,1f);
					this.transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;

					// The tween is cancelled before the rotation is reset; otherwise a running
					// spin would overwrite the reset on its next update.
					LeanTween.cancel(this.transform.parent.GetChild(i).GetChild(0).gameObject);
					this.transform.parent.GetChild(i).GetChild(0).transform.localRotation = Quaternion.identity;

				}
				
				
				UIManager.Instance.curChip = chip;
				
				// Selected chip stays at 1.2 because OnPointerExit skips the reset while selected
				// is true.
				this.transform.localScale = new Vector3(1.2f,1.2f,1.2f);

				selected = true;

				break;
			case UIManager.GameType.DOUBLE_CHANCE_P:
                AudioManager.Instance.PlayMusic(Music.CHIPS);

				count = this.transform.parent.childCount;
				for(int i =0 ; i < count; i ++)
				{
				 	this.transform.parent.GetChild(i).transform.localScale = new Vector3(1f,1f,1f);
					if(this.transform.parent.GetChild(i).GetComponent<HoverButton>())
					{
						this.transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;

						LeanTween.cancel(this.transform.parent.GetChild(i).GetChild(0).gameObject);
						this.transform.parent.GetChild(i).GetChild(0).transform.localRotation = Quaternion.identity;
					}
				}
				
				
				UIManager.Instance.curChip = chip;
				
				// The highlight goes to the chip's world position, not its local position as in
				// Update.
				this.transform.localScale = new Vector3(1f,1f,1f);

				UIManager.Instance.game.GetComponent<GameDC>().chipHighLight.SetActive(true); 
				UIManager.Instance.game.GetComponent<GameDC>().chipHighLight.transform.
					position = (this.transform.position);


				// Spins the chip's first child a full 360 degrees about Vector3.back over 8
				// seconds.
				LeanTween.rotateAroundLocal(this.transform.GetChild(0).gameObject,Vector3.back,360f,8f).
				setLoopType(LeanTweenType.animationCurve);

				selected = true;
			break;
			case UIManager.GameType.GameS2W_P:
				// This 0.95 scale is undone by the sibling loop below, which also resets this chip
				// to 1.
				this.transform.localScale = new Vector3(0.95f,0.95f,0.95f);
				// The REMOVE button is enabled only when at least one seat bet exists.
				if(UIManager.Instance.seatBetDict.Count>0)
				{
					UIManager.Instance.EnablePlayButton(ButtonType.REMOVE,true); 
				}
				
                AudioManager.Instance.PlayMusic(Music.CHIPS);

				count = this.transform.parent.childCount;
				for(int i =0 ; i < count; i ++)
				{
				 	this.transform.parent.GetChild(i).transform.localScale = new Vector3(1f,1f,1f);
					if(this.transform.parent.GetChild(i).GetComponent<HoverButton>())
					{
						this.transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;

						LeanTween.cancel(this.transform.parent.GetChild(i).GetChild(0).gameObject);
						this.transform.parent.GetChild(i).GetChild(0).transform.localRotation = Quaternion.identity;
					}
				}
				
				
				UIManager.Instance.curChip = chip;
				
				this.transform.localScale = new Vector3(1f,1f,1f);

				UIManager.Instance.game.GetComponent<GameSpinPrint>().chipHighLight.SetActive(true); 
				UIManager.Instance.game.GetComponent<GameSpinPrint>().chipHighLight.transform.
					position = (this.transform.position);

				selected = true;
			break;
			// These three types place no highlight here; Update moves it while selected is true.
			case UIManager.GameType.GameJJ:
			case UIManager.GameType.GameJJ16C:
			case UIManager.GameType.GameJJ52C:
				AudioManager.Instance.PlayMusic(Music.CHIPS);

				count = this.transform.parent.childCount;
				for(int i =0 ; i < count; i ++)
				{
				 	this.transform.parent.GetChild(i).transform.localScale = new Vector3(1f,1f,1f);
					if(this.transform.parent.GetChild(i).GetComponent<HoverButton>())
					{
						this.transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;

						LeanTween.cancel(this.transform.parent.GetChild(i).GetChild(0).gameObject);
						this.transform.parent.GetChild(i).GetChild(0).transform.localRotation = Quaternion.identity;
					}
				}
				
				
				UIManager.Instance.curChip = chip;
				
				this.transform.localScale = new Vector3(1f,1f,1f);
				selected = true;
			break;
            case UIManager.GameType.RT1:
                // curChip is set before the reset loop, unlike the other cases, which set it
                // after.
                UIManager.Instance.curChip = chip;

                count = this.transform.parent.childCount;
                for (int i = 0; i < count; i++)
                {
                    this.transform.parent.GetChild(i).transform.localScale = new Vector3(1f, 1f, 1f);
					
                    if (this.transform.parent.GetChild(i).GetComponent<HoverButton>())
                    {
                        this.transform.parent.GetChild(i).GetComponent<HoverButton>().selected = false;
                        // Every sibling loses its outlines and image first, so only this chip
                        // shows them afterwards.
                        foreach (var item in this.transform.parent.GetChild(i).GetComponents<Outline>())
                        {
                            item.enabled = false;
                        }
                        this.transform.parent.GetChild(i).GetComponent<Image>().enabled = false;

                        LeanTween.cancel(this.transform.parent.GetChild(i).GetChild(0).gameObject);
                        this.transform.parent.GetChild(i).GetChild(0).transform.localRotation = Quaternion.identity;
                    }
                }

                var outlins = this.transform.GetComponents<Outline>();
                foreach (var item in outlins)
                {
                    item.enabled = true;
                }
                this.transform.GetComponent<Image>().enabled = true;
                LeanTween.rotateAroundLocal(this.transform.GetChild(0).gameObject, Vector3.back, 360f, 8f).
                    setLoopType(LeanTweenType.animationCurve);
                selected = true;
                // Unlike the other cases, GameR is given this chip's transform to place its own
                // highlight.
                UIManager.Instance.game.GetComponent<GameR>().SetChipHighLightPos(this.transform);


                break;
		}
		
	}
}
