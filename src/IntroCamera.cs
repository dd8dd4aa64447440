/*
 * Plays the scripted hacking intro on a text console and then leaves for another scene. Awake pins
 * the output text to the camera's top-left corner, queues every line and clear step on the
 * ConsoleAutomator attached to the same object in display order, and starts playback. Update then
 * checks input each frame: Cancel returns to the menu, while Submit or the end of playback loads
 * the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroCamera : MonoBehaviour {
	public TextMesh outputScreen;
	
	/// <summary>
	/// Sound indices passed as the last DefineLine argument; the calls pass -1 there for lines that
	/// don't name one.
	/// </summary>
	const int SERVER_SFX = 0;
	const int HACKER_TYPE_SFX = 1;

	/// <summary>
	/// Values for the third DefineLine argument; how they turn into timing is decided by
	/// ConsoleAutomator, not here.
	/// </summary>
	const int SERVER_TYPE_SPEED = 100;
	const int COMPUTER_TYPE_SPEED = 200;
	const int LOADING_SPEED = 5;
	const int HACKER_TYPE_SPEED = 15;

	ConsoleAutomator automator;

	void Awake() {
		Camera camera = GetComponent<Camera>();
		// Viewport (0, 1) is the top-left corner, and minus the camera's z as depth lands the
		// point on the z = 0 plane, e.g. a camera at z = -10 gives depth 10, so the text sits at
		// that corner as seen on that plane.
		Vector3 topLeft = camera.ViewportToWorldPoint (new Vector3 (0.0f, 1f, - camera.transform.position.z));
		outputScreen.transform.position = topLeft;

		// Lines and clears play in the order they are added below, so reordering these calls
		// reorders the intro; each DefineLine passes the text, an integer, a speed and a sound
		// index.
		automator = GetComponent<ConsoleAutomator>();
automator.DefineLine(">telnet worldsecurity.org:1337", 1500, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);
automator.DefineLine(" CONNECTING...", 600, COMPUTER_TYPE_SPEED, -1);
automator.AddClearMessage(3000);
automator.DefineLine("================================================================", 0, SERVER_TYPE_SPEED, SERVER_SFX);
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine(" wwwww    wwwww     WELCOME TO WORLD SECURITY ORG. INTRANET", 0, -1, -1);
automator.DefineLine("   ww      ww       DATE: 1982-03-01", 0, -1, -1);
automator.DefineLine("    ww ww ww        ", 0, -1, -1);
automator.DefineLine("	 ww ww          IP: 133.7.13.37", 0, -1, -1);
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine("================================================================", 0, -1, -1);
// Ask server
automator.DefineLine("?req root access /-<pass=w^^OVERRIDE>!", 1000, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);
automator.DefineLine("................", 800, LOADING_SPEED, -1);
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine("< ROOT ACCESS GRANTED >", 600, SERVER_TYPE_SPEED, SERVER_SFX);
automator.DefineLine(string.Empty, 0, -1, -1);
// Try formatting
automator.DefineLine(">FORMAT C:", 2000, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);
automator.DefineLine("................", 800, LOADING_SPEED, -1);
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine("   ================================================", 200, COMPUTER_TYPE_SPEED, SERVER_SFX);
automator.DefineLine("   [!] ERROR. HACKING ATTEMPT DETECTED. CLOSING ALL", 0, -1, -1);
automator.DefineLine("       COMMUNICATION CHANNELS", 0, -1, -1);
automator.DefineLine("   ================================================", 0, -1, -1);
// Clear screen
automator.AddClearMessage(2000);
// Run conventional tools
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine("C:\\CONVENTIONAL_TOOLS\\USEALL.BAT", 300, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);
automator.DefineLine("SNEAKY.EXE        ............ FAILED", 1200, COMPUTER_TYPE_SPEED, -1);
automator.DefineLine("HELLO.EXE         ............ FAILED", 0, -1, -1);
automator.DefineLine("KNOCK.SCR         ............ FAILED", 0, -1, -1);
automator.DefineLine("OPENGATES.CMD     ............ FAILED", 0, -1, -1);
automator.DefineLine("PANDORA.BOX       ............ FAILED", 0, -1, -1);
automator.DefineLine("OPENSESAME.EXE    ............ FAILED", 0, -1, -1);
automator.DefineLine("BUSTER.CMD        ............ FAILED", 0, -1, -1);
automator.DefineLine("LEMMINGS.BAT      ............ FAILED", 0, -1, -1);
automator.DefineLine("BRUTEFORCE.EXE    ............ FAILED", 0, -1, -1);
automator.DefineLine("HASTALAVISTA.EXE  ............ FAILED", 0, -1, -1);
automator.DefineLine("DESTROYER.EXE     ............ FAILED", 0, -1, -1);
automator.DefineLine("ASKNICELY.EXE     ............ FAILED", 0, -1, -1);
automator.DefineLine("LETMEINPLEASE.EXE ............ FAILED", 0, -1, -1);
// Go unconventional
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine("[!] ALL CONVENTIONAL TOOLS FAILED", 1200, COMPUTER_TYPE_SPEED, SERVER_SFX);
automator.DefineLine(">CD ..\\UNCONVENTIONAL_TOOLS", 2000, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);
automator.DefineLine(">LETSDOIT.BAT", 1000, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);
// Clear screen
automator.AddClearMessage(2500);
// Create bitbox
automator.DefineLine("INITIALIZING LAST-RESORT \"BITBOX\"-CLASS HACKING TOOL", 200, COMPUTER_TYPE_SPEED, -1);
automator.DefineLine("BT-23302 02 210", 0, -1, -1);
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine("CHECKING RYTHM-INTERFACE CONNECTION ......... OK ", 1000, -1, -1);
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine("================================================", 0, COMPUTER_TYPE_SPEED, SERVER_SFX);
automator.DefineLine("USE THE ARROW KEYS TO DECRYPT INCOMING BITS OF", 0, -1, -1);
automator.DefineLine("MATCHING COLOR BY HITTING THEM THE MOMENT THEY", 0, -1, -1);
automator.DefineLine("ARRIVE.", 0, -1, -1);
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine("ROTATE YOUR DECRYPTION CORE WITH 'S' AND 'D'", 0, -1, -1);
automator.DefineLine(string.Empty, 0, -1, -1);
automator.DefineLine("YOU CAN ALSO USE AN XBOX 360 CONTROLLER:", 0, -1, -1);
automator.DefineLine("  - USE A, B, X, Y TO DECRYPT INCOMING BITS", 0, -1, -1);
automator.DefineLine("  - ROTATE YOUR DECRYPTION CORE WITH 'LT' AND 'RT'", 0, -1, -1);
automator.DefineLine("================================================", 0, -1, -1);
// Clear screen
automator.AddClearMessage(12000);
automator.DefineLine(string.Empty, 0, -1, -1);

		// Playback starts only after the whole script is queued, and Update relies on IsPlaying
		// turning false to leave the scene.
		automator.Play();
	}
	
	void Update() {
		if (Input.GetButton("Cancel")) {
			// Cancel is checked first, so holding it wins over Submit or a finished script in the
			// same frame; GetButton is true on every frame the button is held.
			Application.LoadLevel("Menu");
		} else if (Input.GetButtonDown("Submit") || !automator.IsPlaying()) {
			// Reached either by pressing Submit to skip, or with no key pressed on the first frame
			// after playback has finished.
			Application.LoadLevel("Game");
		}
	}
}
