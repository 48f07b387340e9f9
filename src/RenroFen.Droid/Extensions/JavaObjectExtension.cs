/*
 * Disposes a Java-bound object only when the reference is non-null and its native handle is still
 * nonzero.
 */
using System;
using Android.Runtime;

namespace RenroFen.Droid.Extensions
{
    public static class JavaObjectExtension
    {
        public static void SafeDispose(this IJavaObject javaObject)
        {
            if (javaObject != null && javaObject.Handle != IntPtr.Zero)
                javaObject.Dispose();
        }
    }
}
