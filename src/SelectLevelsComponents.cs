/*
 * Holds the references for a level-selection screen: buttons, containers, label and the prefabs
 * for levels, arrows and sets. It is serializable so they can be assigned in the Unity inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

[Serializable]
public class SelectLevelsComponents
{
    public GameObject _goBtnBack;
    public GameObject _goUnvCenter;
    public GameObject _goContent;
    public GameObject _goBtnLevelPrefab;
    public GameObject _goLevelUI;
    public GameObject _goSets;
    public GameObject _goLeftArrowPrefab;
    public GameObject _goRightArrowPrefab;
    public GameObject _goSetPrefab;
    public GameObject _goLabel;
    public GameObject _goButtons;
    public GameObject[] _goBtnLevels;
}
