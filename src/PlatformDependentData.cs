using System;

// Base of the per-platform settings (iOSPlatformData).
[Serializable]
public class PlatformDependentData
{
}
