using UnityEngine;

/// <summary>
/// Holds one QueueInfo for each QueueType member: customers, capacity and length.
/// </summary>
public struct QueueData
{
    public QueueInfo customersInfo;
    public QueueInfo capacityInfo;
    public QueueInfo lengthInfo;
}

public struct RewardData
{
    public string iconName;
    public string iconDes;
}

/// <summary>
/// Data for one floating tip shown for totalTime.
/// </summary>
public struct UITip
{
    public Vector3 spawnPos;
    public Vector3 refitPos;
    public string iconDes;
    public float totalTime;
    public string imgName;
}

/// <summary>
/// A customer's place on its path, copied to the view each frame.
/// </summary>
public struct CustomerData
{
    public Vector3 position;
    public Quaternion rotation;
}
