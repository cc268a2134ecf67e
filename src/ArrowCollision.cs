using System;
using UnityEngine;

/// <summary>
/// Sits on the ground and on each bonus zone and reports its bonus when the arrow hits it.
/// </summary>
public class ArrowCollision : MonoBehaviour
{
    // 1 for plain ground, more for the zones farther on.
    public int hitBonus = 1;
    public static Action<int> ArrowHitEvent;

    private void OnCollisionEnter()
    {
        ArrowHitEvent(hitBonus);
    }
}
