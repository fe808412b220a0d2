// Stand-in for the rewarded-video ad service, which can't be had here: no video is shown, and
// every video counts as watched to the end.
using System;
using UnityEngine;

public class ADManager : MonoBehaviour
{
    public static ADManager _instance;

    void Awake()
    {
        _instance = this;
    }

    public void showVideo(Action onRewarded, Action onFailed)
    {
        onRewarded();
    }
}
