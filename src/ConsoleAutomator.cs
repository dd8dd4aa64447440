/*
 * Plays a scripted run of console lines through the ConsoleScript on the same object. Entries are
 * queued with DefineLine or AddClearMessage, and Play starts again from the first one. Each entry
 * waits for the previous line to finish typing and then for its own delay. An entry can change the
 * typing speed, start one sfxPlayer sound while its line types, or clear the console.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsoleAutomator : MonoBehaviour
{
    ConsoleScript outputScript;
    long lastEventTimer;
    bool playing;

    public AudioSource[] sfxPlayer;

    private List<MessageDefinition> messages;
    private int currentMsg;

    void Awake()
    {
        outputScript = GetComponent<ConsoleScript>();
        messages = new List<MessageDefinition>();
    }

    public void Play()
    {
        if (!outputScript)
            return;

        // The first entry's delay counts from here, because an empty console reports Done at once.
        lastEventTimer = (long)(Time.timeSinceLevelLoad * 1000);
        currentMsg = 0;
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    public bool IsPlaying()
    {
        return playing;
    }

    public void DefineLine(string text, int delay = 0, int typeSpeed = -1, int audioClip = -1)
    {
        messages.Add(new MessageDefinition(text, delay, typeSpeed, audioClip));
    }

    public void AddClearMessage(int delay)
    {
        // Update treats a null text with a speed below 1 as a clear. DefineLine with null text and
        // the default speed -1 is cleared the same way.
        messages.Add(new MessageDefinition(null, delay, 0));
    }

    void StopAllPlayers()
    {
        if (sfxPlayer == null)
            return;

        for (int i = 0; i < sfxPlayer.Length; i++)
            sfxPlayer[i].Stop();
    }

    void Update()
    {
        long currTime = (long)(Time.timeSinceLevelLoad * 1000);
        if (playing)
        {
            if (currentMsg < messages.Count)
            {
                if (outputScript.Done())
                    StopAllPlayers();

                // While a line is still typing, the timer keeps being pulled to now, so an entry's
                // delay counts from when typing ended: with delay 500 and typing finishing near
                // 2000 ms, the entry fires near 2500 ms.
                if (!outputScript.Done())
                    lastEventTimer = currTime;
                else if (currTime - lastEventTimer >= messages[currentMsg].delay)
                {
                    if (messages[currentMsg].typespeed > 0)
                        outputScript.charsPerSecond = messages[currentMsg].typespeed;

                    StopAllPlayers();

                    if (sfxPlayer != null &&
                        messages[currentMsg].optionalAudio >= 0 &&
                        messages[currentMsg].optionalAudio < sfxPlayer.Length)
                        sfxPlayer[messages[currentMsg].optionalAudio].Play();

                    if (messages[currentMsg].txt == null &&
                        messages[currentMsg].typespeed < 1)
                        outputScript.Clear();
                    else
                        outputScript.AddLineOfText(messages[currentMsg].txt);

                    lastEventTimer = currTime;
                    currentMsg++;
                }
            }
            else
            {
                if (outputScript.Done())
                    StopAllPlayers();

                // Playback ends as soon as the last entry is handed over, even while its line is
                // still typing; its sound is stopped here only if typing had already finished.
                playing = false;
            }
        }
    }

    class MessageDefinition
    {
        public string txt;
        public int delay;
        public int typespeed;
        public int optionalAudio;

        public MessageDefinition(string str, int delayMs, int typingSpeed, int audioClip = -1)
        {
            txt = str;
            delay = delayMs;
            typespeed = typingSpeed;
            optionalAudio = audioClip;
        }
    }
}
