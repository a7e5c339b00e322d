/*
 * Base for screens that stores the parameter table passed to Init and exposes it read-only through
 * ScreenParams; subclasses override Init and read it later.
 */
using UnityEngine;
using System.Collections;

public class TTScreenBase : MonoBehaviour
{
	private Hashtable _screenParams;
    public Hashtable ScreenParams {
        get { return _screenParams; }
    }

	public virtual void Init(Hashtable screenParams)
    {
        Logger.Debug("[TTScreenBase]::Init() " + gameObject.name);
		_screenParams = screenParams;
    }
}
