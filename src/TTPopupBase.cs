/*
 * Base for popups. It marks the popup open, records and hides the HUD back button, flags
 * ScreenManager that a popup is up, and lets Escape close it when AllowClosing is set. On close,
 * the back button and popup flag are restored only when no other popup is still open. The last
 * popup to close inherits the recorded back-button visibility of those closed before it.
 * Subclasses call PopupInit on creation and must call base.Update if they override Update, or
 * Escape stops working.
 */
using UnityEngine;

public class TTPopupBase : TTUIBase
{
    /// <summary>
    /// Whether the back button was active when this popup opened; ClosePopup uses it to decide
    /// whether to re-enable it.
    /// </summary>
    private bool _wasBackButtonVisibleOnOpen = true;
    private bool _isOpen = false;
    public bool AllowClosing = true;

    protected virtual void PopupInit( bool allowClose = true)
    {
        _isOpen = true;
        if (HUDScript.Instance != null)
        {
            // Read before DisableBackButton so it captures the state left by the screen or an
            // earlier popup.
            _wasBackButtonVisibleOnOpen = HUDScript.Instance.BackButton.activeSelf;
            HUDScript.Instance.DisableBackButton();
            ScreenManager.Instance.IsPopupActive = true;
        }
        AllowClosing = allowClose;

        ScreenManager.RaiseScreenChange();
    }

    private void OnDestroy()
    {
    }

    public virtual void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (AllowClosing)
            {
                ClosePopup();
            }
        }
    }

    public virtual void ClosePopup()
    {
        // While another popup is open (one that this one's button opened), Escape stays with it:
        // the popup flag and the back button are left for its close.
        _isOpen = false;
        TTPopupBase stillOpen = System.Array.Find(FindObjectsOfType<TTPopupBase>(), p => p._isOpen);
        if (stillOpen != null)
        {
            // Worked case: popup A opens with the back button visible (true) and opens B, which
            // records false because A had hidden it. B closes while A is open, so A becomes true |
            // false = true. When A closes, no popup is left open and the button comes back.
            stillOpen._wasBackButtonVisibleOnOpen |= _wasBackButtonVisibleOnOpen;
        }
        if(ScreenManager.Instance != null && stillOpen == null)
        {
            ScreenManager.Instance.IsPopupActive = false;
        }
        if (HUDScript.Instance != null)
        {
            if (_wasBackButtonVisibleOnOpen && stillOpen == null)
            {
                HUDScript.Instance.EnableBackButton();
            }
            // Runs on every close, even while another popup stays open.
            HUDScript.Instance.SetAddButtonVisibility(true);
        }
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }
}
