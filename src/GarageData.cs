/*
 * Serializable pair of ids: the tank shown in the garage and the tank played.
 */
using System;

[Serializable]
public class GarageData
{
    public string selectedGarageTankId;
    public string selectedPlayTankId;
}
