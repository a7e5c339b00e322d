/*
 * Drives one category button of a live event: a lock overlay, a completion mark, sparkles with a
 * scale tween for the active event, a progress label, and a slide between two stage positions.
 * Locking or completing stops the sparkles and tween through DisableAnimations, while
 * SetActiveEvent restarts them. SetComplete reads _isLocked, so SetLocked should come first for
 * SetComplete(false) to show the right lock state. The stage methods move the ScaleTween object
 * along local X and switch the button's collider.
 */
using UnityEngine;
using DG.Tweening;

public class LiveEventCategoryButton : MonoBehaviour
{

    public UITexture TextureImage;
    public UILabel TitleLabel;

    public UILabel ProgressLabel;
    public UISprite Lock;

    public UISprite CompleteImage;
    private bool _isComplete = false;

    public Sparkles _sparkles;

    /// <summary>
    /// Starts true, so until SetLocked is called, SetComplete(false) leaves the lock object shown.
    /// </summary>
    private bool _isLocked = true;
    public TweenScale ScaleTween;

    public void SetLocked(bool isLocked)
    {
        _isLocked = isLocked;
        Lock.gameObject.SetActive(isLocked);

        if (isLocked)
        {
            DisableAnimations();
        }
    }

    public void SetComplete(bool isComplete)
    {
        _isComplete = isComplete;
        CompleteImage.gameObject.SetActive(isComplete);
        // The lock object is switched on for completed buttons but its sprite is hidden, so the
        // object is visible while the lock icon itself is not; otherwise the lock shows as locked.
        Lock.gameObject.SetActive(isComplete || _isLocked);
        Lock.GetComponent<UISprite>().enabled = !isComplete;

        if (isComplete)
        {
            DisableAnimations();
        }
    }

    public void SetActiveEvent()
    {
        _sparkles.Reset();
        ScaleTween.enabled = true;
    }

    public bool GetIsComplete()
    {
        return _isComplete;
    }

    public bool GetIsLocked()
    {
        return _isLocked;
    }

    public void SetProgress(string progress)
    {
        ProgressLabel.text = progress;
    }

    private void DisableAnimations()
    {
        _sparkles.StopAnimating();
        ScaleTween.enabled = false;
    }

	public void SetStageTwoButton(bool instant = false)
	{
		GetComponent<BoxCollider>().enabled = false;
		// DOKill stops any slide still running from the other stage method, so the two moves do
		// not compete over the X position.
		ScaleTween.gameObject.transform.DOKill();
		if (!instant)
		{
			// Slides to x -1300 over 0.33 s; the collider was already disabled above, so the
			// button ignores taps while away.
			ScaleTween.gameObject.transform.DOLocalMoveX(-1300f, 0.33f, false);
		}
		else
		{
			ScaleTween.gameObject.transform.localPosition = new Vector3(-1300f, ScaleTween.gameObject.transform.localPosition.y, ScaleTween.gameObject.transform.localPosition.z);
		}
	}

	public void SetStageOneButton(bool instant = false)
	{
		GetComponent<BoxCollider>().enabled = true;
		ScaleTween.gameObject.transform.DOKill();
		if (!instant)
		{
			// The return slide waits 0.2 s and then takes 0.5 s to reach x 0.
			ScaleTween.gameObject.transform.DOLocalMoveX(0, 0.5f, false).SetDelay(0.2f);
		}
		else
		{
			ScaleTween.gameObject.transform.localPosition = new Vector3(0, ScaleTween.gameObject.transform.localPosition.y, ScaleTween.gameObject.transform.localPosition.z);
		}
	}
}
