/*
 * Serializable PlatformDependentData subclass that adds two strings, appleId and iOSTeamId.
 */
using UnityEngine;
using System;

#pragma warning disable

[Serializable]
public class iOSPlatformData : PlatformDependentData
{
 
    public string appleId;
    

    public string iOSTeamId;  
}
