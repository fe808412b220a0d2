/*
 * Holds a public kill target that defaults to one.
 */
using UnityEngine;

public class Level : MonoBehaviour {
    public int TargetKills = 1;
}
