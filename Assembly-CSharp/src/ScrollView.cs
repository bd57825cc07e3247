/*
 * Draws a scrolling area that shows a string, with buttons to clear it or append a line.
 */
using UnityEngine;

public class ScrollView : MonoBehaviour
{
    private Vector2 scrollPosition = new Vector2(0, 0);
    public string longString = "This is a long-ish string";

    void OnGUI()
    {
        // The returned position is stored back so scrolling persists across OnGUI calls.
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(300), GUILayout.Height(400));
        GUILayout.Label(longString);
        if (GUILayout.Button("Clear"))
        {
            longString = string.Empty;
        }
        GUILayout.EndScrollView();
        if (GUILayout.Button("Add More Text"))
        {
            longString += "\nHere is another line";
        }
    }

}
