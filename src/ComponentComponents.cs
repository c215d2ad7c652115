/*
 * Serializable holder pairing a sprite GameObject with a sprite name string.
 */
using UnityEngine;
using System;

[Serializable()]
public class ComponentComponents
{
    public GameObject _goSprite;
    public string _sSpriteName = string.Empty;

    public ComponentComponents()
    {

    }
}
