/*
 * Level-select screen: Start locks items by saved access, numbers them, selects the last unlocked
 * level and scrolls it to the centre; Play hands the selection to LevelsManager and loads the
 * Loading scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Garage : MonoBehaviour {
	public static Garage Instance;
	public GameObject levelLayer;
	public LevelItem[] items;
	public RectTransform scrollingRect;
	private int _selectedLevel = 0;
	public Text selectedLevelLabel;
	public int selectedLevel {
		get {
			return _selectedLevel;
		}
		set {
			_selectedLevel = value;
			// The label is 1-based: selecting level 0 shows LEVEL 1.
			selectedLevelLabel.text = "LEVEL " + (value + 1).ToString();
		}
	}

	void Awake() {
		Instance = this;
		Debug.Log(selectedLevel);
	}
	
	void Start () {
		for(int i = 0; i < items.Length; i++) {
			items[i].Locked = !LevelsManager.CheckLevelAccess(i);
			items[i].level = i;
			items[i].title.text="Level "+(i+1);
		}

		// Selects the item before the first locked one; e.g. with levels 0 to 2 unlocked and 3
		// locked, item 2 is selected, and if none are locked the last item is.
		for(int i = 1; i < items.Length; i++) {
			if(LevelsManager.CheckLevelAccess(i) == false) {
				items[i - 1].OnSelect();
				break;
			}
			else if(i == items.Length - 1) {
				items[i].OnSelect();
			}
		}

		if(selectedLevel > -1) {
			float x = items[selectedLevel].GetComponent<RectTransform>().anchoredPosition.x;
			Vector2 pos = scrollingRect.anchoredPosition;
			float width = scrollingRect.sizeDelta.x;
			// Shifts the content so the item sits at mid-width; e.g. width 1000 and x 300 give
			// pos.x 200.
			pos.x = width * 0.5f - x;
			
			scrollingRect.anchoredPosition = pos;
		}
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			OnEscapeButton();
		}
	}

	public void OnPlayButton() {
		LevelsManager.CurrentLevel = selectedLevel;
		Application.LoadLevel("Loading");
		UISounds.PlayClick();
	}

	public void OnEscapeButton() {
		Application.LoadLevel("MainMenu");
		UISounds.PlayClick();
	}
}
