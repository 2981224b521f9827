/*
 * Rewraps a UI Text once at Start so that lines are no longer than LineLength characters, breaking
 * only at spaces. Each original line is cut from its end backwards, and the pieces are then
 * written out in reading order.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class TextLineBreakeCorrector : MonoBehaviour {

    public int LineLength = 2;

	// Use this for initialization
	void Start () {
        Text uiText = GetComponent<Text> ();
        string text = BreakIntoLines (uiText.text, LineLength);
        uiText.text = text;
	}

    private string BreakIntoLines(string text, int lineLength)
    {
        int linesCount = 0;
        return BreakIntoLines (text, lineLength, out linesCount);
    }

    private string BreakIntoLines(string text, int lineLength, out int linesCount)
    {
        string remainingText = text;
        System.Text.StringBuilder stringList = new System.Text.StringBuilder();

        //Split multi-lined input text into lines
        string[] originalLines = remainingText.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        linesCount = 0;
        for(int i=0; i<originalLines.Length; ++i)
        {
            remainingText = originalLines[i];
            List<string> reverseLines = new List<string>();

            while (true)
            {
                // A line that already fits is added whole, and the loop for that line ends here.
                if (remainingText.Length <= lineLength)
                {
                    reverseLines.Add(remainingText.Trim());
                    break;
                }

                int splitIndex = -1;
                // This finds the first space inside the last lineLength characters. For "aa bb cc"
                // with length 5, the search starts at index 3 and finds the space at 5, which
                // splits off "cc" and leaves "aa bb".
                splitIndex = remainingText.IndexOf(" ", remainingText.Length - lineLength);           
                if (splitIndex == -1){
                    // If the tail window holds no space, the whole remaining text is kept as one
                    // line, even when it is longer than lineLength.
                    reverseLines.Add(remainingText.Trim());
                    break;
                }
                reverseLines.Add(remainingText.Substring(splitIndex).Trim());
                remainingText = remainingText.Substring(0, splitIndex).Trim();
            }

            for (int j = reverseLines.Count-1; j >= 0; j-- ){
                // Pieces were gathered from last to first, so they are appended in reverse.
                // AppendLine ends every line, including the last one, with a newline.
                stringList.AppendLine(reverseLines[j]);
                linesCount++;
            }
        }

        return stringList.ToString();
    }
}
