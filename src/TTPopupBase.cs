using UnityEngine;

/// <summary>
/// Shared popup base: hides the HUD back button while open, restores it on close, and lets Escape
/// close when allowed.
/// </summary>
public class TTPopupBase : TTUIBase
{
    private bool _wasBackButtonVisibleOnOpen = true;
    public bool AllowClosing = true;

    protected virtual void PopupInit( bool allowClose = true)
    {
        if (HUDScript.Instance != null)
        {
            // Remembers the back button's state so closing only re-enables it if it was shown
            // before.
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
        // Subclasses that override Update must call base.Update to keep Escape closing.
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
        if(ScreenManager.Instance != null)
        {
            ScreenManager.Instance.IsPopupActive = false;
        }
        if (HUDScript.Instance != null)
        {
            if (_wasBackButtonVisibleOnOpen)
            {
                HUDScript.Instance.EnableBackButton();
            }
            HUDScript.Instance.SetAddButtonVisibility(true);
        }
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }
}
