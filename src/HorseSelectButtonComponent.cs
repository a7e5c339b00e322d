/*
 * A button for picking a horse. Init fills the name and tier labels. A press punches both labels
 * and raises the static OnSelect event with this button and its horse. SetAlphaLow and
 * SetAlphaHigh dim or restore both labels and reset their scale.
 */
using UnityEngine;

public class HorseSelectButtonComponent : MonoBehaviour {

    public UILabel HorseNameLabel;
    public UILabel HorseTierLabel;
	public delegate void SelectedHandler(HorseSelectButtonComponent component, Horse horse);
	/// <summary>
	/// The event is static, so a listener hears presses from every button; the sender is passed so
	/// it can tell them apart.
	/// </summary>
	public static event SelectedHandler OnSelect;

	private Horse _horse;

	public void RaiseSelected()
	{
		if(OnSelect != null)
			OnSelect(this, _horse);
	}

    public void Init(Horse horse, int tier)
    {
		_horse = horse;

		// A horse whose attr1 is exactly 100 shows "TBD" and takes the tier argument, which is
		// written onto the horse itself; otherwise the horse's own name and stored tier are shown.
		if(_horse.attr1 == 100) 
		{
            HorseNameLabel.text = "TBD";

			HorseTierLabel.text = "TIER " + tier;

			_horse.tier = tier;
		}
		else
		{
			HorseNameLabel.text = _horse.name;
            HorseTierLabel.text = "TIER " + _horse.tier;
		}
    }

    public void OnPressed ()
	{
        UIUtils.PunchScale(HorseNameLabel.gameObject, new Vector3(0.3f, 0.3f, 0.3f),0.3f);
        UIUtils.PunchScale(HorseTierLabel.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.3f);
		RaiseSelected ();
	}

    public void SetAlphaLow()
    {
        HorseNameLabel.alpha = 0.3f;
        HorseTierLabel.alpha = 0.3f;

        HorseNameLabel.transform.localScale = Vector3.one;
        HorseTierLabel.transform.localScale = Vector3.one;
    }

    public void SetAlphaHigh()
    {
        HorseNameLabel.alpha = 1f;
        HorseTierLabel.alpha = 1f;

        HorseNameLabel.transform.localScale = Vector3.one;
        HorseTierLabel.transform.localScale = Vector3.one;
    }
}
