// Stand-in for TextMeshPro (namespace TMPro): the text component and the shader property ids the game uses.
// Our own small stand-in written from how the game calls it, not the vendor's code.
using UnityEngine;

namespace TMPro
{
	/// <summary>Text drawn in the world: its string, colour and font material.</summary>
	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
		Material _material;

		/// <summary>This text's own instance of the font material.</summary>
		public Material fontMaterial { get { return _material ?? (_material = new Material()); } }
	}

	/// <summary>Ids of the font shader properties.</summary>
	public static class ShaderUtilities
	{
		public static readonly int ID_GlowPower = Shader.PropertyToID("_GlowPower");
		public static readonly int ID_GlowOuter = Shader.PropertyToID("_GlowOuter");
	}
}
