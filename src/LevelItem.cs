/*
 * Tile for one level on the Garage screen: Locked shows the lock icon and dims the tile, and
 * OnSelect moves Garage's highlight to this tile unless it is locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelItem : MonoBehaviour {
	public int level;
	private bool locked;
	public Image background;
	public Image lockImage;
	public Image screen;

	public Text title;

	public bool Locked {
		get { return locked; }
		set {
			locked = value;
			lockImage.gameObject.SetActive(value);
			background.color = value ? new Color(0.235f, 0.235f, 0.235f, 0.666f) : new Color(1, 1, 1, 1);
			screen.color = value ? new Color(0.25f, 0.25f, 0.25f, 1) : new Color(1, 1, 1, 1);
		}
	}
	
	void Start () {
	
	}

	void Update () {
		
	}

	public void OnSelect() {
		if(locked) {
			return;
		}
		// Looks up the previous tile by index in Garage.items, which relies on each item's level
		// matching its array position as Garage.Start sets it.
		if(Garage.Instance.selectedLevel > -1) {
			Garage.Instance.items[Garage.Instance.selectedLevel].UnSelect();
		}
		Select();
	}

	private void Select() {
		Garage.Instance.selectedLevel = level;
		background.color= new Color(0, 1, 1, 1);
	}

	public void UnSelect() {
		background.color = locked ? new Color(0.235f, 0.235f, 0.235f, 0.666f) : new Color(1, 1, 1, 1);
	}
}
