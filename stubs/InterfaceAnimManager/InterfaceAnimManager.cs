// Plain stand-in for the InterfaceAnimManager UI animation asset: nothing is animated, so an appear or
// disappear finishes at once and its callback runs.
using System;
using UnityEngine;

public class InterfaceAnimManager : MonoBehaviour
{
    public void UpdateAnimClips()
    {
    }

    public void startAppear(bool instant, Action done = null)
    {
        done?.Invoke();
    }

    public void startDisappear(bool instant, Action done = null)
    {
        done?.Invoke();
    }
}
