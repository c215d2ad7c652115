using UnityEngine;

/// <summary>
/// Serializable so the Inspector can link a jewel's sprite objects; unassigned fields are null.
/// </summary>
[System.Serializable]
public class JewelComponents
{
    public GameObject _goSprJewel;			// 보석 이미지
    public GameObject _goSprGlow;			// 보석 발광 이미지
    public GameObject _goSprGlow2;			// 보석 발광 이미지2
    public GameObject _goSprIce;			// 보석 얼음 이미지
    /// <summary>
    /// Rope background and foreground belong to the escape object.
    /// </summary>
    public GameObject _goSprRopeBackground;	// 탈출 오브젝트 밧줄 배경
    public GameObject _goSprRopeForground;	// 탈출 오브젝트 밧줄 전경
}
