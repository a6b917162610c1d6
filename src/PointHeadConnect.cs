/*
 * Component holding one Transform reference, point, assignable in the Inspector.
 */
using UnityEngine;

public class PointHeadConnect : MonoBehaviour {
    public Transform point;
}
