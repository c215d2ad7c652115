/*
 * Holds Inspector-assigned references for a game-over screen: buttons, star sprites, particle
 * systems, text objects, win/lose scale vectors, audio clips, and reward and rate windows. It has
 * no methods of its own, so whatever script owns an instance must read these fields and drive the
 * objects.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity save the public fields when a script holds this class as a field, which
/// shows them as one foldout in the Inspector.
/// </summary>
[System.Serializable]
public class SceneGameOverComponents
{
    /// <summary>
    /// Header only adds a label above the following fields in the Inspector; it has no effect at
    /// runtime.
    /// </summary>
    [Header("Scene Buttons")]

    public GameObject _goBtnLevels;
    public GameObject _goBtnNextOrRestart;
    public GameObject _goBtnRestartOrHome;
    
    [Header("Scene Game Objects")]

    public GameObject _goUnvWindow;

    [Header("Scene Sprites")]

    public GameObject _goSprBtnNextOrRestartButton;
    public GameObject _goSprBtnNextOrRestartParticles;
    public GameObject _goSprBtnNextOrRestart;
    public GameObject _goSprBtnRestartOrHome;
    public GameObject _goSprStar1;
    public GameObject _goSprStar1Bg;
    public GameObject _goSprStar1Clipped;
    public GameObject _goSprStar2;
    public GameObject _goSprStar2Bg;
    public GameObject _goSprStar2Clipped;
    public GameObject _goSprStar3;
    public GameObject _goSprStar3Bg;
    public GameObject _goSprStar3Clipped;
    public GameObject _goSprLabel;
    public GameObject _goSprGlowScore;
    public GameObject _goSprGlowBestScore;

    [Header("Scene Particle Systems")]

    public GameObject _goPsStar1;
    public GameObject _goPsStar2;
    public GameObject _goPsStar3;
    public GameObject _goPsScore;

    [Header("Scene Texts")]
    public GameObject _goFntTitle;
    public GameObject _goFntLevel;
    public GameObject _goFntScore;
    public GameObject _goFntScoreLabel;
    public GameObject _goFntBestScore;
    public GameObject _goFntBestScoreLabel;
    public GameObject _goFntMovesCounter;
    public GameObject _goFntScoreBeforeHappy;

    [Header("Scene Scale Vectors")]

    public Vector3 _v3WinBtnNextOrRestart;
    public Vector3 _v3LoseBtnNextOrRestart;
    public Vector3 _v3WinBtnRestartOrHome;
    public Vector3 _v3LoseBtnRestartOrHome;

    [Header("Scene Sounds")]
    public AudioClip _auxWin;
    public AudioClip _auxLose;
    public AudioClip _auxScoreCounting;
    public AudioClip _auxScoreFinish;

    [Header("Reward Window")]
    public GameObject _goMask;
    public GameObject _goWinWindow;
    public GameObject _goTopLabel;
    public GameObject _goCount;
    public GameObject _goBooster;
    public GameObject _goDesc;
    
    [Header("Rate Window")]
    public GameObject _goStoreWindow;
    public GameObject _goStoreBtn;
    public GameObject _goStoreRateWindow;
    public GameObject _goStoreThanksWindow;
    public GameObject _goStoreHeader;
    public GameObject _goStoreText;
    public GameObject _goStoreThanks;
    /// <summary>
    /// Nothing here ties the length of this array to the rated array below; each is sized
    /// separately in the Inspector.
    /// </summary>
    public GameObject[] _goStoreStars;
    public GameObject[] _goStoreStarsRated;

    /// <summary>
    /// The finalizer body is empty, so it releases nothing when an instance is collected.
    /// </summary>
    ~SceneGameOverComponents()
    {
    }
}
