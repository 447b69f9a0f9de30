using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using HANDLE = System.IntPtr;
using Microsoft.Win32.SafeHandles;

/// <summary>
/// Implements the WinUsb API wrapper for managing a device.
/// </summary>
[SuppressMessage("StyleCop.CSharp.NamingRules", "SA1306:Field names should begin with lower-case letter", Justification = "Matching Windows API.")]
[SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:Field names should not contain underscore", Justification = "Matching Windows API.")]
[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:Fields should be private", Justification = "Matching Windows API.")]
[SuppressMessage(category: "StyleCop.CSharp.ReadabilityRules", checkId: "SA1625", Justification = "Documentation is available on MSDN.")]
[SuppressMessage(category: "StyleCop.CSharp.LayoutRules", checkId: "SA1502:Element should not be on a single line", Justification = "Preserve original formatting.")]
[SuppressMessage(category: "StyleCop.CSharp.LayoutRules", checkId: "SA1516:Elements should be separated by blank line", Justification = "Preserve original formatting.")]
// ReSharper disable InconsistentNaming
// ReSharper disable FieldCanBeMadeReadOnly.Local
// ReSharper disable UnassignedField.Local
[SuppressMessage(category: "StyleCop.CSharp.NamingRules",
    checkId: "SA1307:Accessible fields should begin with upper-case letter",
    Justification = "Matching API.")]
sealed class WinUsbDevice
    : IDisposable
{
    private const uint GenericRead = 0x80000000;
    private const uint GenericWrite = 0x40000000;
    private const int FileShareRead = 1;
    private const int FileShareWrite = 2;
    private const int OpenExisting = 3;
    private const int FileAttributeNormal = 0x80;
    private const int FileFlagOverlapped = 0x40000000;
    private const int ErrorIoPending = 997;
    private const byte DeviceDescriptorType = 1;
    private const byte StringDescriptorType = 3;

    private bool disposed;

    private SafeFileHandle _deviceHandle;

    private IntPtr _deviceHandleDangerous = IntPtr.Zero;

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct SetupPacket
    {
        public byte RequestType;
        public byte Request;
        public ushort Value;
        public ushort Index;
        public ushort Length;
    };

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern unsafe bool WinUsb_ControlTransfer(
        HANDLE _winUsbHandle,
        SetupPacket _setupPacket,
        byte[] _buffer,
        UInt32 _bufferLength,
        ref UInt32 _lengthTransferred,
        NativeOverlapped* _overlapped);

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern unsafe bool WinUsb_ControlTransfer(
        HANDLE _winUsbHandle,
        SetupPacket _setupPacket,
        byte[] _buffer,
        UInt32 _bufferLength,
        ref UInt32 _lengthTransferred,
        IntPtr _overlapped);

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_Free(
                            IntPtr InterfaceHandle
                        );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_Initialize(
                            SafeFileHandle DeviceHandle,
                            ref IntPtr InterfaceHandle
                        );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_QueryDeviceInformation(
                            IntPtr InterfaceHandle,
                            UInt32 InformationType,
                            ref UInt32 BufferLength,
                            out byte Buffer
                        );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_QueryInterfaceSettings(
                            IntPtr InterfaceHandle,
                            byte AlternateInterfaceNumber,
                            out InterfaceSettings UsbAltInterfaceDescriptor
                        );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_QueryPipe(
                            IntPtr InterfaceHandle,
                            byte AlternateInterfaceNumber,
                            byte PipeIndex,
                            out EndpointInfo PipeInformation
                        );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern unsafe bool WinUsb_ReadPipe(
                            IntPtr InterfaceHandle,
                            byte PipeID,
                            byte* pBuffer,
                            uint BufferLength,
                            out uint LengthTransferred,
                            IntPtr Overlapped
                        );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern unsafe bool WinUsb_ReadPipe(
                            IntPtr InterfaceHandle,
                            byte PipeID,
                            byte* pBuffer,
                            uint BufferLength,
                            out uint LengthTransferred,
                            NativeOverlapped* Overlapped
                           );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_AbortPipe(
                            IntPtr InterfaceHandle,
                            byte PipeID
                        );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_SetPipePolicy(
        IntPtr InterfaceHandle,
        byte PipeID,
        uint PolicyType,
        uint ValueLength,
        ref byte Value);

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_GetPipePolicy(
        IntPtr InterfaceHandle,
        byte PipeID,
        uint PolicyType,
        ref uint ValueLength,
        out byte Value);

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_SetPipePolicy(
        IntPtr InterfaceHandle,
        byte PipeID,
        uint PolicyType,
        uint ValueLength,
        ref uint Value);

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_GetPipePolicy(
        IntPtr InterfaceHandle,
        byte PipeID,
        uint PolicyType,
        ref uint ValueLength,
        out uint Value);

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern unsafe bool WinUsb_WritePipe(
                            IntPtr InterfaceHandle,
                            byte PipeID,
                            byte* pBuffer,
                            uint BufferLength,
                            out uint LengthTransferred,
                            IntPtr Overlapped
                        );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern unsafe bool WinUsb_WritePipe(
                            IntPtr InterfaceHandle,
                            byte PipeID,
                            byte* pBuffer,
                            uint BufferLength,
                            out uint LengthTransferred,
                            NativeOverlapped* Overlapped
                        );

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool CancelIo(
        IntPtr hFile);

    [DllImport ("kernel32.dll", SetLastError = true)]
    private static extern unsafe bool CancelIoEx(
        IntPtr hFile,
        NativeOverlapped* lpOverlapped);

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_FlushPipe(
        IntPtr InterfaceHandle,
        byte PipeID);

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_GetDescriptor(
                            IntPtr InterfaceHandle,
                            byte DescriptorType,
                            byte Index,
                            ushort LanguageID,
                            byte[] Buffer,
                            uint BufferLength,
                            out uint LengthTransferred
                        );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_GetDescriptor(
                            IntPtr InterfaceHandle,
                            byte DescriptorType,
                            byte Index,
                            ushort LanguageID,
                            out DeviceDescriptor Buffer,
                            uint BufferLength,
                            out uint LengthTransferred
                        );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_GetDescriptor(
                            IntPtr InterfaceHandle,
                            byte DescriptorType,
                            byte Index,
                            ushort LanguageID,
                            out UsbDescriptor Buffer,
                            uint BufferLength,
                            out uint LengthTransferred
                        );

    [DllImport("winusb.dll", SetLastError = true)]
    private static extern bool WinUsb_GetAssociatedInterface(
                            IntPtr InterfaceHandle,
                            byte AssociatedInterfaceIndex,
                            out IntPtr AssociatedInterfaceHandle
                        );

    /// <summary>
    /// Handles for the associated interfaces; index 0 here is interface number 1, because interface
    /// 0 is the main handle.
    /// </summary>
    private HANDLE[] _additionalInterfaces = null;

    // Make sure the device is closed.
    public void Dispose()
    {
        ReleaseHandles(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Safe to call more than once; only the first call releases anything.
    /// </summary>
    protected void ReleaseHandles(bool disposing)
    {
        if (disposed)
            return;

        if (disposing)
        {
            if (_deviceHandle != null && !_deviceHandle.IsInvalid)
                _deviceHandle.Dispose();
            _deviceHandle = null;
        }
        // The WinUSB handles are freed whether or not managed disposal is requested, while the
        // file handle is disposed only when disposing.
        CloseHandle();
        disposed = true;
    }

    private void CloseHandle()
    {
        // Free additional handles
        if (_additionalInterfaces != null)
        {
            for (int i = 0; i < _additionalInterfaces.Length; i++)
                WinUsb_Free(_additionalInterfaces[i]);
            _additionalInterfaces = null;
        }
        // Free main handle
        if (_deviceHandleDangerous != IntPtr.Zero)
            WinUsb_Free(_deviceHandleDangerous);
        _deviceHandleDangerous = IntPtr.Zero;
    }

    public DeviceDescriptor GetDeviceDescriptor()
    {
        uint length = (uint)Marshal.SizeOf(typeof(DeviceDescriptor));
        if (!WinUsb_GetDescriptor(_deviceHandleDangerous, DeviceDescriptorType, 0, 0, out DeviceDescriptor deviceDescriptor, length, out uint transferred))
            throw NativeCallException.FromLastError("WinUsb_GetDescriptor failed");
        // A short transfer would leave part of the returned descriptor unfilled, so it is treated
        // as an error.
        if (transferred != length)
            throw NativeCallException.FromLastError("Device descriptor transfer length mismatch");
        return deviceDescriptor;
    }

    /// <summary>
    /// Retrieve a string descriptor for the device.
    /// </summary>
    private int GetStringDescriptor(byte index, ushort languageId, byte[] buffer)
    {
        if (!WinUsb_GetDescriptor(_deviceHandleDangerous, StringDescriptorType, index, languageId, buffer, (uint)buffer.Length, out uint transferred))
            throw NativeCallException.FromLastError("WinUsb_GetDescriptor(0x" + index.ToString() + ") failed");
        // A zero-byte success would leave buffer[0] unset, so it is rejected before the length
        // byte is read.
        if (transferred == 0)
            throw new NativeCallException("String descriptor reported zero bytes on success");
        // The first byte of a string descriptor is its total length; it must match what was
        // actually transferred.
        byte reportedLength = buffer[0];
        if (reportedLength != transferred)
            throw new NativeCallException("Device descriptor transfer length mismatch");
        return reportedLength;
    }

    public ushort[] GetLanguageIds()
    {
        // A buffer of 256 bytes is capable of storing all StringDescriptors supported by a USB device. Refer http://msdn.microsoft.com/en-us/library/ie/dn264900.aspx
        byte[] buffer = new byte[256];
        // String descriptor 0 holds the language table; the 2-byte header is dropped and the rest
        // must be whole 16-bit IDs, e.g. 6 bytes give two IDs.
        int length = GetStringDescriptor(0, 0, buffer) - 2;
        if (length < 0 || (length % 2) != 0)
            throw new NativeCallException("Invalid length for language ID table");

        ushort[] languageIds = new ushort[length / 2];
        Buffer.BlockCopy(buffer, 2, languageIds, 0, length);
        return languageIds;
    }

    public string GetString(byte index, ushort languageId)
    {
        // A buffer of 256 bytes is capable of storing all StringDescriptors supported by a USB device. Refer http://msdn.microsoft.com/en-us/library/ie/dn264900.aspx
        byte[] buffer = new byte[256];
        // Subtracts the length and type bytes, leaving UTF-16 character data.
        int reportedLength = GetStringDescriptor(index, languageId, buffer) - 2;
        if (reportedLength < 0)
            return null;
        return new string(Encoding.Unicode.GetChars(buffer, 2, reportedLength));
    }

    public int SendControl(byte requestType, byte request, ushort value, ushort index, ushort length, byte[] buffer)
    {
        SetupPacket setupPacket;

        setupPacket.RequestType = requestType;
        setupPacket.Request = request;
        setupPacket.Value = value;
        setupPacket.Index = index;
        setupPacket.Length = length;

        uint transferred = 0;
        // Runs synchronously because no overlapped structure is passed; buffer must hold at least
        // length bytes.
        if (!WinUsb_ControlTransfer(_deviceHandleDangerous, setupPacket, buffer, length, ref transferred, IntPtr.Zero))
            throw NativeCallException.FromLastError("ControlTransfer failed");

        return (Int32)transferred;
    }

    public void Open(string devicePath)
    {
        try
        {
            // Opened overlapped so the handle can be bound to the thread pool for the async
            // transfers.
            var handle = NativeMethods.CreateFile(
                    devicePath,
                    GenericWrite | GenericRead,
                    FileShareWrite | FileShareRead,
                    IntPtr.Zero,
                    OpenExisting,
                    FileFlagOverlapped | FileAttributeNormal,
                    0);
            if (handle.IsInvalid)
                throw NativeCallException.FromLastError("Open device failed");
            _deviceHandle = handle;
            Initialize();
        }
        catch (Exception)
        {
            // Exception might be raised in between handle creation and success of Initialize()
            if (_deviceHandle != null)
            {
                _deviceHandle.Dispose();
                _deviceHandle = null;
            }
            // Frees any WinUSB handles already obtained, so a failed open leaves no interface
            // handles behind.
            CloseHandle();
            throw;
        }
    }

    private IntPtr ResolveHandle(int interfaceNumber)
    {
        if (interfaceNumber == 0)
            return _deviceHandleDangerous;
        // Interface numbers above the associated count throw an index error; use GetInterfaceCount
        // for the valid range.
        return _additionalInterfaces[interfaceNumber - 1];
    }

    public int GetInterfaceCount()
    {
        if (_additionalInterfaces != null)
            return 1 + _additionalInterfaces.Length;
        return 1;
    }

    public void GetPipes(int interfaceNumber, out InterfaceSettings interfaceSettings, out EndpointInfo[] pipes)
    {
        List<EndpointInfo> pipeList = new List<EndpointInfo>();
        if (!WinUsb_QueryInterfaceSettings(ResolveHandle(interfaceNumber), 0, out interfaceSettings))
            throw NativeCallException.FromLastError(StringResolver.GetString(-1079747725));

        HANDLE handle = ResolveHandle(interfaceNumber);
        for (byte pipeIndex = 0; pipeIndex < interfaceSettings.Byte4; pipeIndex++)
        {
            EndpointInfo pipeInfo;
            bool success = WinUsb_QueryPipe(handle, 0, pipeIndex, out pipeInfo);
            // The entry is added before the failure check, but the list is discarded when the
            // exception is thrown.
            pipeList.Add(pipeInfo);
            if (!success)
                throw NativeCallException.FromLastError(StringResolver.GetString(-1079747781));
        }
        pipes = pipeList.ToArray();
    }

    private void Initialize()
    {
        if (!WinUsb_Initialize(_deviceHandle, ref _deviceHandleDangerous))
            throw NativeCallException.FromLastError("Initialize failed");

        //
        // Get associated interfaces. OK to fail if the device only has one interface
        // http://msdn.microsoft.com/en-us/library/windows/hardware/ff549503(v=vs.85).aspx

        List<IntPtr> associatedInterfaceHandles = new List<IntPtr>();

        byte interfaceIndex = 0;
        try
        {
            while (true)
            {
                IntPtr associatedInterfaceHandle = IntPtr.Zero;
                if (!WinUsb_GetAssociatedInterface(_deviceHandleDangerous, interfaceIndex, out associatedInterfaceHandle))
                {
                    int lastError = Marshal.GetLastWin32Error();
                    // ERROR_NO_MORE_ITEMS ends the enumeration normally; any other error aborts
                    // the open.
                    if (lastError == 259)
                    {
                        // End of interface (ERROR_NO_MORE_ITEMS)
                        break;
                    }
                    throw NativeCallException.FromLastError("Encountered other error when getting associated interfaces");
                }
                associatedInterfaceHandles.Add(associatedInterfaceHandle);

                interfaceIndex++;
            }
        }
        finally
        {
            // Kept even on failure so the handles gathered so far are still freed by CloseHandle.
            _additionalInterfaces = associatedInterfaceHandles.ToArray();
        }

        // Required so overlapped completions on this handle are delivered to the
        // IOCompletionCallback.
        ThreadPool.BindHandle(_deviceHandle);
    }

    private unsafe void CheckIoCallReturn(bool returnValue, string errorMessage, NativeOverlapped* overlapped, AsyncResult asyncResult, int transferred)
    {
        if (!returnValue)
        {
            int lastError = Marshal.GetLastWin32Error();
            // Pending I/O keeps the overlapped alive; the completion callback frees it later.
            if (lastError != ErrorIoPending)
            {
                // IO call failed
                Overlapped.Unpack(overlapped);
                // On immediate failure no completion is queued, so the overlapped must be freed
                // here or it leaks with the pinned buffer.
                Overlapped.Free(overlapped);
                throw NativeCallException.FromLastError(errorMessage);
            }
        }
        else
        {
            // IO call return true, indicates successful transfer for blocking / synchronous IO
            Overlapped.Unpack(overlapped);
            Overlapped.Free(overlapped);
            // Completed synchronously; the arguments mark it synchronous and not from a callback.
            asyncResult.Complete(true, null, transferred, false);
        }
    }

    public unsafe void ControlTransferAsync(byte requestType, byte request, ushort value, ushort index, ushort length, byte[] buffer, AsyncResult asyncResult)
    {
        uint transferred = 0;
        SetupPacket setupPacket;

        setupPacket.RequestType = requestType;
        setupPacket.Request = request;
        setupPacket.Value = value;
        setupPacket.Index = index;
        setupPacket.Length = length;

        Overlapped overlapped = new Overlapped();
        overlapped.AsyncResult = asyncResult;
        NativeOverlapped* nativeOverlapped = null;
        // Packing pins the buffer until the overlapped is freed, so the native call can write into
        // it.
        nativeOverlapped = overlapped.Pack(new IOCompletionCallback(OnControlTransferComplete), buffer);
        bool success = WinUsb_ControlTransfer(_deviceHandleDangerous, setupPacket, buffer, length, ref transferred, nativeOverlapped);
        CheckIoCallReturn(success, StringResolver.GetString(-1079748221), nativeOverlapped, asyncResult, (int)transferred);
    }

    private unsafe void OnControlTransferComplete(uint errorCode, uint numBytes, NativeOverlapped* nativeOverlapped)
    {
        try
        {
            Exception error = null;
            if (errorCode != 0)
                error = NativeCallException.FromErrorCode(StringResolver.GetString(-1079748282), (int)errorCode);

            AsyncResult result = (AsyncResult)Overlapped.Unpack(nativeOverlapped).AsyncResult;
            Overlapped.Free(nativeOverlapped);
            // Cleared so the finally block does not free the structure a second time.
            nativeOverlapped = null;
            result.Complete(false, error, (int)numBytes, true);
        }
        finally
        {
            // Frees the overlapped only if an exception came before it was freed above.
            if (nativeOverlapped != null)
            {
                Overlapped.Unpack(nativeOverlapped);
                Overlapped.Free(nativeOverlapped);
            }
        }
    }

    /// <summary>
    /// Synchronous bulk transfers: no overlapped structure is passed, so each call returns when the
    /// transfer ends or the pipe's timeout policy expires.
    /// </summary>
    public unsafe int ReadPipe(int interfaceNumber, byte pipeId, byte[] buffer, int offset, int length)
    {
        uint transferred;
        fixed (byte* data = buffer)
        {
            if (!WinUsb_ReadPipe(ResolveHandle(interfaceNumber), pipeId, data + offset, (uint)length, out transferred, IntPtr.Zero))
                throw NativeCallException.FromLastError("ReadPipe failed");
        }
        return (int)transferred;
    }

    public unsafe void WritePipe(int interfaceNumber, byte pipeId, byte[] buffer, int offset, int length)
    {
        uint transferred;
        fixed (byte* data = buffer)
        {
            if (!WinUsb_WritePipe(ResolveHandle(interfaceNumber), pipeId, data + offset, (uint)length, out transferred, IntPtr.Zero))
                throw NativeCallException.FromLastError("WritePipe failed");
        }
    }

    public void AbortPipe(int interfaceNumber, byte pipeId)
    {
        HANDLE handle = ResolveHandle(interfaceNumber);
        if (!WinUsb_AbortPipe(handle, pipeId))
            throw NativeCallException.FromLastError("AbortPipe failed");
    }

    public void FlushPipe(int interfaceNumber, byte pipeId)
    {
        HANDLE handle = ResolveHandle(interfaceNumber);
        if (!WinUsb_FlushPipe(handle, pipeId))
            throw NativeCallException.FromLastError("FlushPipe failed");
    }

    public void SetPipePolicy(int interfaceNumber, byte pipeId, PipePolicyKind policyType, bool value)
    {
        // This policy overload passes a one-byte value, so the flag is converted to 0 or 1.
        byte value2 = value ? (byte)1 : (byte)0;
        if (!WinUsb_SetPipePolicy(ResolveHandle(interfaceNumber), pipeId, (uint)policyType, 1, ref value2))
            throw NativeCallException.FromLastError("SetPipePolicy failed");
    }

    public void SetPipePolicy(int interfaceNumber, byte pipeId, PipePolicyKind policyType, uint value)
    {
        if (!WinUsb_SetPipePolicy(ResolveHandle(interfaceNumber), pipeId, (uint)policyType, 4, ref value))
            throw NativeCallException.FromLastError("SetPipePolicy failed");
    }

    public bool GetPipePolicyFlag(int interfaceNumber, byte pipeId, PipePolicyKind policyType)
    {
        uint length = 1;
        byte value;
        // A size other than one byte means the policy is not a flag, so it is treated as a
        // failure.
        if (!WinUsb_GetPipePolicy(ResolveHandle(interfaceNumber), pipeId, (uint)policyType, ref length, out value) || length != 1)
            throw NativeCallException.FromLastError("GetPipePolicy failed");

        return value != 0;
    }

    public uint GetPipePolicyValue(int interfaceNumber, byte pipeId, PipePolicyKind policyType)
    {
        uint length = 4;
        uint value;
        if (!WinUsb_GetPipePolicy(ResolveHandle(interfaceNumber), pipeId, (uint)policyType, ref length, out value) || length != 4)
            throw NativeCallException.FromLastError("GetPipePolicy failed");

        return value;
    }

    public byte GetDeviceSpeed()
    {
        if (_deviceHandleDangerous == IntPtr.Zero)
            return 0; // Return empty/unknown value if device handle is not available

        uint length = 1;
        byte value;
        // Information type 1 is queried into one byte; any other returned size is an error.
        if (!WinUsb_QueryDeviceInformation(_deviceHandleDangerous, 1, ref length, out value) || length != 1)
            throw NativeCallException.FromLastError("QueryDeviceInformation failed");

        return value;
    }
}
