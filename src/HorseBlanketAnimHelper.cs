/*
 * Hides the first child in Awake. Show sets a texture on the renderer's material, then a coroutine
 * waits for two end-of-frame points before activating that child and putting it on the
 * WinnersCircle layer.
 */
using UnityEngine;
using System.Collections;

public class HorseBlanketAnimHelper : MonoBehaviour {
    public Renderer BlanketRenderer;

    private GameObject _blanket;

	void Awake() {
        _blanket = transform.GetChild(0).gameObject;
        _blanket.SetActive(false);
	}

    public void Show(Texture2D blanketTexture) {
        BlanketRenderer.material.SetTexture("_DiffuseMapTransA", blanketTexture);
        StartCoroutine(ShowBlanket());
    }

    IEnumerator ShowBlanket() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        _blanket.SetActive(true);
        _blanket.layer = LayerMask.NameToLayer("WinnersCircle");
    }
}
