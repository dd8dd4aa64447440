/*
 * Checks the Menu and Intro scenes through Play's helpers: the menu types its prompt before Submit
 * can load Intro, Intro types its script and then loads Game unaided, Submit and Cancel skip or go
 * back, and the camera effect on the menu picks a webcam device. Each test starts its scene with
 * Begin, so it does not depend on an earlier scene.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuIntroTests : Play
{
    [Fact]
    public void Menu_types_the_prompt_then_Submit_loads_Intro_and_Cancel_quits()
    {
        Begin("Menu");
        Frames(1);
        Assert.Equal("initializing...", Shown("StartText"));
        Frames(2, "Submit");
        // Submit is ignored while the prompt is still being typed.
        Assert.DoesNotContain("scene Intro", Printed);

        Until(() => GameObject.Find("StartButton").GetComponent<Button>().interactable);
        Assert.Equal("~priveto$ sudo start hack", Shown("StartText"));
        // A partial line was printed, so the prompt is typed a few characters at a time.
        Assert.Contains("StartText: ~prive" + System.Environment.NewLine, Printed);
        Frames(2, "Submit");
        Assert.Contains("scene Intro loaded", Printed);

        Begin("Menu");
        // Frames returns false once Cancel has quit the game.
        Assert.False(Frames(1, "Cancel"));
        Assert.Contains("quit", Printed);
    }

    [Fact]
    public void Intro_types_its_script_screen_by_screen_then_loads_Game()
    {
        Begin("Intro");
        // No buttons are pressed, so Intro reaches Game on its own.
        Until(() => Printed.Contains("scene Game loaded"));
        Assert.Contains("Console: >te", Printed);
        Assert.Contains("Typing Sound playing", Printed);
        Assert.Contains("Server Sound playing", Printed);
        // The first clear empties the screen, which then begins with the server's banner.
        Assert.Contains("Console: =====", Printed);
        // This takes what was printed from the connecting line up to the first banner line, which
        // covers the first clear.
        string cleared = Printed.Substring(Printed.IndexOf("CONNECTING..."));
        cleared = cleared.Substring(0, cleared.IndexOf("Console: ="));
        // One line there must be an empty console line, apart from an optional underscore.
        Assert.Matches(new Regex("Console: _?$", RegexOptions.Multiline), cleared);
        Assert.Contains("INITIALIZING LAST-RESORT", Printed);
    }

    [Fact]
    public void Intro_Submit_skips_to_Game_and_Cancel_returns_to_Menu()
    {
        Begin("Intro");
        // A frame runs first so the scene has started before Submit is pressed.
        Frames(1);
        Frames(1, "Submit");
        Assert.Contains("scene Game loaded", Printed);

        Begin("Intro");
        Frames(1, "Cancel");
        Assert.Contains("scene Menu loaded", Printed);
    }

    [Fact]
    public void Webcam_reflex_uses_the_front_facing_device_else_the_first()
    {
        // The device list is kept here so it can be put back for later tests, which share the
        // engine's state.
        WebCamDevice[] standIn = WebCamTexture.devices;
        WebCamTexture.devices = new[] { new WebCamDevice { name = "Back" }, new WebCamDevice { name = "Front", isFrontFacing = true } };
        Begin("Menu");
        Frames(1);
        // The front-facing device wins even when it is listed second.
        Assert.Equal("Front", GameObject.Find("Camera").GetComponent<OLDTVTube>().reflex.name);

        WebCamTexture.devices = new[] { new WebCamDevice { name = "Back" }, new WebCamDevice { name = "Side" } };
        Begin("Menu");
        Frames(1);
        // With no front-facing device, the first in the list is used.
        Assert.Equal("Back", GameObject.Find("Camera").GetComponent<OLDTVTube>().reflex.name);

        // With no camera attached the reflex stays unset and nothing fails.
        WebCamTexture.devices = new WebCamDevice[0];
        Begin("Menu");
        Frames(1);
        Assert.Null(GameObject.Find("Camera").GetComponent<OLDTVTube>().reflex);
        Assert.DoesNotContain("Exception", Printed);
        WebCamTexture.devices = standIn;
    }
}
