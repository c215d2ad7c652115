// Stand-in for EasyFontTextMesh (a bitmap-font text mesh). Our own small stand-in written from how the game
// calls it, not the vendor's code.
using UnityEngine;

/// <summary>Text mesh: its string and character size.</summary>
public class EasyFontTextMesh : MonoBehaviour
{
	public string Text = "";
	public float Size = 1f;
}
