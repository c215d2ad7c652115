using UnityEngine;

[System.Serializable]
public class JewelSounds
{
    /// <summary>
    /// Arrays hold several clips per event; an empty array gives no clip to play.
    /// </summary>
    public AudioClip[] _destroyJewel;		// 보석 파괴
    public AudioClip[] _createBomb;			// 폭탄 생성
    public AudioClip _bombExplosion;		// 폭탄 폭파
}
