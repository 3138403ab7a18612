using UnityEngine;

public class CursorScript : MonoBehaviour
{
		
	/// <summary>
	/// Sets whether the system cursor stays visible alongside this one.
	/// </summary>
	public bool cursorVisible = false; //Set to false if you want the client to use a cursor in the .font file instead of the hardware cursor
	public Font font; //Font that is being used
		
	private RectTransform rect;
		
	private void Awake ()
	{			
			
		Cursor.visible = cursorVisible;
		rect = transform as RectTransform;
			
		if (font != null) {
			//fix for a bug where the fonts imported into Unity have a texture filter mode of bilinear forced onto texture, causing the 16x16 sprite sheet to be blurred horribly
			font.material.mainTexture.filterMode = FilterMode.Point;
		}
					
	}
		
	private void Update ()
	{			
		Vector3 mPos;
			
		//This line sets the scale of the old 4:3 resolutions to 640
		mPos = Input.mousePosition * 640 / Screen.width;
			
			
		//lock to nearest integer value other wise it ends up with a 1px blur
		for (int i = 0; i < 3; ++i) {
			mPos [i] = Mathf.Floor (mPos [i]);
		}            
			
		rect.anchoredPosition = mPos;           
	}
}
