using UnityEngine;

/// <summary>
/// Serializable so Unity stores these clip slots with the owning component and shows them in the
/// Inspector; an empty slot is null.
/// </summary>
[System.Serializable]
public class AnimInfo
{
    public AnimationClip _Create;			// 초기 생성
    public AnimationClip _Select;			// 선택
    public AnimationClip _Swipe;			// 스와이프
    public AnimationClip _SwapHor;			// 수평 스왑
    public AnimationClip _SwapVer;			// 수직 스왑
    public AnimationClip _Fall;				// 낙하
    public AnimationClip _Hint;				// 힌트
    public AnimationClip _Touchdown;		// 터치다운
    public AnimationClip _Reset;			// 리셋
    public AnimationClip _Hide;				// 감추기
    /// <summary>
    /// The escape object's explosion plays in two clips, this one first and then the second.
    /// </summary>
    public AnimationClip _EscapeStep1;		// 탈출 오브젝트 1차 폭파
    public AnimationClip _EscapeStep2;		// 탈출 오브젝트 2차 폭파
}
