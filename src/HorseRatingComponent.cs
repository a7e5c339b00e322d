/*
 * Shows a pop-up rating panel for one horse. Awake hides the panel at zero scale. Init then
 * activates it, sets the title and builds one bar per attribute under that attribute's locator,
 * passing the current value, the value after training rewards, the cap and a scale range shared by
 * all bars. Init then tweens the panel up to full size, and tapping the backing destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class HorseRatingComponent : MonoBehaviour
{
	public GameObject AttributeBarPrefab;
	public UILabel Title;
	public Transform AttributeOneLocator;
	public Transform AttributeTwoLocator;
	public Transform AttributeThreeLocator;
	public Transform AttributeFourLocator;

	void Awake ()
	{
		gameObject.SetActive(false);
		transform.localScale = Vector3.zero;
	}
	public void Init(Horse h, float[] trainingRewards)
	{
		gameObject.SetActive (true);
		Title.text = h.name;

		// Each reward value is clamped between the current value and the cap, so a negative reward
		// leaves the bar at its current value. Example: attr1 60, reward 50, maxAttr1 100 gives
		// 100. trainingRewards needs at least four entries.
		float rewardValue1 = Mathf.Clamp(h.attr1 + trainingRewards[0],h.attr1,h.maxAttr1);
		float rewardValue2 = Mathf.Clamp(h.attr2 + trainingRewards[1],h.attr2,h.maxAttr2);
		float rewardValue3 = Mathf.Clamp(h.attr3 + trainingRewards[2],h.attr3,h.maxAttr3);
		float rewardValue4 = Mathf.Clamp(h.attr4 + trainingRewards[3],h.attr4,h.maxAttr4);

		// All four bars share one range, from the lowest minimum to the highest maximum, so they
		// are drawn on a common scale rather than each on its own.
		float min = Mathf.Min (new float[]{h.minAttr1, h.minAttr2, h.minAttr3, h.minAttr4});
		float max = Mathf.Max (new float[]{h.maxAttr1, h.maxAttr2, h.maxAttr3, h.maxAttr4});
		
		CreateBarPrefabForAttribute (AttributeOneLocator, h.attr1, rewardValue1, h.maxAttr1, "Speed",min,max);
		CreateBarPrefabForAttribute (AttributeTwoLocator, h.attr2,rewardValue2, h.maxAttr2, "Acceleration",min, max);
		CreateBarPrefabForAttribute (AttributeThreeLocator, h.attr3, rewardValue3,h.maxAttr3, "Stamina",min, max);
		CreateBarPrefabForAttribute (AttributeFourLocator, h.attr4, rewardValue4, h.maxAttr4, "Finish",min, max);
		//animate this panel in
		transform.DOScale(Vector3.one, .4f);
	}
	/// <summary>
	/// Clones the bar prefab, parents it to the locator and calls TTUtils.ResetToZero on it. The
	/// data is set before Animate is called.
	/// </summary>
	private void CreateBarPrefabForAttribute(Transform toParentTo, float startAttrib, float endAttrib, float maxAttrib, string attributeName, float rangeMin, float rangeMax)
	{
		GameObject go = GameObject.Instantiate (AttributeBarPrefab);
		go.transform.SetParent (toParentTo);
		TTUtils.ResetToZero (go.transform);
		AttributeBarComponent attrib =	go.GetComponent<AttributeBarComponent> ();
		attrib.SetData (startAttrib, endAttrib, maxAttrib, attributeName, rangeMin, rangeMax);
		attrib.Animate ();
	}
    public void OnBackingTapped()
    {
        //this panel's on top of the game, but we want it to be dismissed if a press
        // occures not on its backing
        Destroy(this.gameObject);

    }
}
