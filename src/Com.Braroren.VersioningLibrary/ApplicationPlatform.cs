/*
 * Bit-flag platforms, so one value can combine several, e.g. Android|Web = 9.
 */
using System;

namespace Com.Braroren.VersioningLibrary
{
    [Flags]
    public enum ApplicationPlatform
    {
        Undefined = 0,
        Android = 1,
        IOS = 2,
        Windows = 4,
        Web = 8
    }
}
