/*
 * Runs the prize wheel. On wake it fills the free and premium wheels' image and label slots from
 * the prize data. SpinTheWheel then picks a winning index and tweens the chosen wheel to a
 * matching angle while the camera and audio follow. When the tween ends, the peg the stopper last
 * touched is parsed into a prize index, and that reward goes to the caller's callback.
 * SetIsSpinPremium must be called first to select the premium wheel and list.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PrizeWheelManager : MonoBehaviour 
{

  
    public Camera MyCamera;
    public Light MyLight;

    public Transform RotationParent;
    public Transform StopperVisual;

    [HeaderAttribute("Texture Resources")]
    public Texture2D Horseshoe;
    public Texture2D Bucks;
    public Texture2D Seasonal;

    [Header("Physics")]
    public Rigidbody StopperRigidbody;
    public Collider StopperCollider;
    public Transform FreeWheel;
    public Transform PremiumWheel;
    public StopperTrigger StopperComponent;

    [HeaderAttribute("Tunables")]
    public float SpinDuration;

    [HeaderAttribute("Prizes")]
    public Renderer[] FreePrizeImages;
    public TextMesh[] FreePrizeLabels;
    public Renderer[] PremiumPrizeImages;
    public TextMesh[] PremiumPrizeLabels;

    [HeaderAttribute("Audio Stuff")]
    public AudioSource SpinSource;
    public AudioSource ExtraSource;
    public AudioClip SpinIntro;
    public AudioClip SpinStartNormal;
    public AudioClip SpinStartPremium;
    public AudioClip SpinLoop;
    public AudioClip SpinSlowdown;
    public AudioClip SpinPrize;
    public AudioClip SpinRotateToPremium;


	private readonly Vector3 _standardPosition = new Vector3(0,3.47f,5.18f);
	private readonly Vector3 _standardLocalRotation = new Vector3(0,180,0);

	private readonly Vector3 _zoomedPosition = new Vector3(0,4.59f,3.54f);
	private readonly Vector3 _zoomedLocalRotation = new Vector3(0,180,0);
    private List<DynamicPrize> _freePrizes;
    private List<DynamicPrize> _premiumPrizes;
    private Dictionary<string, Texture2D> _textureReferences;
    private Action<CollectibleReward> _onWheelSpinComplete = null;
    private bool _isSpinPremium = false;
    private Tweener _lightTweener;

    private bool _isPhysicsAudioEnabled;


    private Transform _spinningWheel;


	void Awake()
	{
		DisablePhysics();
		Initialize();
	}

    // Update is called once per frame
    void Update()
    {

    }

    public void Initialize()
    {
        // Keys are CollectibleType names and are matched against reward.Item.ItemType.ToString()
        // in InitPrizes. Each prize's item type must therefore be Cash, Premium or Seasonal, or
        // the lookup fails.
        _textureReferences = new Dictionary<string, Texture2D>();
        _textureReferences.Add(CollectibleType.Cash.ToString(), Bucks);
        _textureReferences.Add(CollectibleType.Premium.ToString(), Horseshoe);
        _textureReferences.Add(CollectibleType.Seasonal.ToString(), Seasonal);

        PlayClip(SpinSource, SpinIntro, false, false);

        InitFreePrizes();
        InitPremiumPrizes();
    }



    private void InitFreePrizes()
    {
        _freePrizes = DynamicPrizeDataManager.Instance.GetFreePrizes();
        InitPrizes(_freePrizes, FreePrizeImages, FreePrizeLabels);
    }

    private void InitPremiumPrizes()
    {
        _premiumPrizes = DynamicPrizeDataManager.Instance.GetPremiumPrizes();
        InitPrizes(_premiumPrizes, PremiumPrizeImages, PremiumPrizeLabels);
    }

    private void InitPrizes(List<DynamicPrize> prizes, Renderer[] images, TextMesh[] labels)
    {
        // Prize i is paired with image i and label i, so both arrays need at least as many entries
        // as the prize list.
        for (var i = 0; i < prizes.Count; i++)
        {
            var reward = prizes[i].AttachedReward;
            SetupSpace(images[i], _textureReferences[reward.Item.ItemType.ToString()], labels[i],
                reward.Amount);
        }
    }

    /// <summary>
    /// Stopping kills the tween and sets the light back to 0.9. Otherwise the intensity is tweened
    /// from 0.9 to 2 in 0.2 s legs with yoyo loops, where each loop runs one direction. The default
    /// of 8 therefore gives four pulses and ends at 0.9.
    /// </summary>
    public void DoLightFlicker(bool stop=false, int loopCount=8)
    {
        if (stop)
        {
            if (_lightTweener != null)
            {
                _lightTweener.Kill();
            }

            MyLight.intensity = 0.9f;

        }
        else
        {
            float intensity = 0.9f;
            _lightTweener = DOTween.To(() => intensity, x => intensity = x, 2f, 0.2f)
                .SetLoops(loopCount,LoopType.Yoyo).OnUpdate(() => { MyLight.intensity = intensity; });
        }
        

    }
    public void SetIsSpinPremium(bool isPremium)
    {
        _isSpinPremium = isPremium;
    }

    private void SetupSpace(Renderer quad, Texture2D image, TextMesh mesh, int value)
    {
        quad.material.mainTexture = image;
        mesh.text = value.ToString("#,0");
    }

    /// <summary>
    /// Runs over the last three quarters of SpinDuration and is chained from DoCameraToStandard's
    /// first quarter, so the camera moves for the whole spin.
    /// </summary>
    private void DoPrizeZoom()
    {
        MyCamera.transform.DOKill(false);
        MyCamera.transform.DOLocalMove(_zoomedPosition, SpinDuration * 0.75f, false);
        MyCamera.transform.DOLocalRotate(_zoomedLocalRotation, SpinDuration * 0.75f);
    }

    private void DoCameraToStandard()
    {
        // DoKill(false) drops earlier camera tweens without completing them, so a zoom still
        // pending from an earlier call does not fire.
        MyCamera.transform.DOKill(false);
        MyCamera.transform.DOLocalMove(_standardPosition, SpinDuration * 0.25f, false).OnComplete(DoPrizeZoom);
        MyCamera.transform.DOLocalRotate(_standardLocalRotation, SpinDuration * 0.25f);
    }

    public void SpinTheWheel(Action<CollectibleReward> onWheelSpinComplete)
    {
        MyCamera.transform.DOKill(false);
        DoCameraToStandard();

        DoLightFlicker(false,4);

        _onWheelSpinComplete = onWheelSpinComplete;
        _spinningWheel = FreeWheel;
        float wheelStartPos = 0;
        if (_isSpinPremium)
        {
            _spinningWheel = PremiumWheel;
            wheelStartPos = 180;
        }

        if (_isSpinPremium)
        {
            PlayClip(ExtraSource, SpinStartPremium);
        }
        else
        {
            PlayClip(ExtraSource, SpinStartNormal);
        }
        PlayClip(SpinSource, SpinLoop, false, true);

        _spinningWheel.DOKill(false);

        //setting the visual wheel's rotation
        _spinningWheel.localRotation = Quaternion.Euler(0, wheelStartPos, 0);
        DisablePhysics();

        // FastBeyond360 lets the target go past 360, so the wheel turns through the whole returned
        // angle, several full turns. OutSine makes it slow to a stop, and the slowdown clip is
        // scheduled two seconds before the end.
        _spinningWheel.DOLocalRotate(new Vector3(0, wheelStartPos, GetRandomSpinPosition()), SpinDuration, RotateMode.FastBeyond360)
            .SetEase(Ease.OutSine).OnComplete(OnWheelStop);

        Invoke("StartSlowdownAudio", SpinDuration - 2);

    }

    private void StartSlowdownAudio()
    {
        PlayClip(SpinSource, SpinSlowdown);
        
    }

    private void OnWheelStop()
    {
        DoLightFlicker(false);
        PlayClip(SpinSource,SpinPrize);
        var pegName = StopperComponent.GetLastCollider().name;

        int index = -1;
        // A peg named "PegCollider7" yields "7" and so index 7 in the active prize list. If the
        // name doesn't parse, wonPrize stays null and the callback still runs with null.
        string indexText = pegName.Replace("PegCollider", string.Empty);

        var success = int.TryParse(indexText, out index);

        CollectibleReward wonPrize = null;
        if (success)
        {
            if (_isSpinPremium)
            {
                wonPrize = _premiumPrizes[index].AttachedReward;
                
            }
            else
            {
                wonPrize = _freePrizes[index].AttachedReward;
            }
            
            Logger.Info("YOU WON " + wonPrize.Amount + " " + wonPrize.Item.ItemType + "!", "cyan");
        }
       
        if (_onWheelSpinComplete != null)
        {
            _onWheelSpinComplete(wonPrize);
        }
    }








    /// <summary>
    /// Makes the stopper kinematic with its collider off and tells the StopperTrigger not to use
    /// physics.
    /// </summary>
    private void DisablePhysics()
    {
        StopperCollider.enabled = false;
        StopperRigidbody.isKinematic = true;
        StopperComponent.SetPhysics(false);

    }

    /// <summary>
    /// Picks the winning index with the data manager's random choice. Returns three full turns
    /// (1080) plus the lower bound of that slot's angle range, so index 5 gives 1080 + 233 = 1313.
    /// The upper bound is only logged.
    /// </summary>
    private float GetRandomSpinPosition()
    {
        float toReturn = -1;
        var chosenPrizeIndex = DynamicPrizeDataManager.GetRandomPrizeIndex(_isSpinPremium ? _premiumPrizes : _freePrizes);

        // Keys run against the angle: index 0 sits at 3 to 9 degrees, index 13 next at 29 to 35,
        // down to index 1 near 337. The fourteen slots are about 25 degrees apart.
        Dictionary<int, WheelPositions> viablePositions = new Dictionary<int, WheelPositions>
        {
            {0, new WheelPositions(3, 9)},
            {13, new WheelPositions(29, 35)},
            {12, new WheelPositions(54, 61)},
            {11, new WheelPositions(80, 86)},
            {10, new WheelPositions(107, 112)},
            {9, new WheelPositions(132, 137)},
            {8, new WheelPositions(157, 162)},
            {7, new WheelPositions(183, 184)},
            {6, new WheelPositions(208, 213)},
            {5, new WheelPositions(233, 240)},
            {4, new WheelPositions(258, 263)},
            {3, new WheelPositions(285, 290)},
            {2, new WheelPositions(311, 316)},
            {1, new WheelPositions(337, 348)},
        };

        if (viablePositions.ContainsKey(chosenPrizeIndex))
        {
            var wp = viablePositions[chosenPrizeIndex];
            toReturn = 1080 + wp.First;
            Logger.Info("Final Positions " + wp.First + "," + wp.Second, "cyan");
        }
        else
        {
            Logger.Error("viablePositions doesn't contain index " + chosenPrizeIndex);
        }

        // Every stored lower bound is positive, so this fallback is reached only when the chosen
        // index has no entry.
        if (toReturn < 0)
        {
            toReturn = 1391;
            Logger.Error("Failed to find a prize for the wheel.");
        }
        return toReturn;
    }


	/// <summary>
	/// Turns RotationParent to Y 180 over speed seconds, which acts as a duration here. The stopper
	/// visual adds a full 360 degree turn on its local X in the same time. The camera returns to
	/// the standard pose over a quarter of SpinDuration without the follow-up zoom.
	/// </summary>
	public void RotateToPremium(Action onComplete, float speed=3)
	{

        PlayClip(ExtraSource, SpinRotateToPremium);

        MyCamera.transform.DOKill(false);
        MyCamera.transform.DOLocalMove(_standardPosition,SpinDuration * 0.25f, false);
        MyCamera.transform.DOLocalRotate(_standardLocalRotation,SpinDuration * 0.25f);

		StopperComponent.Reset();

        RotationParent.DOLocalRotate(new Vector3(0, 180, 0), speed).OnComplete(() =>
	    {
	        // The light flicker after arrival runs only when a callback was given.
	        if (onComplete != null)
	        {
	            onComplete();
                DoLightFlicker(false, 4);
	        }
                
	       
	    }
            );
		StopperVisual.DOLocalRotate(new Vector3(360,0,0),speed, RotateMode.LocalAxisAdd);
	}



    /// <summary>
    /// Does nothing unless the SFX setting is 1, which is also the default when unset. If
    /// allowOneShot is set and the source is already playing, the clip is layered as a one-shot
    /// over the current one. Otherwise the source is stopped and restarted on the new clip.
    /// </summary>
    public void PlayClip(AudioSource src, AudioClip clip, bool allowOneShot=false, bool loop=false)
    {
        if (PlayerPrefs.GetInt(PlayerPrefKeys.SettingSFX, 1) == 1) {
            src.loop = loop;
            if (src.isPlaying && allowOneShot)
            {
                src.PlayOneShot(clip);
            }
            else
            {
                src.Stop();
                src.clip = clip;
                src.Play();
            }
        }
    }
}

/// <summary>
/// The angle range in degrees for one wheel slot. First becomes the spin target offset, and Second
/// is only logged.
/// </summary>
public class WheelPositions
{
    public WheelPositions(float first, float second)
    {
        this.First = first;
        this.Second = second;
    }

    public float First;

    public float Second;
}
