/*
 * Draws the smoothed frame time and frames per second at the top left with IMGUI.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	private float deltaTime = 0.0f;
	private int w;
	private int h;
	private Rect rect;
	
	private GUIStyle style = new GUIStyle();

	void Awake ()
    {
		// Screen resolution info
        w = Screen.width;
        h = Screen.height;
		// For example, a 1080-pixel-high screen gives 24-point text. The size and rect are fixed
		// here, so later resolution changes are not picked up.
		int fontSize = h / 45;
		rect = new Rect(0, 0, w, fontSize);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = fontSize;
		style.normal.textColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
    }

    void Update()
    {
		// Calc fps
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
		// Display at top left
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
