/*
 * Drives the hybrid-horse customization panel: it builds one selectable button per premium horse,
 * then forwards breed picks, blend-slider moves and colour-slider moves to the shared
 * HybridHorseHelper. Buttons are created in Start from PremiumHorseManager, and picking one raises
 * the static SelectPremiumBreedComponent.OnHorseSelected event. That event swaps the helper's
 * second texture and updates the lock panel and cost display. SetSelectedHorse stores an id, and
 * SetInitialSelection later replays a click on the matching button, so it only works once Start
 * has filled horseButtons.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class HybridCustomizationComponent : MonoBehaviour
{
	public UISlider BlendSlider;
	public UISlider ColorSlider;
	public UISprite ColorSprite;
	public UISprite CostIcon;
	public UILabel CostLabel;
	public GameObject LockPanel;
		
	[Header("Horse Textures")]
	public UIGrid TextureGrid;
	public GameObject PremiumBreedPrefab;
	
	#region Private Members
	
	private HybridHorseHelper _hybridHelper;
	private string _selectedHorseID;
	private List<SelectPremiumBreedComponent> horseButtons;
	
	#endregion
	
	private void Awake()
	{
		horseButtons = new List<SelectPremiumBreedComponent>();
		// The lock panel starts shown and is hidden only when a selected horse reports itself
		// unlocked.
		LockPanel.SetActive(true);
	}
	
	private void Start()
	{
		_hybridHelper = BarnHelpers.Instance.HybridHorse;
		
		// NGUI EventDelegate binds these handlers by their method-name strings, so renaming either
		// handler method unbinds it without a compile error.
		BlendSlider.onChange.Add(new EventDelegate(this, "OnBlendSliderValueChanged"));
		ColorSlider.onChange.Add(new EventDelegate(this, "OnColorSliderValueChanged"));
		
		PopulateHorseTextures();
		
		// This static event is subscribed here and removed in OnDestroy, so a destroyed panel
		// stops receiving selections.
		SelectPremiumBreedComponent.OnHorseSelected += OnHorseSelected;
	}

	public void SetInitialSelection()
	{
		foreach(SelectPremiumBreedComponent button in horseButtons)
		{
			// Every button is checked; if none matches the stored id, for example when
			// SetSelectedHorse was never called, nothing is selected.
			if(button.GetPremiumHorseID() == _selectedHorseID)
			{
				button.OnBreedSelected();
			}
		}
	}
	
	///so that we can select this horse id on load of the exterior.
	public void SetSelectedHorse(string premiumHorseID)
	{
		_selectedHorseID = premiumHorseID;
	}
	
	private void OnHorseSelected(PremiumHorse horse, bool isUnlocked)
	{
		LockPanel.SetActive(!isUnlocked);
		
		Texture newTexture = Helpers.instance.GetTexture("Horse_Hybrid", horse.id);
		
		_hybridHelper.SetSecondTexture(newTexture as Texture2D, horse.id);
		
		// Premium cost takes precedence over cash. For example, costPremium 1500 shows "1,500"
		// with the horseshoe icon; with costPremium 0 the cash cost is shown with the cash icon.
		if(horse.costPremium > 0)
		{
			CostIcon.spriteName = Helpers.IconHorseshoesSpriteName;
			CostLabel.text = horse.costPremium.ToString("#,0");
		}
		else
		{
			CostIcon.spriteName = Helpers.IconCashSpriteName;
			CostLabel.text = horse.costCash.ToString("#,0");
		}
	}
	
	private void PopulateHorseTextures()
	{
		foreach(PremiumHorse breed in PremiumHorseManager.Instance.GetPremiumHorses())
		{
			GameObject thisGridItem = GameObject.Instantiate(PremiumBreedPrefab);
			thisGridItem.transform.SetParent(TextureGrid.transform);
			thisGridItem.transform.ResetToZero();
			
			SelectPremiumBreedComponent thisComponent = thisGridItem.GetComponent<SelectPremiumBreedComponent>();
			thisComponent.SetData(breed);
			horseButtons.Add(thisComponent);
		}
		
		// The template prefab is destroyed once cloned, so this population can run only once per
		// component.
		GameObject.Destroy(PremiumBreedPrefab);
		
		// The grid layout is not recomputed immediately; GridRefresh sets repositionNow 0.1 s
		// later.
		Invoke("GridRefresh", 0.1f);
	}
	
	private void GridRefresh()
	{
		TextureGrid.repositionNow = true;
	}
	
	private void Update()
	{
	}
	
	public void OnBlendSliderValueChanged()
	{
		_hybridHelper.SetBlendAmount(BlendSlider.value);
	}
	
	public void OnColorSliderValueChanged()
	{
		Color color = Color.white;		
		Color spriteColor = Color.white;
		
		//White
		if (ColorSlider.value == 0.0f)
		{
			color = UIUtils.GetSpriteColorFromRGB(255.0f, 255.0f, 255.0f);
			spriteColor = UIUtils.GetSpriteColorFromRGB(255.0f, 255.0f, 255.0f);
		}
		//red->pink
		else if (ColorSlider.value <= 0.2f)
		{
			color = UIUtils.GetSpriteColorFromRGB(255.0f, 122.0f, 122.0f);
			spriteColor = UIUtils.GetSpriteColorFromRGB(255.0f, 0.0f, 0.0f);
		}
		//pink->purple
		else if (ColorSlider.value <= 0.3f)
		{
			color = UIUtils.GetSpriteColorFromRGB(255.0f, 122.0f, 255.0f);
			spriteColor = UIUtils.GetSpriteColorFromRGB(255.0f, 0.0f, 255.0f);
		}
		//purple->blue
		else if (ColorSlider.value <= 0.5f)
		{
			color = UIUtils.GetSpriteColorFromRGB(122.0f, 122.0f, 255.0f);
			spriteColor = UIUtils.GetSpriteColorFromRGB(0.0f, 0.0f, 255.0f);
		}
		//blue->lt_blue
		else if (ColorSlider.value <= 0.6f)
		{
			color = UIUtils.GetSpriteColorFromRGB(122.0f, 255.0f, 255.0f);
			spriteColor = UIUtils.GetSpriteColorFromRGB(0.0f, 255.0f, 255.0f);
		}
		//lt_blue->green
		else if (ColorSlider.value <= 0.8f)
		{
			color = UIUtils.GetSpriteColorFromRGB(122.0f, 255.0f, 122.0f);
			spriteColor = UIUtils.GetSpriteColorFromRGB(0.0f, 255.0f, 0.0f);
		}
		//green->yellow
		else if (ColorSlider.value <= 0.9f)
		{
			color = UIUtils.GetSpriteColorFromRGB(255.0f, 255.0f, 122.0f);
			spriteColor = UIUtils.GetSpriteColorFromRGB(255.0f, 255.0f, 0.0f);
		}
		//yellow->orange
		else
		{
			color = UIUtils.GetSpriteColorFromRGB(255.0f, 200.0f, 122.0f);
			spriteColor = UIUtils.GetSpriteColorFromRGB(255.0f, 90.0f, 1.0f);
		}
		
		// The swatch sprite gets the saturated colour, while the horse receives the paired,
		// lighter colour.
		ColorSprite.color = spriteColor;
 		_hybridHelper.SetColor(color);
	}
	
	private void OnDestroy()
	{
		//remove listeners
		if(BlendSlider != null && BlendSlider.onChange != null && BlendSlider.onChange.Count > 0)
		{
			BlendSlider.onChange.RemoveAt(0);
		}
		
		if(ColorSlider != null && ColorSlider.onChange != null && ColorSlider.onChange.Count > 0)
		{
			ColorSlider.onChange.RemoveAt(0);
		}

		SelectPremiumBreedComponent.OnHorseSelected -= OnHorseSelected;
	}
}
