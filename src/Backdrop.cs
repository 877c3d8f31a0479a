/*
 * Draws the assigned texture stretched over the whole screen before its camera renders each frame,
 * and does nothing while no texture is set.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Backdrop : MonoBehaviour {
	[SerializeField]
	private Texture Texture;
	private void OnPreRender() {
		if (!Texture)
        {
		    return;
        }

        GL.PushMatrix();
        // Putting top at 0 makes pixel y grow downward, matching the rect passed to DrawTexture.
        GL.LoadPixelMatrix(0, Screen.width, Screen.height, 0);
	    Graphics.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture);
        GL.PopMatrix();
	}
}
