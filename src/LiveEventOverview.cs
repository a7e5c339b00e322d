/*
 * Paged popup of three race season tips, each with its own page object, dot and label text. Next
 * and previous wrap the index, and SetActivePage redraws the page, dots and arrows with a fade-in.
 * On the last page the next button closes the popup.
 */
using DG.Tweening;
using UnityEngine;

public class LiveEventOverview : TTPopupBase
{
	public Transform FlowerSpriteParent;
	
	private string[] tips;
	public UILabel TipLabel;

	public GameObject NextArrow;
	public GameObject PrevArrow;
	
	public UILabel NextButtonLabel;
	
	private int _activeTip = 0;
	
	public UISprite[] PageDots;
	/// <summary>
	/// Indexed by tip index, so it needs at least as many entries as tips.
	/// </summary>
	public GameObject[] TipPages;
	
	public UISprite Fader;

	private void Awake()
	{
		tips = new string[3]
		{
			"raceSeasonTip1",
			"raceSeasonTip2",
			"raceSeasonTip3"
		};
	}
	
	void Start()
	{
		SetActivePage(_activeTip);
	}
	
	public void OnNextClicked()
	{
		_activeTip++;
		if(_activeTip > (tips.Length - 1))
		{
			_activeTip = 0;
		}
		
		SetActivePage(_activeTip);
	}
	
	public void OnPrevClicked()
	{
		_activeTip--;
		if(_activeTip < 0)
		{
			_activeTip = tips.Length - 1;
		}
		
		SetActivePage(_activeTip);
	}
	
	private void SetActivePage(int active)
	{		
		Fader.alpha = 1.0f;
		// Kills the previous fade on the same target, so rapid paging restarts it from full
		// opacity.
		DOTween.Kill(Fader.gameObject);
		DOTween.To(() => Fader.alpha, x => Fader.alpha = x, 0.0f, 0.5f).SetEase(Ease.OutSine).SetTarget(Fader.gameObject);
		
		foreach (GameObject page in TipPages)
		{
			page.SetActive(false);
		}

		TipPages[active].SetActive(true);
			
		TipLabel.text = iLoc.T((LocalizationKey)tips[active]);
		
		foreach(UISprite sprite in PageDots)
		{
			sprite.alpha = 0.5f;
		}
		
		if(active >= 0 && active < PageDots.Length)
		{
			PageDots[active].alpha = 1f;
		}
		
		NextButtonLabel.text = iLoc.T((LocalizationKey)"NEXT");
		
		EnableArrows(NextArrow, true);
		EnableArrows(PrevArrow, true);
		// Turning off an arrow's collider blocks its clicks, so the arrows never wrap past the
		// ends; page 0, for example, has no working previous arrow.
		if(active == 0)
		{
			EnableArrows(PrevArrow, false);
		}
		
		if(active == tips.Length-1)
		{
			EnableArrows(NextArrow, false);
			NextButtonLabel.text = iLoc.T((LocalizationKey)"LET'S GO!");
		}
	}

	public void OnNextButtonClicked()
	{
		// On the last page (index 2) this closes the popup instead of wrapping back to the first
		// tip.
		if (_activeTip == tips.Length - 1)
		{
			OnCloseClicked();
			return;
		}

		this.OnNextClicked();
	}
	
	private void EnableArrows(GameObject arrow, bool enabled)
	{
		UISprite sprite = arrow.GetComponent<UISprite>();
		BoxCollider arrowCollider = arrow.GetComponent<BoxCollider>();
		
		arrowCollider.enabled = enabled;
		
		if(enabled)
		{
			sprite.alpha = 1f;
		}
		else
		{
			sprite.alpha = 0.5f;
		}
	}
	
	private void OnCloseClicked()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		ClosePopup();
	}
}
