/*
 * Puts an icon onto the NGUI widget on the same GameObject and removes itself once the icon is
 * placed. Setting UIIconID starts the load. A UISprite gets the ID as its sprite name at once. A
 * UITexture gets an asset fetched through AssetModel in a coroutine while a waiting indicator is
 * shown. Every finished load sets state, raises OnIconLoaded and then calls DestroyImmediate on
 * the component, so each loader serves one load. GrayScaled picks between a grayscale shader and
 * the plain transparent one, both when set and when a texture arrives.
 */
using System;
using UnityEngine;

public class UIIconTextureLoader : MonoBehaviour {
	public enum DownloadState {
		None,
		Downloading,
		NoWidget,
		NoTexture
	}
	
	[SerializeField] private			string					m_UIIconID;
	[SerializeField] private			GameObject				uiWaiting;
	[SerializeField] private			bool					m_bGrayScaled;

	// called when widget resource downloaded and something is to be ready
	// after then, this component will be destroied.
	public 		System.Action<		UIIconTextureLoader>	OnIconLoaded;
	
	// downloading state
	public		DownloadState			state			{ get; private set; }

	// make to load texture
	public		string					UIIconID		{ get { return m_UIIconID;  } set { _LoadIcon (value); } }

	// helpers
	public		UISprite				UIIconSprite	{ get { return UIIconWidget as UISprite; } }
	public		UITexture				UIIconTexture	{ get { return UIIconWidget as UITexture; } }
	/// <summary>
	/// Lookup order is UISprite, then UITexture, and otherwise a UITexture is added. Reading
	/// UIIconSprite, UIIconTexture or UIIconWidget can therefore add a component. On a sprite
	/// object UIIconTexture is null, because the cast of the sprite fails.
	/// </summary>
	public		UIWidget				UIIconWidget	{ get {
		UIWidget widget			= gameObject.GetComponent<UISprite> (); if (widget==null)
		widget					= gameObject.GetComponent<UITexture> (); if (widget==null)
		widget					= gameObject.AddComponent<UITexture> ();
		return (widget);
	}
	}

	public		bool					GrayScaled		{ get { return m_bGrayScaled; } set {
		var shaderName			= ((m_bGrayScaled = value) ? "NGUICustom/GrayScale" : "Unlit/Transparent Colored");
		Material material		= null;
		UITexture widget		= UIIconTexture;
		if (widget==null)
			return;
		if (widget.material==null || widget.material.shader.name!=shaderName)
			material			= new Material (Shader.Find (shaderName));
		else
			material			= new Material (widget.material);
		widget.material			= material;
		widget.mainTexture		= widget.mainTexture;
	} }
	
	void OnDestroy () {
		ShowWaiting (false);
		MRelease.ClearAllObjectPoint (this);
	}

	public void ShowWaiting (bool value) {

		// The Unity bool checks make a destroyed loader skip creating the indicator. An existing
		// indicator is reused, so at most one is shown at a time.
		if (value && this && gameObject && transform) {
			if (uiWaiting==null)
				uiWaiting			= CDaemon<CUIManager>.Instance.UIWaiting (transform, "Loading", 1);
		}
		else
		if (uiWaiting) {
			Destroy (uiWaiting);
			uiWaiting				= null;
		}
	}
	
	void _LoadIcon (string iconID) {
		m_UIIconID					= iconID;
		state						= DownloadState.Downloading;
		if (UIIconTexture) {
			// An empty ID on a texture widget skips the download and goes straight to the
			// no-texture outcome (state NoTexture).
			if (string.IsNullOrEmpty (m_UIIconID))
				_OnTextureDownloaded (null);
			else
				_LoadTexture (m_UIIconID);
		}
		else
		if (UIIconSprite) {
			// The sprite path is synchronous. An empty ID disables the sprite, and the state
			// returns to None before the callback runs.
			UIIconSprite.spriteName	= m_UIIconID;
			UIIconSprite.enabled	= !string.IsNullOrEmpty (m_UIIconID);
			state					= DownloadState.None;
			if (OnIconLoaded != null)
				OnIconLoaded (this);
			// DestroyImmediate removes the component at once, so OnIconLoaded is the last point
			// where the loader can still be read.
			DestroyImmediate (this);
		}
	}

    void _LoadTexture(string fileName)
    {
        ShowWaiting(true);
		// Before the download the widget is cleared: scale is reset to one, the texture is dropped
		// and its material is destroyed. A failed load leaves it in this same state.
		UITexture widget			= UIIconTexture;
		if (widget) {
			widget.cachedTransform.localScale
										= Vector3.one;
			widget.mainTexture			= null;
			Destroy (widget.material);
			widget.material				= null;
		}
        StartCoroutine(AssetModel.Instance.GetAsset(fileName, (asset) => 
        {
            if (asset != null)
            {
                // The asset is cast to Texture2D, so an asset of any other type throws
                // InvalidCastException here.
                _OnTextureDownloaded((Texture2D)asset);
            }
            else
            {
                _OnTextureDownloaded(null);
            }
        }));
    }

	void _OnTextureDownloaded (Texture downloadedTexture) {
		// The Unity null check ignores a download that finishes after the loader has been
		// destroyed.
		if (this == null || gameObject == null)
			return;
		UITexture widget			= UIIconTexture;
		// This is reached when a UISprite sits on the object, because UIIconTexture is then null.
		if (widget==null) {
			state					= DownloadState.NoWidget;
			if (OnIconLoaded != null)
				OnIconLoaded (this);
			DestroyImmediate (this);
			return;
		}

		Material material		= null;
		var shaderName			= (m_bGrayScaled ? "NGUICustom/GrayScale" : "Unlit/Transparent Colored");
		if (widget.material==null || widget.material.shader.name!=shaderName)
			material			= new Material (Shader.Find (shaderName));
		else
			material			= new Material (widget.material);

		// On success the widget is resized to the texture's pixel size and the indicator is
		// hidden. On failure the indicator stays until DestroyImmediate below runs OnDestroy.
		if (downloadedTexture) {
			state				= DownloadState.None;
			widget.material		= material;
			widget.mainTexture	= downloadedTexture;
			widget.MakePixelPerfect ();
			ShowWaiting (false);
		}
		else {
			state				= DownloadState.NoTexture;
			widget.cachedTransform.localScale
									= Vector3.one;
			widget.mainTexture		= null;
			Destroy (widget.material);
			widget.material			= null;
		}

		if (OnIconLoaded != null)
			OnIconLoaded (this);
		DestroyImmediate (this);
	}
}
