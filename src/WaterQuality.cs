/*
 * Water quality levels, numbered so that higher values mean higher quality.
 */
using UnityEngine;


public enum WaterQuality
{
    High = 2,
    Medium = 1,
    Low = 0
}
