using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The organ showing in the face analysis: its model (null when there is none), the model's
/// animator, and the face regions that shine meanwhile.
/// </summary>
public class OrganGameObject
{
    public GameObject organObj;
    public Animator animator;
    public List<UIPropWidget> uiProps;
}
