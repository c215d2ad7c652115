/*
 * Runs a prize wheel. SpinWheel picks a target rotation and a duration, and Update starts the
 * SpinTheWheel coroutine once for that request. The coroutine turns this transform along a
 * randomly chosen animation curve while it drives spark emission, rune glow and audio. When the
 * turn ends, Bonus reads the final angle, adds the prize to PlayerPrefs counters and stores
 * countWon and typeWon for the getters. spinning and isButtonPressed together block a new spin
 * until the coroutine finishes, and the coroutine also updates the wheel flags in PlayerPrefs and
 * may schedule a daily local notification.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class LuckyWheelController : MonoBehaviour {
    public GameObject _goLuckyWheel;
    public GameObject _goSparks;
    public GameObject _goArrowGlow;
    public GameObject _goRunesGlow;

    [Header("Audio Clips")]
    public AudioClip _acWheelEnter;
    public AudioClip _acWheelSpinning;
    public AudioClip _acWheelReward;

    private AudioSource _audioSource;
    private SceneLuckyWheel _scrLuckyWheel;

    private ParticleSystem _psSparks;
 
    private ParticleSystem.MinMaxCurve emissionRate;

    private tk2dSprite _tk2dSprArrowGlow;
    private tk2dSprite _tk2dSprRunesGlow;

    private Color color;

    /// <summary>
    /// Set by SpinWheel and consumed by Update: maxRotation is the signed total turn in degrees and
    /// randomTime is the spin length in whole seconds.
    /// </summary>
    private float maxRotation = 0;
    private float angleBreak = 0;

    private int randomTime = 0;

    private bool spinning = false;
    private bool isButtonPressed = false;

    private int countWon = 0;
    private int typeWon = 0;

    public List<AnimationCurve> animationCurves;

    private void Awake() {
        _audioSource = GetComponent<AudioSource>();
        _audioSource.playOnAwake = false;
        _audioSource.volume = 0.5f;
    }

    void Start() {
        _scrLuckyWheel = _goLuckyWheel.GetComponent<SceneLuckyWheel>();
        _psSparks = _goSparks.GetComponent<ParticleSystem>();

        _tk2dSprArrowGlow = _goArrowGlow.GetComponent<tk2dSprite>();
        _tk2dSprRunesGlow = _goRunesGlow.GetComponent<tk2dSprite>();

        color = _tk2dSprRunesGlow.color;
        _psSparks.emissionRate = 0;
    }

    /// <summary>
    /// OnEnable runs before Start on the first activation, when _psSparks is still unassigned,
    /// hence the check; the glow objects are hidden on each enable.
    /// </summary>
    void OnEnable() {
        if (_psSparks) {
            _psSparks.emissionRate = 0;
        }

        _goArrowGlow.SetActive(false);
        _goRunesGlow.SetActive(false);
    }

    /// <summary>
    /// StartCoroutine runs SpinTheWheel up to its first yield at once, and that sets spinning, so
    /// only one coroutine starts per request.
    /// </summary>
    void Update() {
        if (isButtonPressed && !spinning) {
            StartCoroutine(SpinTheWheel(randomTime, maxRotation));
        }
    }

    /// <summary>
    /// time is in seconds and maxAngle in degrees, relative to the angle at the start.
    /// </summary>
    IEnumerator SpinTheWheel(float time, float maxAngle) {
        playAudio(_acWheelSpinning);
        spinning = true;
        float timer = 0.0f;
        float startAngle = transform.eulerAngles.z;
        _psSparks.emissionRate = 300;
        color = _tk2dSprRunesGlow.color;
        color.a = 0;
        _tk2dSprRunesGlow.color = color;
        _goArrowGlow.SetActive(true);
        _goRunesGlow.SetActive(true);
        // Int Range excludes the upper bound, so any index of the list can be picked; the list
        // must not be empty.
        int animationCurveNumber = UnityEngine.Random.Range(0, animationCurves.Count);
        while (timer < time) {
            // The curve maps progress 0..1 to a fraction of maxAngle, which sets how the spin
            // eases over its duration.
            float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time);
            transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
            timer += Time.deltaTime;
            // Alpha pulses from 0 to 1 and back every two seconds, eased by SmoothStep.
            color.a = Mathf.SmoothStep(0, 1, Mathf.PingPong(Time.time, 1));
            _tk2dSprRunesGlow.color = color;
            // Sparks fade linearly and reach zero at about 77% of the spin: for time 8 and timer 4
            // the rate is 300 * (1 - 0.65) = 105.
            float rate = 300 * (1.0f - timer / time * 1.3f);
            if (rate < 0) rate = 0f;
            _psSparks.emissionRate = rate;
            yield return 0;
        }
        // Snaps to the exact target, since the loop's last frame stops short of progress 1, so
        // Bonus sees the sector chosen in SpinWheel.
        transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
        Bonus();
        _goArrowGlow.SetActive(false);
        _goRunesGlow.SetActive(false);
        color.a = 0;
        _tk2dSprRunesGlow.color = color;
        spinning = false;
        isButtonPressed = false;
        playAudio(_acWheelReward);
        _scrLuckyWheel.SetTexts();
        // luckyWheel is set to 2 just here, so the next check depends only on firstLuckyWheel,
        // which moves from 1 to 2 after the first spin.
        PlayerPrefs.SetInt("luckyWheel", 2);
        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 1) PlayerPrefs.SetInt("firstLuckyWheel", 2);

        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 2 && PlayerPrefs.GetInt("luckyWheel", 0) == 2) {
            DateTime PlayTime = System.DateTime.Now;
            DateTime originalPlayTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            // Seconds since the Unix epoch, from the current time.
            Int32 unixTimestamp = (Int32)(PlayTime - originalPlayTime).TotalSeconds;
            // Only when the stored time has passed: the next allowed time is one day (86400
            // seconds) ahead, luckyWheel goes back to 0, and a notification is scheduled for that
            // moment.
            if (PlayerPrefs.GetInt("DailyTimer", 0) < unixTimestamp) {
                unixTimestamp = unixTimestamp + 86400;
                PlayerPrefs.SetInt("DailyTimer", unixTimestamp);
                PlayerPrefs.SetInt("luckyWheel", 0);

                string bodyText = _scrLuckyWheel._appController.GetConfigTexts().getString(30);

                string titleText = _scrLuckyWheel._appController.GetConfigTexts().getString(32);

                LocalNotification.SendNotification(1, 86400, bodyText, titleText, new Color32(0xff, 0x44, 0x44, 255), true, true, true, "", LocalNotification.NotificationExecuteMode.ExactAndAllowWhileIdle);
            }
        }
    }

    /// <summary>
    /// Ignored while a spin is pending or running. Worked case: 8 turns, a prize angle of 100 and a
    /// current z of 40 give maxRotation = -(2880 - 100 + 40) = -2820; the end angle 40 - 2820 =
    /// -2780 equals 100 modulo 360, inside the 67.5 to 112.5 sector.
    /// </summary>
    public void SpinWheel(GameObject wheel) {
        if (!spinning && !isButtonPressed) {
            maxRotation = 0;
            randomTime = 0;
            angleBreak = 0;
            // Negative for a clockwise spin: 7 to 9 full turns less the prize sector's angle, plus the
            // current angle, so the final angle is the sector's whatever the start.
            maxRotation = -((UnityEngine.Random.Range(7, 10) * 360f) - RandomBonus() + transform.rotation.eulerAngles.z);
            // Range(7, 9) on ints yields 7 or 8 seconds.
            randomTime = UnityEngine.Random.Range(7, 9);
            isButtonPressed = true;
        }
    }

    /// <summary>
    /// Draws r from 1 to 100 and maps bands of it to the eight 45-degree sectors used by Bonus,
    /// returning a random angle inside the sector; band widths are 15, 9, 13, 13, 17, 7, 17 and 9
    /// percent. While firstLuckyWheel is 1, r is 92..100, so the result is always the last sector,
    /// which Bonus pays as three bonusAxe.
    /// </summary>
    public float RandomBonus() {
        int r = UnityEngine.Random.Range(1, 101);
        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 1) r = UnityEngine.Random.Range(92, 101);
        // This band straddles zero; a negative result ends as an angle near 360, which Bonus
        // counts in its first branch.
        if (r <= 15) return UnityEngine.Random.Range(-22.5f, 22.5f);
        if (r <= 24) return UnityEngine.Random.Range(22.5f, 67.5f);
        if (r <= 37) return UnityEngine.Random.Range(67.5f, 112.5f);
        if (r <= 50) return UnityEngine.Random.Range(112.5f, 157.5f);
        if (r <= 67) return UnityEngine.Random.Range(157.5f, 202.5f);
        if (r <= 74) return UnityEngine.Random.Range(202.5f, 247.5f);
        if (r <= 91) return UnityEngine.Random.Range(247.5f, 292.5f);
        return UnityEngine.Random.Range(292.5f, 337.5f);
    }

    /// <summary>
    /// eulerAngles.z lies in 0..360, so the eight ranges cover every angle; typeWon 0, 1 and 2
    /// match the bonusAxe, bonusMove and bonusRandom counters, and countWon is the amount added.
    /// </summary>
    public void Bonus() {
        float angle = 0f;
        angle = transform.rotation.eulerAngles.z;

        if (angle < 22.5f || angle >= 337.5f) {
            PlayerPrefs.SetInt("bonusRandom", PlayerPrefs.GetInt("bonusRandom") + 1);
            countWon = 1;
            typeWon = 2;
        } else if (angle < 67.5f) {
            PlayerPrefs.SetInt("bonusMove", PlayerPrefs.GetInt("bonusMove") + 3);
            countWon = 3;
            typeWon = 1;
        } else if (angle < 112.5f) {
            PlayerPrefs.SetInt("bonusAxe", PlayerPrefs.GetInt("bonusAxe") + 1);
            countWon = 1;
            typeWon = 0;
        } else if (angle < 157.5f) {
            PlayerPrefs.SetInt("bonusRandom", PlayerPrefs.GetInt("bonusRandom") + 3);
            countWon = 3;
            typeWon = 2;
        } else if (angle < 202.5f) {
            PlayerPrefs.SetInt("bonusMove", PlayerPrefs.GetInt("bonusMove") + 1);
            countWon = 1;
            typeWon = 1;
        } else if (angle < 247.5f) {
            PlayerPrefs.SetInt("bonusAxe", PlayerPrefs.GetInt("bonusAxe") + 2);
            countWon = 2;
            typeWon = 0;
        } else if (angle < 292.5f) {
            PlayerPrefs.SetInt("bonusMove", PlayerPrefs.GetInt("bonusMove") + 2);
            countWon = 2;
            typeWon = 1;
        } else if (angle < 337.5f) {
            PlayerPrefs.SetInt("bonusAxe", PlayerPrefs.GetInt("bonusAxe") + 3);
            countWon = 3;
            typeWon = 0;
        }
    }

    public int GetCountWon() { return countWon; }

    public int GetTypeWon() { return typeWon; }

    private void playAudio(AudioClip _clip) {
        // A stored music value of 0, the default when unset, lets the clip play; any other value
        // mutes wheel sounds.
        if (PlayerPrefs.GetInt("music") != 0) return;
        _audioSource.clip = _clip;
        _audioSource.Play();
    }

    public void PlayEnterSound() {
        playAudio(_acWheelEnter);
    }
}
