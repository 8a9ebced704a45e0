using UnityEngine;

/// <summary>
/// Applies the effect material to the whole rendered image every frame.
/// </summary>
public class MyTestPostEffectScript : MonoBehaviour {

	public Material effect;
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit(source, destination, effect);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}
