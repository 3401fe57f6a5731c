using UnityEngine;
using UnityEngine.UI;

// On the title object beside titleScript: shows the story of an opened brain.
public class scenarioScript : publicAction {
	public Text scenarioText;
	public string[] scenarioTexts;

	public void start(int num) {
		scenarioText.text = scenarioTexts[num];
		fade(scenarioText.gameObject, 0f, 1f, 0.5f);
	}

	public void scenarioStop() {
		fade(scenarioText.gameObject, 1f, 0f, 0.5f);
		scenarioText.text = string.Empty;
		GetComponent<titleScript>().brainOpen(false);
	}
}
