/*
 * Fades a full-screen Image to switch between menu sections. It starts opaque and fades to clear
 * while `sceneStarting` is true. When another object sets `sceneEnd` and `nextLevel`, Update fades
 * the image to black. Near full black, the four section panels are moved so the chosen one sits at
 * the origin, and the fade-in restarts. The names "Game" and "Menu" load those Unity scenes
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class scr_transitionEffect : MonoBehaviour {

	public GameObject sc_main;
	public GameObject sc_arena;
	public GameObject sc_store;
	public GameObject sc_settings;
	public bool sceneEnd = false;
	public string nextLevel;
	public float fadeSpeed = 1.5f;
	private Image _image;
	private bool sceneStarting;
	public string currentSection;
	// Use this for initialization
	void Awake () 
	{
		currentSection = "sc_main";
		_image = GetComponent <Image>();
		_image.enabled = true;
		sceneStarting = true;
		sceneEnd = false;
		Cursor.visible = true;
	}

	// Update is called once per frame
	void Update () 
	{
		if (sceneStarting && !sceneEnd) // a section change asked for during the fade-in takes over from it
		{
			StartScene ();
		}
		if (sceneEnd) {
			EndScene (nextLevel);
		}
	}

	void StartScene()
	{
		// Lerping by `fadeSpeed * deltaTime` closes a fixed fraction of the remaining gap each
		// frame (about 2.5% at 1.5 and 60 fps), so alpha never reaches zero on its own. The 0.01
		// threshold snaps it to clear.
		_image.color = Color.Lerp (_image.color, Color.clear, fadeSpeed * Time.deltaTime);

		if (_image.color.a <= 0.01f) 
		{
			_image.color = Color.clear;
			_image.enabled = false;
			sceneStarting = false;
			Cursor.visible = true;
		}
	}

	public void EndScene(string sceneName)
	{
		_image.enabled = true;
		_image.color = Color.Lerp (_image.color, Color.black, fadeSpeed * Time.deltaTime);
		// The same approach toward black is snapped once alpha reaches 0.95.
		if (_image.color.a >= 0.95f) {
			Cursor.visible = false;
			_image.color = Color.black;
			currentSection = sceneName;
			// The chosen section moves to (0, 0). Arena parks above at y 801, store to the left at
			// x -1286, and settings below at y -803. Main takes the parked position of whichever
			// section replaced it. For a name that matches nothing, the screen stays black and
			// `sceneEnd` stays true.
			if (sceneName == "sc_main") 
			{
				sc_main.transform.position = new Vector2 (0, 0);
				sc_arena.transform.position = new Vector2 (0, 801);
				sc_store.transform.position = new Vector2 (-1286, 0);
				sc_settings.transform.position = new Vector2 (0, -803);
				_image.enabled = true;
				sceneStarting = true;
				sceneEnd = false;
				Cursor.visible = true;
				}
			else if (sceneName == "sc_arena") 
			{
				sc_main.transform.position = new Vector2 (0, 801);
				sc_arena.transform.position = new Vector2 (0, 0);
				sc_store.transform.position = new Vector2 (-1286, 0);
				sc_settings.transform.position = new Vector2 (0, -803);
				_image.enabled = true;
				sceneStarting = true;
				sceneEnd = false;
				Cursor.visible = true;
				}
			else if (sceneName == "sc_store") 
			{
				sc_main.transform.position = new Vector2 (-1286, 0);
				sc_arena.transform.position = new Vector2 (0, 801);
				sc_store.transform.position = new Vector2 (0, 0);
				sc_settings.transform.position = new Vector2 (0, -803);
				_image.enabled = true;
				sceneStarting = true;
				sceneEnd = false;
				Cursor.visible = true;
				}
			else if (sceneName == "sc_settings") 
			{
					sc_main.transform.position = new Vector2 (0, -803);
					sc_arena.transform.position = new Vector2 (0, 801);
					sc_store.transform.position = new Vector2 (-1286, 0);
					sc_settings.transform.position = new Vector2 (0, 0);
					_image.enabled = true;
					sceneStarting = true;
					sceneEnd = false;
					Cursor.visible = true;
				}
				// These checks are separate from the chain above, but no section name matches
				// them, so only one branch applies.
				if (sceneName == "Game") {
					SceneManager.LoadScene ("Game");
				}
				if (sceneName == "Menu") {
					SceneManager.LoadScene ("Menu");
				}
			
		}
	}
}
