/*
 * Types queued lines onto a TextMesh one character at a time, keeping at most maxLines lines and
 * adding a blinking underscore cursor. AddLineOfText queues a line, Update reveals it and moves to
 * the next, and Done reports whether the line being typed is fully shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsoleScript : MonoBehaviour
{
    public TextMesh textObject;
    public int charsPerSecond = 10;
    public int cursorBlinkSpeed = 10;
    public int maxLines = 10;

    float lastTime;
    float lastBlink;

    string currentText = string.Empty;
    string textToDisplay;
    int currentLine;
    int curLinePos;
    List<string> lineStack;

    void Awake()
    {
        lastTime = Time.time;
        lineStack = new List<string>();
    }

    public void AddLineOfText(string line)
    {
        // At capacity the oldest line is dropped and currentLine moves down to keep pointing at
        // the same line; if that line was the one dropped, typing restarts at the start of the new
        // first line.
        if (lineStack.Count >= maxLines)
        {
            lineStack.RemoveAt(0);
            if (currentLine < 1)
                curLinePos = 0;
            else
                currentLine--;
        }
        lineStack.Add(line);
    }

    public void Clear()
    {
        currentLine = 0;
        curLinePos = 0;
        currentText = string.Empty;
        lineStack.Clear();
    }

    public bool Done()
    {
        if (currentLine >= lineStack.Count)
            return true;

        return (curLinePos >= lineStack[currentLine].Length);
    }

    void Update()
    {
        float currTime = Time.time;
        float toTime = 1.0f / charsPerSecond;
        float toBlink = 1.0f / cursorBlinkSpeed;

        // Characters due since the current line began: at 10 per second, 0.35 s gives 3.
        int dist = (int)((currTime - lastTime) / toTime);

        if (dist > curLinePos)
        {
            // With no line left to type, the else branch keeps lastTime at the current time, so
            // idle time is not counted toward the next line.
            if (lineStack.Count > currentLine)
            {
                if (curLinePos >= lineStack[currentLine].Length)
                {
                    lastTime = currTime;
                    currentLine++;
                    curLinePos = 0;
                }
                else
                {
                    curLinePos = Mathf.Min(dist, lineStack[currentLine].Length);
                    currentText = string.Empty;

                    for (int i = 0; i < currentLine; i++)
                        currentText += lineStack[i] + "\n";

                    currentText += lineStack[currentLine].Substring(0, curLinePos);
                }
            }
            else
                lastTime = currTime;
        }

        float diff = currTime - lastBlink;
        // The cursor shows during the first half of each blink period: at cursorBlinkSpeed 10 the
        // period is 0.1 s, so the cursor is on for 0.05 s.
        if (diff <= (0.5 * toBlink))
        {
            textObject.text = currentText + "_";
        }
        else
        {
            textObject.text = currentText;
            if (diff >= toBlink)
                lastBlink = currTime;
        }
    }
}
