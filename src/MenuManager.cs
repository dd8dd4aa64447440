/*
 * Runs the menu: types a command line into the start text, then enables the start button; Submit
 * or the button loads the intro and Cancel quits.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {
    Button startButton;
    Text startText;
    float delayInput;
    string finalText = "~priveto$ sudo start hack";
    /// <summary>
    /// Starts at 6, so after the 1 s wait from Start the first six characters appear at once, then
    /// one more every 0.05 s.
    /// </summary>
    int textIdx = 6;

    // Use this for initialization
    void Start() {
        startButton = GameObject.Find("StartButton").GetComponent<Button>();
        startText = GameObject.Find("StartText").GetComponent<Text>();
        startText.text = "initializing...";
        delayInput = 1.0f;
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetButton("Cancel")) {
            Application.Quit();
        }

        // Typing runs only while the button is not interactable, so it must start disabled in the
        // scene or the text stays at "initializing...".
        if (!startButton.interactable) {
            delayInput -= Time.deltaTime;
            if (delayInput <= 0) {
                if (textIdx == 6) {
                    delayInput = 0.3f;
                }
                else {
                    delayInput = 0.05f;
                }

                if (textIdx <= finalText.Length) {
                    startText.text = finalText.Substring(0, textIdx++);
                }

                if (textIdx > finalText.Length) {
                    startButton.interactable = true;
                }
            }
        }
        else if (Input.GetButton("Submit")) {
            this.OnButtonStart();
        }
    }

    public void OnButtonStart() {
        Application.LoadLevel("Intro");
    }
}
