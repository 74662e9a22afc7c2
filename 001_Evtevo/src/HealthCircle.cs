/*
 * Serializable group of the UI widgets for one health segment as HealthbarNew uses them: parent
 * object, fill circle, empty-state dot and full-state glow.
 */
using System;
using UnityEngine;

[Serializable]
public class HealthCircle
{
    [SerializeField]
    public GameObject Parent;

    [SerializeField]
    public UIWidget Circle;

    [SerializeField]
    public UIWidget Dot;

    [SerializeField]
    public UIWidget Glow;
}
