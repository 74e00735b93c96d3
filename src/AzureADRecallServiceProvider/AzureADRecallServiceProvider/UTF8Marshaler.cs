/*
 * Memory comes from the COM task allocator, so the FreeCoTaskMem in CleanUpNativeData matches the
 * StringToCoTaskMemUTF8 allocation; MarshalNativeToManaged only copies the UTF-8 text back and
 * does not free the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Pelvevel.Messaging.RecallService
{
    /// <summary>
    /// Passes a string to native code as NUL-terminated UTF-8 and frees it after the call.
    /// </summary>
    public class UTF8Marshaler : ICustomMarshaler
    {
        /// <summary>
        /// One stateless instance serves every parameter, and GetInstance ignores the cookie.
        /// </summary>
        private static readonly UTF8Marshaler instance = new UTF8Marshaler();

        public static ICustomMarshaler GetInstance(string cookie)
        {
            return instance;
        }

        public IntPtr MarshalManagedToNative(object managedObj)
        {
            return Marshal.StringToCoTaskMemUTF8((string)managedObj);
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return Marshal.PtrToStringUTF8(pNativeData);
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            Marshal.FreeCoTaskMem(pNativeData);
        }

        public void CleanUpManagedData(object managedObj)
        {
        }

        public int GetNativeDataSize()
        {
            // -1 means no fixed native size, since strings vary in length.
            return -1;
        }
    }
}
