/*
 * Support levels rising from unsupported through obsolete to supported, with zero meaning
 * undefined.
 */
using System;

namespace Com.Braroren.VersioningLibrary
{
    public enum ValidityState
    {
        Undefined = 0,
        Unsupported = 1,
        Obsolete = 2,
        Supported = 3,
    }
}
