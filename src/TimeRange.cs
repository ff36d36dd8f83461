/*
 * Serializable start/end tick pair with an inclusive membership test.
 */
using UnityEngine;


[System.Serializable]
public class TimeRange
{
    [SerializeField]
    private long starTime;
    [SerializeField]
    private long endTime;

    public long StarTime { get => starTime; set => starTime = value; }
    public long EndTime { get => endTime; set => endTime = value; }

    public bool IsBetweenRange(long time)
    {
        // Both bounds are inclusive; when starTime is after endTime, no value matches.
        return (time >= starTime) && (time <= endTime);
    }
}
