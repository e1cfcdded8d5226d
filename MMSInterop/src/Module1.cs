/*
 * Module1 gathers the native helpers of a 32-bit mixed-mode library. It binds Win32, C runtime and
 * C++ library entry points, then uses them to implement object methods for serial ports, queues,
 * mutexes, semaphores, threads, strings, files, CRCs, a sentence parser and ZModem transfer
 * set-up. Each object arrives as a raw pointer, and every field is read or written at a fixed byte
 * offset, with pointers stored as 32-bit ints, so the offsets must stay in step with the native
 * layouts. The serial methods share a last-error field at +4 and a handle at +8, which open sets
 * and close clears. The last part runs module start-up and shutdown: a reference-counted lock
 * guards an encoded list of exit functions, and DomainUnload runs the exit callbacks only once.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;

[assembly: InternalsVisibleTo("MyVScan.Tests")]

internal partial class Module1 {
	/// <summary>
	/// Start-up progress marker, put back to its default by ResetVtablesProgress.
	/// FixedAddressValueType keeps each of these statics at one fixed address.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress vtablesProgress;

	/// <summary>
	/// DomainUnload sets this to 1 with Interlocked.Exchange, so only the first unload runs the
	/// exit callbacks. ResetUninitialized puts it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitialized;

	/// <summary>
	/// Progress marker cleared by ResetNativeProgress.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress nativeProgress;

	/// <summary>
	/// DomainUnload does nothing while this is 0. ResetInitialized clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int initialized;

	/// <summary>
	/// Progress marker cleared by ResetPerProcessProgress.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress perProcessProgress;

	/// <summary>
	/// Cleared by ResetDefaultDomainEntered.
	/// </summary>
	[FixedAddressValueType]
	internal static bool defaultDomainEntered;

	/// <summary>
	/// Progress marker cleared by ResetPerAppDomainProgress.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress perAppDomainProgress;

	/// <summary>
	/// End of the app-domain exit-function list, kept in EncodePointer form. Decode it before any
	/// use, as _atexit_helper does for its list pointers.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw GCHandle value for the lock object. GetLockHandle turns it back into a GCHandle, and
	/// null means there is no handle.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* lockHandle;

	/// <summary>
	/// Number of InitializeLock calls not yet matched by UninitializeLock. It restarts at 0 each
	/// time AddLockReference creates a new lock object.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockRefCount;

	/// <summary>
	/// Capacity of the app-domain exit list, counted in 4-byte entries rather than bytes.
	/// _initatexit_app_domain sets 32 for its 128-byte block.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Start of the app-domain exit-function list, also kept in EncodePointer form.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// DecodePointer reverses EncodePointer. The exit-list pointers are stored encoded, so every
	/// read passes through this function and every write through EncodePointer.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	public static extern unsafe void* DecodePointer(void* _Ptr);

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* EncodePointer(void* _Ptr);

	/// <summary>
	/// Sleep blocks the calling thread. MeSerialSendBreak uses it to hold the line break for 100
	/// ms.
	/// </summary>
	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint milliseconds);

	/// <summary>
	/// These allocation routines have MethodImplOptions.Unmanaged and no DllImport. Blocks from
	/// malloc go back through free, as in MeStringGrow; objects from new go back through the sized
	/// delete.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void free(void* memory);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* malloc(uint size);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void free(void* memory, uint size);

	/// <summary>
	/// Callers of the sized delete pass the exact object size, for example 12 bytes for a queue
	/// node and 8 bytes for a facet node.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* memory, uint size);

	/// <summary>
	/// _localtime64 returns a pointer to tm storage owned by the runtime. The localtime wrapper
	/// below passes that pointer through unchanged.
	/// </summary>
	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe tm* _localtime64(long* time);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long _time64(long* time);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int atoi(sbyte* text);

	/// <summary>
	/// Imports from msvcp140 with ThisCall take the C++ object pointer as their first parameter; it
	/// becomes the member function's this.
	/// </summary>
	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte iosFill(std.basic_ios* ios);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_streambuf* iosRdbuf(std.basic_ios* ios);

	/// <summary>
	/// The reraise flag is marshalled as a one-byte bool (U1), so that it matches the size of a C++
	/// bool.
	/// </summary>
	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void iosSetstate(std.basic_ios* ios, int state, [MarshalAs(UnmanagedType.U1)] bool reraise);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long streambufSputn(std.basic_streambuf* buffer, sbyte* data, long count);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ostream* ostreamFlush(std.basic_ostream* stream);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ostreamOsfx(std.basic_ostream* stream);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ostream* iosTie(std.basic_ios* ios);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(uint size);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	[DllImport("vcruntime140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __std_exception_destroy(__std_exception_data* data);

	[DllImport("vcruntime140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __std_exception_copy(__std_exception_data* source, __std_exception_data* destination);

	/// <summary>
	/// Raises a native C++ exception described by the throwInfo block.
	/// </summary>
	[DllImport("vcruntime140", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _CxxThrowException(void* exception, _s__ThrowInfo* throwInfo);

	/// <summary>
	/// The bool result is marshalled as one byte (U1), like the other C++ bool members bound here.
	/// </summary>
	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool iosGood(std.ios_base* ios);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool uncaughtException();

	[DllImport("vcruntime140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* storage, int rethrow);

	[DllImport("vcruntime140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport("vcruntime140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);

	[DllImport("vcruntime140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);

	[DllImport("vcruntime140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxExceptionFilter(void* exception, void* type, int adjectives, void* buildObject);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long iosWidth(std.ios_base* ios, long width);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int streambufSputc(std.basic_streambuf* buffer, sbyte ch);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int iosFlags(std.ios_base* ios);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long iosWidth(std.ios_base* ios);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* _itoa(int value, sbyte* buffer, int radix);

	/// <summary>
	/// MeFileRewind and MeFileReadFirstLine call fseek with offset 0 and origin 0 (SEEK_SET) to
	/// return to the start of the stream.
	/// </summary>
	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fseek(_iobuf* stream, int offset, int origin);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fsetpos(_iobuf* stream, long* position);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fgetpos(_iobuf* stream, long* position);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int feof(_iobuf* stream);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fgetc(_iobuf* stream);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint fread(void* buffer, uint size, uint count, _iobuf* stream);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fflush(_iobuf* stream);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint fwrite(void* buffer, uint size, uint count, _iobuf* stream);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fclose(_iobuf* stream);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe _iobuf* fopen(sbyte* fileName, sbyte* mode);

	/// <summary>
	/// On failure GetFileAttributesA returns 0xFFFFFFFF (INVALID_FILE_ATTRIBUTES). PathExists and
	/// IsDirectory compare the result with uint.MaxValue to detect this.
	/// </summary>
	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint GetFileAttributesA(sbyte* fileName);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.fpos* istreamTellg(std.basic_istream* stream, std.fpos* position);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_istream* istreamSeekg(std.basic_istream* stream, long offset, int origin);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_istream* istreamRead(std.basic_istream* stream, sbyte* buffer, long count);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.fpos* ostreamTellp(std.basic_ostream* stream, std.fpos* position);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ostream* ostreamSeekp(std.basic_ostream* stream, long offset, int origin);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ostream* ostreamWrite(std.basic_ostream* stream, sbyte* data, long count);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void iosClear(std.basic_ios* ios, int state, [MarshalAs(UnmanagedType.U1)] bool reraise);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_iostream* iostreamConstruct(std.basic_iostream* stream, std.basic_streambuf* buffer, int mode);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ios* iosConstruct(std.basic_ios* ios);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.locale* streambufGetloc(std.basic_streambuf* buffer, std.locale* locale);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_streambuf* streambufConstruct(std.basic_streambuf* buffer);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe _iobuf* fileOpen(sbyte* fileName, int mode, int protection);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _lock_file(_iobuf* stream);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _unlock_file(_iobuf* stream);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* streambufGndec(std.basic_streambuf* buffer);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* streambufEgptr(std.basic_streambuf* buffer);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void throwOutOfRange(sbyte* message);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int codecvtIn(std.codecvt* codecvt, _Mbstatet* state, sbyte* first1, sbyte* last1, sbyte** mid1, sbyte* first2, sbyte* last2, sbyte** mid2);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ungetc(int ch, _iobuf* stream);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void throwLengthError(sbyte* message);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* memmove(void* destination, void* source, uint count);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* streambufPptr(std.basic_streambuf* buffer);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long streambufXsgetn(std.basic_streambuf* buffer, sbyte* data, long count);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long streambufShowmanyc(std.basic_streambuf* buffer);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void streambufPbump(std.basic_streambuf* buffer, int offset);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long streambufXsputn(std.basic_streambuf* buffer, sbyte* data, long count);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long streambufInAvail(std.basic_streambuf* buffer);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void streambufGbump(std.basic_streambuf* buffer, int offset);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* streambufGptr(std.basic_streambuf* buffer);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _fseeki64(_iobuf* stream, long offset, int origin);

	/// <summary>
	/// In the MSVC runtime, setvbuf mode 0 selects full buffering and mode 4 selects no buffering.
	/// FilebufSetbuf chooses between these two.
	/// </summary>
	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int setvbuf(_iobuf* stream, sbyte* buffer, int mode, uint size);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool codecvtAlwaysNoconv(std.codecvt_base* codecvt);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std._Lockit* lockitConstruct(std._Lockit* lockit, int kind);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void lockitDestroy(std._Lockit* lockit);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint localeIdValue(std.locale.id* id);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.locale._Locimp* localeInit();

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint codecvtGetcat(std.locale.facet** facet, std.locale* locale);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void streambufDestroy(std.basic_streambuf* buffer);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void iostreamDestroy(std.basic_iostream* stream);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* streambufPbase(std.basic_streambuf* buffer);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* streambufEpptr(std.basic_streambuf* buffer);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* streambufBufferStart(std.basic_streambuf* buffer);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* streambufEback(std.basic_streambuf* buffer);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int codecvtOut(std.codecvt* codecvt, _Mbstatet* state, sbyte* first1, sbyte* last1, sbyte** mid1, sbyte* first2, sbyte* last2, sbyte** mid2);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fputc(int ch, _iobuf* stream);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int codecvtUnshift(std.codecvt* codecvt, _Mbstatet* state, sbyte* first, sbyte* last, sbyte** next);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void streambufSetg(std.basic_streambuf* buffer, sbyte* first, sbyte* next, sbyte* last);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void streambufInitPointers(std.basic_streambuf* buffer);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _get_stream_buffer_pointers(_iobuf* stream, sbyte*** basePointer, sbyte*** currentPointer, int** count);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void streambufInitPointers(std.basic_streambuf* buffer, sbyte** getFirst, sbyte** getNext, int* getCount, sbyte** putFirst, sbyte** putNext, int* putCount);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int iosRdstate(std.ios_base* ios);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool iosFail(std.ios_base* ios);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void iosDestroy(std.basic_ios* ios);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int strncmp(sbyte* first, sbyte* second, uint count);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* CreateEventW(_SECURITY_ATTRIBUTES* attributes, int manualReset, int initialState, char* name);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int toupper(int ch);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _stat64i32(sbyte* fileName, _stat64i32* status);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ferror(_iobuf* stream);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ostream* ostreamInsert(std.basic_ostream* stream, float value);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ostream* ostreamInsert(std.basic_ostream* stream, uint value);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ostream* ostreamInsert(std.basic_ostream* stream, int value);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ostream* ostreamInsert(std.basic_ostream* stream, ushort value);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ostream* ostreamInsert(std.basic_ostream* stream, short value);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_istream* istreamConstruct(std.basic_istream* stream, std.basic_streambuf* buffer, [MarshalAs(UnmanagedType.U1)] bool isStd, int virtualBase);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ostream* ostreamConstruct(std.basic_ostream* stream, std.basic_streambuf* buffer, [MarshalAs(UnmanagedType.U1)] bool isStd, int virtualBase);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ostreamDestroy(std.basic_ostream* stream);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void istreamDestroy(std.basic_istream* stream);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int istreamGet(std.basic_istream* stream);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_istream* istreamGetline(std.basic_istream* stream, sbyte* buffer, long count, sbyte delimiter);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_istream* istreamGetline(std.basic_istream* stream, sbyte* buffer, long count);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.basic_ostream* ostreamPut(std.basic_ostream* stream, sbyte ch);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* strncpy(sbyte* destination, sbyte* source, uint count);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ReleaseMutex(void* mutex);

	/// <summary>
	/// WaitForSingleObject returns 0 when the object is signalled, and a timeout of uint.MaxValue
	/// means wait forever. The mutex, semaphore and thread helpers rely on both.
	/// </summary>
	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint WaitForSingleObject(void* handle, uint milliseconds);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CloseHandle(void* handle);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* CreateMutexW(_SECURITY_ATTRIBUTES* attributes, int initialOwner, char* name);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ReleaseSemaphore(void* semaphore, int releaseCount, int* previousCount);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* CreateSemaphoreW(_SECURITY_ATTRIBUTES* attributes, int initialCount, int maximumCount, char* name);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int GetCommModemStatus(void* file, uint* modemStatus);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ClearCommBreak(void* file);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SetCommBreak(void* file);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FlushFileBuffers(void* file);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int PurgeComm(void* file, uint flags);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ClearCommError(void* file, uint* errors, _COMSTAT* status);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ReadFile(void* file, void* buffer, uint numberOfBytesToRead, uint* numberOfBytesRead, _OVERLAPPED* overlapped);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int WriteFile(void* file, void* buffer, uint numberOfBytesToWrite, uint* numberOfBytesWritten, _OVERLAPPED* overlapped);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SetCommTimeouts(void* file, _COMMTIMEOUTS* timeouts);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int GetCommTimeouts(void* file, _COMMTIMEOUTS* timeouts);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int WaitCommEvent(void* file, uint* eventMask, _OVERLAPPED* overlapped);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SetCommMask(void* file, uint eventMask);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SetCommState(void* file, _DCB* dcb);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int GetCommState(void* file, _DCB* dcb);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SetupComm(void* file, uint inQueue, uint outQueue);

	/// <summary>
	/// Must be read directly after the failing kernel32 call, before any other call can replace the
	/// thread's last-error value.
	/// </summary>
	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetLastError();

	/// <summary>
	/// CreateFileW returns INVALID_HANDLE_VALUE (-1) on failure. MeSerialCheckPort compares the
	/// handle against that value.
	/// </summary>
	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* CreateFileW(char* fileName, uint desiredAccess, uint shareMode, _SECURITY_ATTRIBUTES* attributes, uint creationDisposition, uint flagsAndAttributes, void* templateFile);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrDestroy(void* exceptionPtr);

	[DllImport("msvcp140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrCopy(void* destination, void* source);

	/// <summary>
	/// exit ends the whole process. MeStringCheckIndex and MeStringCharAt call it with status 1
	/// when an index is out of range.
	/// </summary>
	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void exit(int status);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* strrchrNative(sbyte* text, int ch);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* strstrNative(sbyte* text, sbyte* subString);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* strchrNative(sbyte* text, int ch);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int TerminateThread(void* thread, uint exitCode);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int wcsncmp(char* first, char* second, uint count);

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int atol(sbyte* text);

	[DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetTickCount();

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* _ltoa(int value, sbyte* buffer, int radix);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void abort();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[DllImport("vcruntime140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void** __current_exception_context();

	[DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	[DllImport("vcruntime140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void** __current_exception();

	[DllImport("vcruntime140", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

	/// <summary>
	/// Copies the four ints at offsets 4, 8, 12 and 16 from other into self and leaves the first
	/// four bytes of self as they were. Returns self so calls can be chained.
	/// </summary>
	internal unsafe static MtFile* MtFileAssign(MtFile* self, MtFile* other)
	{
		*(int*)((byte*)self + 4) = *(int*)((byte*)other + 4);
		*(int*)((byte*)self + 8) = *(int*)((byte*)other + 8);
		*(int*)((byte*)self + 12) = *(int*)((byte*)other + 12);
		*(int*)((byte*)self + 16) = *(int*)((byte*)other + 16);
		return self;
	}

	/// <summary>
	/// Runs the destructor, then frees the 20-byte object only when bit 0 of flags is set, so one
	/// routine covers both in-place destruction and deletion. The pointer is returned either way.
	/// </summary>
	internal unsafe static void* MtFileScalarDelete(MtFile* self, uint flags)
	{
		MtFileDestroy(self);
		if ((flags & 1u) != 0u)
		{
			delete(self, 20u);
		}
		return self;
	}

	/// <summary>
	/// Stores the serial pointer at +8 and the value 1024 at +4, and puts a 1088-byte malloc block
	/// at offset 0. MtBinXferDestroy frees that block, so each construct needs exactly one destroy.
	/// </summary>
	internal unsafe static MtBinXfer* MtBinXferConstruct(MtBinXfer* self, MeSerial* pSerial)
	{
		*(int*)((byte*)self + 8) = (int)pSerial;
		*(int*)((byte*)self + 4) = 1024;
		*(int*)self = (int)malloc(1088u);
		return self;
	}

	internal unsafe static void MtBinXferDestroy(MtBinXfer* self)
	{
		free((void*)*(int*)self);
	}

	/// <summary>
	/// Empties the character queue while holding its mutex, waiting for the mutex without a time
	/// limit. It zeroes the fields at +32, +36 and +44 (MeCharQCount reads +44) and releases the
	/// semaphore at +12 once before unlocking.
	/// </summary>
	internal unsafe static void MeCharQClear(MeCharQ* self)
	{
		MeMutex* mutex = (MeMutex*)((byte*)self + 4);
		MeMutexLock(mutex, uint.MaxValue);
		*(int*)((byte*)self + 32) = 0;
		*(int*)((byte*)self + 36) = 0;
		*(int*)((byte*)self + 44) = 0;
		MeSemaphoreRelease((MeSemaphore*)((byte*)self + 12), 1);
		MeMutexUnlock(mutex);
	}

	/// <summary>
	/// Computes an MSB-first 16-bit CRC over len data bytes, then over pad_len pad bytes, starting
	/// from init with no final XOR. Example: init 0 and the single byte 0x01 give 0x0100 after the
	/// XOR; seven shifts move that to 0x8000, and the eighth shift pushes the top bit out and XORs
	/// in poly, so the result is poly itself. A length of zero or less skips its loop, so empty
	/// input returns init.
	/// </summary>
	internal unsafe static ushort Crc16(byte* ch, short len, ushort poly, ushort init, byte* pad, short pad_len)
	{
		ushort crc = init;
		int count = len;
		if (0 < count)
		{
			int index = 0;
			do
			{
				// The data byte is XORed into the upper 8 bits of the register, as the MSB-first
				// form requires.
				crc = (ushort)(ch[index] << 8 ^ crc);
				// Each of the eight steps shifts left by one bit and XORs in poly when bit 15 was
				// set. The ushort cast drops the bit shifted out past bit 15.
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				index++;
			}
			while (index < count);
		}
		// The pad bytes continue from the same register, so the result equals the CRC of the data
		// followed directly by the pad.
		int padIndex = 0;
		int padCount = pad_len;
		if (0 < padCount)
		{
			do
			{
				crc = (ushort)(pad[padIndex] << 8 ^ crc);
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				crc = (ushort)((((uint)crc & 0x8000u) != 0) ? (((uint)crc << 1) ^ poly) : ((uint)crc << 1));
				padIndex++;
			}
			while (padIndex < padCount);
		}
		return crc;
	}

	/// <summary>
	/// Computes an MSB-first 32-bit CRC whose register starts at 0, with no initial value
	/// parameter, no final XOR and no reflection. Example: the byte 0x01 puts 0x01000000 in the
	/// register; seven doublings reach 0x80000000, and the eighth step shifts that bit out and
	/// leaves poly. A len of zero or less returns 0.
	/// </summary>
	internal unsafe static uint Crc32(byte* ch, short len, uint poly)
	{
		uint crc = 0u;
		int index = 0;
		int count = len;
		if (0 < count)
		{
			do
			{
				crc ^= (uint)ch[index] << 24;
				// When bit 31 is clear, crc * 2 equals crc << 1 and cannot overflow. When it is
				// set, the shift discards bit 31 before poly is XORed in.
				crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ poly) : (crc * 2));
				crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ poly) : (crc * 2));
				crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ poly) : (crc * 2));
				crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ poly) : (crc * 2));
				crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ poly) : (crc * 2));
				crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ poly) : (crc * 2));
				crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ poly) : (crc * 2));
				crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ poly) : (crc * 2));
				index++;
			}
			while (index < count);
		}
		return crc;
	}

	/// <summary>
	/// Computes a reflected (LSB-first) 16-bit CRC. Each byte is XORed into the low bits, and each
	/// step shifts right, XORing in poly when the bit shifted out was 1. poly is applied exactly as
	/// passed. Example: init 0 and the byte 0x80 reach 0x0001 after seven shifts, and the eighth
	/// step yields poly. As in Crc16, the pad bytes follow the data and no final XOR is applied.
	/// </summary>
	internal unsafe static ushort Crc16Reflected(byte* ch, short len, ushort poly, ushort init, byte* pad, short pad_len)
	{
		ushort crc = init;
		int count = len;
		if (0 < count)
		{
			int index = 0;
			do
			{
				crc = (ushort)(ch[index] ^ crc);
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				index++;
			}
			while (index < count);
		}
		int padIndex = 0;
		int padCount = pad_len;
		if (0 < padCount)
		{
			do
			{
				crc = (ushort)(pad[padIndex] ^ crc);
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				crc = (ushort)(((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1));
				padIndex++;
			}
			while (padIndex < padCount);
		}
		return crc;
	}

	/// <summary>
	/// Computes a reflected 32-bit CRC starting from 0, without a final XOR. Example: the single
	/// byte 0x80 ends as poly, just as in the 16-bit reflected form. A len of zero or less returns
	/// 0.
	/// </summary>
	internal unsafe static uint Crc32Reflected(byte* ch, short len, uint poly)
	{
		uint crc = 0u;
		int count = len;
		if (0 < count)
		{
			int index = 0;
			do
			{
				crc ^= ch[index];
				crc = ((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
				crc = ((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
				crc = ((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
				crc = ((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
				crc = ((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
				crc = ((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
				crc = ((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
				crc = ((crc & 1u) != 0) ? ((crc >> 1) ^ poly) : (crc >> 1);
				index++;
			}
			while (index < count);
		}
		return crc;
	}

	/// <summary>
	/// Forwards to the 64-bit CRT call, so time values are 64-bit counts of seconds even in this
	/// 32-bit code.
	/// </summary>
	internal unsafe static tm* localtime(long* _Time)
	{
		return _localtime64(_Time);
	}

	/// <summary>
	/// _time64 returns the current time and, when _Time is not null, also stores the value there.
	/// </summary>
	internal unsafe static long time(long* _Time)
	{
		return _time64(_Time);
	}

	/// <summary>
	/// Copies the NUL-terminated wide device name, including its terminator, into the character
	/// buffer at +28. MeDistoOpen later passes that same buffer to MeSerialOpen.
	/// </summary>
	internal unsafe static void MeDistoSetDevice(MeDisto* self, char* lpszDevice)
	{
		char* source = lpszDevice;
		char* destination = (char*)((byte*)self + 28);
		char c;
		do
		{
			c = *source;
			*destination = c;
			source++;
			destination++;
		}
		while (c != '\0');
	}

	/// <summary>
	/// Only records the four serial settings at +100 to +112; MeDistoOpen applies them. Call this
	/// before MeDistoOpen for the settings to take effect. It always returns 0.
	/// </summary>
	internal unsafe static int MeDistoSetParams(MeDisto* self, MeSerial.EBaudrate eBaudrate, MeSerial.EDataBits eDataBits, MeSerial.EParity eParity, MeSerial.EStopBits eStopBits)
	{
		*(int*)((byte*)self + 100) = (int)eBaudrate;
		*(int*)((byte*)self + 104) = (int)eDataBits;
		*(int*)((byte*)self + 108) = (int)eParity;
		*(int*)((byte*)self + 112) = (int)eStopBits;
		return 0;
	}

	/// <summary>
	/// Opens the port named at +28, applies the stored parameters, then sets the read timeouts (25,
	/// 250, 5000) and the write timeouts (25, 2500). Each step returns the first nonzero code it
	/// gets. The open flag at +24 is set only after all four steps succeed.
	/// </summary>
	internal unsafe static int MeDistoOpen(MeDisto* self)
	{
		// self is cast to MeSerial*, so the MeSerial fields (error at +4, handle at +8) sit at the
		// start of a MeDisto.
		int result = MeSerialOpen((MeSerial*)self, (char*)((byte*)self + 28), 0u, 0u, false);
		if (result != 0)
		{
			return result;
		}
		result = MeSerialSetParams((MeSerial*)self, (MeSerial.EBaudrate)(*(int*)((byte*)self + 100)), (MeSerial.EDataBits)(*(int*)((byte*)self + 104)), (MeSerial.EParity)(*(int*)((byte*)self + 108)), (MeSerial.EStopBits)(*(int*)((byte*)self + 112)));
		if (result != 0)
		{
			return result;
		}
		result = MeSerialSetReadTimeouts((MeSerial*)self, 25u, 250u, 5000u);
		if (result != 0)
		{
			return result;
		}
		result = MeSerialSetWriteTimeouts((MeSerial*)self, 25u, 2500u);
		if (result != 0)
		{
			return result;
		}
		*(int*)((byte*)self + 24) = 1;
		return 0;
	}

	/// <summary>
	/// Tests the serial handle at +8, not the flag at +24 that MeDistoOpen sets last. It therefore
	/// reports the device as open as soon as the port handle exists.
	/// </summary>
	internal unsafe static int MeDistoIsOpen(MeDisto* self)
	{
		return (*(int*)((byte*)self + 8) != 0) ? 1 : 0;
	}

	/// <summary>
	/// Before any step runs, both ints of pData are set to -1, so a failed call leaves -1 for the
	/// caller to see. It then runs ama, amb and MeDistoReadMeasurement, stopping at the first
	/// nonzero result. If the laser flag at +20 is set, it finishes by switching the laser on again
	/// and returns that result.
	/// </summary>
	internal unsafe static int MeDistoMeasure(MeDisto* self, _DistoMeasurementData* pData)
	{
		*(int*)((byte*)pData + 4) = -1;
		*(int*)pData = -1;
		int result = ama(self);
		if (result != 0)
		{
			return result;
		}
		result = amb(self);
		if (result != 0)
		{
			return result;
		}
		result = MeDistoReadMeasurement(self, pData);
		if (result != 0)
		{
			return result;
		}
		if (*(int*)((byte*)self + 20) != 0)
		{
			return (int)MeDistoSetLaser(self, 1);
		}
		return 0;
	}

	/// <summary>
	/// Clears the open flag at +24 first. It switches the laser off only when the flag at +20 is
	/// set, which also clears that flag, and then returns MeSerialClose's result.
	/// </summary>
	internal unsafe static int MeDistoClose(MeDisto* self)
	{
		*(int*)((byte*)self + 24) = 0;
		if (*(int*)((byte*)self + 20) != 0)
		{
			MeDistoSetLaser(self, 0);
		}
		return MeSerialClose((MeSerial*)self);
	}

	/// <summary>
	/// Stores the requested state at +20 before sending the command, so the flag follows the
	/// request even when the command fails. It returns the nonzero error from the on or off
	/// command, otherwise the result of amh.
	/// </summary>
	internal unsafe static uint MeDistoSetLaser(MeDisto* self, int on)
	{
		*(int*)((byte*)self + 20) = on;
		int result;
		if (on != 0)
		{
			result = MeDistoLaserOn(self);
		}
		else
		{
			result = MeDistoLaserOff(self);
		}
		if (result != 0)
		{
			return (uint)result;
		}
		return (uint)amh(self);
	}

	/// <summary>
	/// A nonzero handle at +8 means open. MeSerialClose sets the handle back to 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool MeSerialIsOpen(MeSerial* self)
	{
		return *(int*)((byte*)self + 8) != 0;
	}

	/// <summary>
	/// Sends the header, then pData with the length taken from the ushort at header offset 4. If
	/// the header fails, the data is not sent and the header's error is returned.
	/// </summary>
	internal unsafe static int MeDspSend(MeDSP* self, _DSP_HEADER* pHeader, byte* pData, uint suspend)
	{
		int result = MeDspSendHeader(self, pHeader, suspend);
		if (result != 0 || (result = MeDspSendData(self, pData, *(ushort*)((byte*)pHeader + 4), suspend)) != 0)
		{
			return result;
		}
		return 0;
	}

	/// <summary>
	/// Adds the bytes into a 16-bit sum that wraps modulo 65536. Example: the bytes 0xFF and 0x02
	/// give 0x0101. wLen 0 gives 0, and self is not read.
	/// </summary>
	internal unsafe static ushort MeDspChecksum(MeDSP* self, byte* pData, ushort wLen)
	{
		int index = 0;
		ushort sum = 0;
		int count = wLen;
		if (0 < count)
		{
			do
			{
				sum = (ushort)(pData[index] + (uint)sum);
				index++;
			}
			while (index < count);
		}
		return sum;
	}

	/// <summary>
	/// Makes up to four attempts. Each attempt sends the header and data and then waits for the
	/// reply through MeDspReceive. The first fully successful attempt returns 0; otherwise the
	/// error from the last attempt is returned.
	/// </summary>
	internal unsafe static int MeDspTransact(MeDSP* self, _DSP_HEADER* pReqHeader, byte* pData, byte* pConfData, ushort wCnfLength, ushort* pwRead, uint suspend)
	{
		byte retries = 3;
		byte previous;
		int result;
		do
		{
			int error = MeDspSendHeader(self, pReqHeader, suspend);
			if (error == 0)
			{
				error = MeDspSendData(self, pData, *(ushort*)((byte*)pReqHeader + 4), suspend);
			}
			result = error;
			if (error == 0)
			{
				result = MeDspReceive(self, pReqHeader, pConfData, wCnfLength, pwRead, suspend);
				if (result == 0)
				{
					break;
				}
			}
			// The loop tests the value before the decrement: 3, 2, 1, then 0, at which point it
			// stops. This gives four passes in total, and retries wraps to 255 unseen.
			previous = retries;
			retries--;
		}
		while (previous > 0);
		return result;
	}

	/// <summary>
	/// Does nothing and always reports success.
	/// </summary>
	internal unsafe static int MeDspReset(MeDSP* self)
	{
		return 0;
	}

	/// <summary>
	/// The byte at +4 holds the sentry's ok state.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SentryOk(std.basic_ostream.sentry* self)
	{
		return *((byte*)self + 4) != 0;
	}

	internal unsafe static std.allocator* ForwardAllocator(std.allocator* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.allocator* AllocatorCopy(std.allocator* self, std.allocator* _Al)
	{
		return self;
	}

	/// <summary>
	/// Short-string layout: the capacity at +20 decides where the characters are. Above 15 they are
	/// on the heap, with the pointer at offset 0; otherwise they sit in the first 16 bytes.
	/// Example: capacity 15 reads inline, capacity 31 follows the pointer.
	/// </summary>
	internal unsafe static sbyte* StringPtr(std._String_val* self)
	{
		sbyte* ptr = (sbyte*)self;
		if (*(uint*)((byte*)self + 20) > 15u)
		{
			ptr = (sbyte*)*(int*)self;
		}
		return ptr;
	}

	internal unsafe static std._String_val._Bxty* BxtyInit(std._String_val._Bxty* self)
	{
		*(int*)self = 0;
		return self;
	}

	internal unsafe static std._Fake_proxy_ptr_impl* FakeProxyInit(std._Fake_proxy_ptr_impl* self, std._Fake_allocator* allocator, std._Container_base0* container)
	{
		return self;
	}

	internal unsafe static uint AllocatorMaxSize(std.allocator* allocator)
	{
		return uint.MaxValue;
	}

	internal unsafe static std.allocator* GetAllocatorFromVal(std._Compressed_pair<std.allocator, std._String_val>* self)
	{
		return (std.allocator*)self;
	}

	internal unsafe static std.allocator* GetAllocator(std.basic_string* self)
	{
		return (std.allocator*)self;
	}

	/// <summary>
	/// Returns a pointer to the larger value; on a tie it returns _Left.
	/// </summary>
	internal unsafe static uint* MaxOf(uint* _Left, uint* _Right)
	{
		uint* result;
		if (*_Left >= *_Right)
		{
			result = _Left;
		}
		else
		{
			result = _Right;
		}
		return result;
	}

	/// <summary>
	/// Returns a pointer to the smaller value; on a tie it also returns _Left.
	/// </summary>
	internal unsafe static uint* MinOf(uint* _Left, uint* _Right)
	{
		uint* result;
		if (*_Right >= *_Left)
		{
			result = _Left;
		}
		else
		{
			result = _Right;
		}
		return result;
	}

	internal static int IntMax()
	{
		return int.MaxValue;
	}

	/// <summary>
	/// The maximum string size is int.MaxValue as a uint, independent of self.
	/// </summary>
	internal unsafe static uint StringMaxSize(std.basic_string* self)
	{
		return 2147483647u;
	}

	/// <summary>
	/// Allocates 35 extra bytes: 31 so the start can be rounded up to a 32-byte boundary, and 4 to
	/// store the raw block address just before the aligned pointer.
	/// </summary>
	internal unsafe static void* AllocateAligned(uint _Bytes)
	{
		uint blockSize = _Bytes + 35u;
		// Detects unsigned wraparound: if _Bytes + 35 overflows, the sum is not larger than
		// _Bytes. Example: 0xFFFFFFF0 + 35 wraps to 0x13, and the throw is taken.
		if (blockSize <= _Bytes)
		{
			ThrowBadArrayNewLength();
		}
		uint block = (uint)@new(blockSize);
		if (block != 0u)
		{
			// The mask 4294967264 (0xFFFFFFE0) clears the low five bits. Example: block 0x1004
			// plus 35 is 0x1027, which rounds down to 0x1020; the address is stored at 0x101C,
			// still inside the block.
			void* aligned = (void*)((block + 35u) & 4294967264u);
			*(int*)((byte*)aligned - 4) = (int)block;
			return aligned;
		}
		// A null result from new is passed to the runtime's invalid-parameter handler instead of
		// being returned.
		_invalid_parameter_noinfo_noreturn();
		return null;
	}

	internal unsafe static void* AllocateRaw(uint _Bytes)
	{
		return @new(_Bytes);
	}

	/// <summary>
	/// Requests of 4096 bytes or more take the 32-byte aligned path, requests of 1 to 4095 bytes
	/// use plain new, and a request of 0 returns null without allocating.
	/// </summary>
	internal unsafe static void* Allocate(uint _Bytes)
	{
		if (_Bytes >= 4096u)
		{
			return AllocateAligned(_Bytes);
		}
		if (_Bytes != 0u)
		{
			return @new(_Bytes);
		}
		return null;
	}

	internal static uint GetSizeOfN(uint _Count)
	{
		return _Count;
	}

	/// <summary>
	/// Uses the same size rule as Allocate. Each element is one byte, so _Count is also the byte
	/// count, matching GetSizeOfN.
	/// </summary>
	internal unsafe static sbyte* AllocatorAllocate(std.allocator* self, uint _Count)
	{
		void* memory;
		if (_Count >= 4096u)
		{
			memory = AllocateAligned(_Count);
		}
		else if (_Count != 0u)
		{
			memory = @new(_Count);
		}
		else
		{
			memory = null;
		}
		return (sbyte*)memory;
	}

	internal unsafe static sbyte* Unfancy(sbyte* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Placement form: returns _Where unchanged and allocates nothing.
	/// </summary>
	internal unsafe static void* @new(uint _Size, void* _Where)
	{
		return _Where;
	}

	internal unsafe static void* VoidifyIter(sbyte** _It)
	{
		return _It;
	}

	internal unsafe static sbyte** ForwardPtr(sbyte** _Val)
	{
		return _Val;
	}

	internal unsafe static sbyte** MovePtr(sbyte** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructPtr(sbyte** _Obj, sbyte** _Val)
	{
		*_Obj = *_Val;
	}

	internal unsafe static void FakeProxyRelease(std._Fake_proxy_ptr_impl* self)
	{
	}

	internal unsafe static void BxtyDestroy(std._String_val._Bxty* self)
	{
	}

	internal unsafe static void StringValDestroy(std._String_val* self)
	{
	}

	internal unsafe static void CompressedPairDestroy(std._Compressed_pair<std.allocator, std._String_val>* self)
	{
	}

	/// <summary>
	/// Uses the same test as StringPtr: a capacity above 15 means the characters are on the heap.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringIsLarge(std._String_val* self)
	{
		return *(uint*)((byte*)self + 20) > 15u;
	}

	internal unsafe static std.allocator* GetAllocatorFromPair(std._Compressed_pair<std.allocator, std._String_val>* self)
	{
		return (std.allocator*)self;
	}

	internal unsafe static std.allocator* GetAllocatorAlt(std.basic_string* self)
	{
		return (std.allocator*)self;
	}

	internal static int EofValue()
	{
		return -1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IntEquals(int* _Left, int* _Right)
	{
		return *_Left == *_Right;
	}

	/// <summary>
	/// Counts bytes up to the NUL terminator. Example: "abc" gives 3 and "" gives 0.
	/// </summary>
	internal unsafe static uint StrLength(sbyte* _First)
	{
		sbyte* end = _First;
		if (*_First != 0)
		{
			do
			{
				end += 1;
			}
			while (*end != 0);
		}
		return (uint)(end - _First);
	}

	internal unsafe static int PathExists(sbyte* path)
	{
		return (GetFileAttributesA(path) != uint.MaxValue) ? 1 : 0;
	}

	/// <summary>
	/// Attribute bit 16 is FILE_ATTRIBUTE_DIRECTORY. A failed lookup gives 0, just as a plain file
	/// does.
	/// </summary>
	internal unsafe static int IsDirectory(sbyte* path)
	{
		uint attributes = GetFileAttributesA(path);
		return (attributes != uint.MaxValue && (attributes & 16u) != 0u) ? 1 : 0;
	}

	/// <summary>
	/// Copies the name into the buffer at +8 and the mode into the buffer at +264, 256 bytes
	/// further on, terminators included, then opens the file. Returns 1 when fopen succeeds and 0
	/// when it fails.
	/// </summary>
	internal unsafe static int MeFileOpen(MeFile* self, sbyte* name, sbyte* mode)
	{
		sbyte* fileName = (sbyte*)((byte*)self + 8);
		sbyte* source = name;
		sbyte* destination = fileName;
		sbyte c;
		do
		{
			c = *source;
			*destination = c;
			source += 1;
			destination += 1;
		}
		while (c != 0);
		sbyte* modeSource = mode;
		sbyte* modeDestination = (sbyte*)((byte*)self + 264);
		do
		{
			c = *modeSource;
			*modeDestination = c;
			modeSource += 1;
			modeDestination += 1;
		}
		while (c != 0);
		// fopen is given the caller's mode string, not the copy. The resulting FILE pointer at +4
		// is what every other MeFile method uses.
		_iobuf* stream = fopen(fileName, mode);
		*(int*)((byte*)self + 4) = (int)stream;
		return (stream != null) ? 1 : 0;
	}

	/// <summary>
	/// Returns fclose's result and clears +4, so MeFileIsOpen reports 0 afterwards.
	/// </summary>
	internal unsafe static int MeFileClose(MeFile* self)
	{
		int result = fclose((_iobuf*)*(int*)((byte*)self + 4));
		*(int*)((byte*)self + 4) = 0;
		return result;
	}

	internal unsafe static int MeFileIsOpen(MeFile* self)
	{
		return (*(int*)((byte*)self + 4) != 0) ? 1 : 0;
	}

	internal unsafe static int MeFileIsClosed(MeFile* self)
	{
		return (*(int*)((byte*)self + 4) == 0) ? 1 : 0;
	}

	/// <summary>
	/// Writes byte by byte (size 1), so the result is the number of bytes written. It flushes after
	/// every write, so the data leaves the C buffer at once.
	/// </summary>
	internal unsafe static uint MeFileWrite(MeFile* self, void* lpBuffer, uint dwBytesToWrite)
	{
		uint result = fwrite(lpBuffer, 1u, dwBytesToWrite, (_iobuf*)*(int*)((byte*)self + 4));
		fflush((_iobuf*)*(int*)((byte*)self + 4));
		return result;
	}

	/// <summary>
	/// Rewinds to the start and copies characters into lpBuffer until a '\n' (10), the end of file
	/// or dwBufferSize bytes. Neither the newline nor a terminator is stored. Returns the number of
	/// bytes copied; an empty file gives 0.
	/// </summary>
	internal unsafe static uint MeFileReadFirstLine(MeFile* self, void* lpBuffer, uint dwBufferSize)
	{
		uint count = 0u;
		fseek((_iobuf*)*(int*)((byte*)self + 4), 0, 0);
		sbyte c = (sbyte)fgetc((_iobuf*)*(int*)((byte*)self + 4));
		if (feof((_iobuf*)*(int*)((byte*)self + 4)) == 0)
		{
			while (count < dwBufferSize && c != 10)
			{
				((sbyte*)lpBuffer)[count] = c;
				count += 1u;
				c = (sbyte)fgetc((_iobuf*)*(int*)((byte*)self + 4));
				// The next character is read before the end-of-file check, so the EOF value -1 is
				// never stored. When the buffer fills, the character that was just read has
				// already been taken from the stream.
				if (feof((_iobuf*)*(int*)((byte*)self + 4)) != 0)
				{
					break;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Works like MeFileReadFirstLine but starts at the current position. Repeated calls therefore
	/// walk through the file line by line.
	/// </summary>
	internal unsafe static uint MeFileReadLine(MeFile* self, void* lpBuffer, uint dwBufferSize)
	{
		uint count = 0u;
		sbyte c = (sbyte)fgetc((_iobuf*)*(int*)((byte*)self + 4));
		if (feof((_iobuf*)*(int*)((byte*)self + 4)) == 0)
		{
			while (count < dwBufferSize && c != 10)
			{
				((sbyte*)lpBuffer)[count] = c;
				count += 1u;
				c = (sbyte)fgetc((_iobuf*)*(int*)((byte*)self + 4));
				if (feof((_iobuf*)*(int*)((byte*)self + 4)) != 0)
				{
					break;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Consumes characters up to and including the next '\n'. Returns 1 when a newline was reached
	/// and 0 when the end of file came first.
	/// </summary>
	internal unsafe static int MeFileSkipLine(MeFile* self)
	{
		sbyte c = (sbyte)fgetc((_iobuf*)*(int*)((byte*)self + 4));
		if (feof((_iobuf*)*(int*)((byte*)self + 4)) == 0)
		{
			do
			{
				if (c == 10)
				{
					return 1;
				}
				c = (sbyte)fgetc((_iobuf*)*(int*)((byte*)self + 4));
			}
			while (feof((_iobuf*)*(int*)((byte*)self + 4)) == 0);
		}
		return (c == 10) ? 1 : 0;
	}

	internal unsafe static int MeFileNotEof(MeFile* self)
	{
		return (feof((_iobuf*)*(int*)((byte*)self + 4)) == 0) ? 1 : 0;
	}

	internal unsafe static void MeFileSeek(MeFile* self, int offset, int origin)
	{
		fseek((_iobuf*)*(int*)((byte*)self + 4), offset, origin);
	}

	internal unsafe static void MeFileRewind(MeFile* self)
	{
		fseek((_iobuf*)*(int*)((byte*)self + 4), 0, 0);
	}

	/// <summary>
	/// Copies the string into a malloc buffer of (length + 1) * 2 bytes and adds a terminating NUL.
	/// The caller releases the buffer with free. Example: "COM3" takes 10 bytes.
	/// </summary>
	internal unsafe static char* ToWideString(string input)
	{
		int length = input.Length;
		int charCount = length + 1;
		int byteCount;
		// A non-negative char count is doubled into bytes. A negative count maps to -1, which
		// becomes a very large uint in the malloc call.
		if ((uint)charCount <= 2147483647u)
		{
			byteCount = charCount << 1;
		}
		else
		{
			byteCount = -1;
		}
		char* buffer = (char*)malloc((uint)byteCount);
		int index = 0;
		if (0 < length)
		{
			do
			{
				buffer[index] = input[index];
				index++;
			}
			while (index < length);
		}
		buffer[index] = '\0';
		return buffer;
	}

	/// <summary>
	/// Builds a malloc buffer of length + 1 bytes, keeping only the low 8 bits of each UTF-16 char.
	/// Example: 'é' (0x00E9) becomes 0xE9 and 0x0141 becomes 0x41. The caller frees the result.
	/// </summary>
	internal unsafe static sbyte* ToAnsiString(string input)
	{
		int length = input.Length;
		int size = length + 1;
		sbyte* buffer = (sbyte*)malloc((uint)size);
		int index = 0;
		if (0 < length)
		{
			do
			{
				buffer[index] = (sbyte)input[index];
				index++;
			}
			while (index < length);
		}
		buffer[index] = 0;
		return buffer;
	}

	/// <summary>
	/// The basic_ios part begins at +120. arn runs on it first, then the ios destructor.
	/// </summary>
	internal unsafe static void FstreamDestroy(std.basic_fstream* self)
	{
		std.basic_fstream* ios = (std.basic_fstream*)((byte*)self + 120);
		arn(ios);
		iosDestroy((std.basic_ios*)ios);
	}

	/// <summary>
	/// Moves both the get position of the istream at +1688 and the put position of the ostream at
	/// +1704 to the absolute offset. method is ignored, and offset is returned unchanged.
	/// </summary>
	internal unsafe static int MMSZModemSeek(NorveTia.MMSZModem* self, zmodem_meminfo* pmem, int method, int offset)
	{
		long position = offset;
		istreamSeekg((std.basic_istream*)((byte*)self + 1688), position, 0);
		ostreamSeekp((std.basic_ostream*)((byte*)self + 1704), position, 0);
		return offset;
	}

	/// <summary>
	/// The int at +100 is nonzero while the fstream is open.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool FstreamIsOpen(std.basic_fstream* self)
	{
		return *(int*)((byte*)self + 100) != 0;
	}

	/// <summary>
	/// The C FILE pointer at +76 is nonzero while open. Lock, unlock, setbuf and pbackfail all read
	/// the same field.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool FilebufIsOpen(std.basic_filebuf* self)
	{
		return *(int*)((byte*)self + 76) != 0;
	}

	internal unsafe static std.basic_filebuf* ForwardFilebuf(std.basic_filebuf* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Locks the underlying FILE only when one is attached; with no file it does nothing.
	/// FilebufUnlock follows the same rule.
	/// </summary>
	internal unsafe static void FilebufLock(std.basic_filebuf* self)
	{
		uint file = (uint)(*(int*)((byte*)self + 76));
		if (file != 0u)
		{
			_lock_file((_iobuf*)file);
		}
	}

	internal unsafe static void FilebufUnlock(std.basic_filebuf* self)
	{
		uint file = (uint)(*(int*)((byte*)self + 76));
		if (file != 0u)
		{
			_unlock_file((_iobuf*)file);
		}
	}

	/// <summary>
	/// The byte cast keeps a char 0xFF (sbyte -1) from being passed as EOF: ungetc receives 255,
	/// and only a real failure returns -1.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Ungetc(sbyte* _Byte, _iobuf* _File)
	{
		return ungetc((byte)(*_Byte), _File) != -1;
	}

	/// <summary>
	/// Switches the get area to the one-byte putback buffer at +60..+61. If the get area is not
	/// already that buffer, its current start and end are saved first at +80 and +84, so
	/// FilebufReset can restore them.
	/// </summary>
	internal unsafe static void FilebufSetBackBuffer(std.basic_filebuf* self)
	{
		sbyte* backBuffer = (sbyte*)((byte*)self + 60);
		if (streambufEback((std.basic_streambuf*)self) != backBuffer)
		{
			*(int*)((byte*)self + 80) = (int)streambufEback((std.basic_streambuf*)self);
			*(int*)((byte*)self + 84) = (int)streambufEgptr((std.basic_streambuf*)self);
		}
		streambufSetg((std.basic_streambuf*)self, backBuffer, backBuffer, (sbyte*)((byte*)self + 61));
	}

	/// <summary>
	/// Puts a character back into the input. If there is room before gptr and _Meta is EOF or
	/// equals the previous byte, gptr steps back; EOF is then reported as 0. Otherwise, with a file
	/// attached and a real character, it tries C ungetc when no converter is set at +56, then falls
	/// back to the putback buffer. Any remaining case returns -1.
	/// </summary>
	internal unsafe static int FilebufPbackfail(std.basic_filebuf* self, int _Meta)
	{
		if (streambufGptr((std.basic_streambuf*)self) != null && streambufEback((std.basic_streambuf*)self) < streambufGptr((std.basic_streambuf*)self))
		{
			if (-1 == _Meta || (byte)*(streambufGptr((std.basic_streambuf*)self) - 1) == _Meta)
			{
				streambufGndec((std.basic_streambuf*)self);
				// Returns 0 rather than -1 for an EOF argument, so the caller sees success and not
				// failure.
				return (_Meta != -1) ? _Meta : 0;
			}
		}
		uint file = (uint)(*(int*)((byte*)self + 76));
		if (file != 0u && _Meta != -1)
		{
			if (*(int*)((byte*)self + 56) == 0)
			{
				_iobuf* stream = (_iobuf*)file;
				int pushedBack = (ungetc((byte)_Meta, stream) != -1) ? 1 : 0;
				if (pushedBack != 0)
				{
					return _Meta;
				}
			}
			sbyte* backBuffer = (sbyte*)((byte*)self + 60);
			// If gptr already points at the putback buffer, the buffer is holding a character that
			// would be overwritten, so the call falls through to -1.
			if (streambufGptr((std.basic_streambuf*)self) != backBuffer)
			{
				*backBuffer = (sbyte)_Meta;
				FilebufSetBackBuffer(self);
				return _Meta;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns false at end of input or on error, and leaves *_Byte unchanged in that case.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Fgetc(sbyte* _Byte, _iobuf* _File)
	{
		int ch = fgetc(_File);
		if (ch == -1)
		{
			return false;
		}
		*_Byte = (sbyte)ch;
		return true;
	}

	internal unsafe static std.allocator* AllocatorSelf(std.allocator* self)
	{
		return self;
	}

	internal unsafe static void ContainerAllocProxy(std._Container_base0* self, std._Fake_allocator* allocator)
	{
	}

	/// <summary>
	/// Resets to an empty inline string: size 0 at +16, capacity 15 at +20 and a NUL first byte.
	/// This matches the inline case that StringPtr tests for.
	/// </summary>
	internal unsafe static void StringTidyInit(std.basic_string* self)
	{
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 15;
		*(sbyte*)self = 0;
	}

	internal unsafe static void DestroyPtr(sbyte** _Obj)
	{
	}

	internal unsafe static void ContainerOrphanAll(std._Container_base0* self)
	{
	}

	internal unsafe static void CharAssign(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	/// <summary>
	/// The size in characters is stored at +16.
	/// </summary>
	internal unsafe static uint StringSize(std.basic_string* self)
	{
		return (uint)(*(int*)((byte*)self + 16));
	}

	/// <summary>
	/// An offset equal to the size is allowed; only a larger one throws. Example: with size 5,
	/// offset 5 passes and offset 6 throws.
	/// </summary>
	internal unsafe static void StringCheckOffset(std._String_val* self, uint _Off)
	{
		if ((uint)(*(int*)((byte*)self + 16)) < _Off)
		{
			ThrowStringOutOfRange();
		}
	}

	/// <summary>
	/// memmove copies correctly even when the source and destination ranges overlap.
	/// </summary>
	internal unsafe static sbyte* CharCopy(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		memmove(_First1, _First2, _Count);
		return _First1;
	}

	/// <summary>
	/// Checks the offset against the size at +16 before the unchecked erase. As in
	/// StringCheckOffset, offset == size is allowed.
	/// </summary>
	internal unsafe static std.basic_string* StringErase(std.basic_string* self, uint _Off, uint _Count)
	{
		if ((uint)(*(int*)((byte*)self + 16)) < _Off)
		{
			ThrowStringOutOfRange();
		}
		return StringEraseUnchecked(self, _Off, _Count);
	}

	internal unsafe static sbyte* StringConstPtr(std.basic_string* self)
	{
		sbyte* ptr = (sbyte*)self;
		if (*(uint*)((byte*)self + 20) > 15u)
		{
			ptr = (sbyte*)*(int*)self;
		}
		return ptr;
	}

	internal unsafe static sbyte* StringValPtr(std._String_val* self)
	{
		sbyte* ptr = (sbyte*)self;
		if (*(uint*)((byte*)self + 20) > 15u)
		{
			ptr = (sbyte*)*(int*)self;
		}
		return ptr;
	}

	internal unsafe static sbyte* StringMutablePtr(std.basic_string* self)
	{
		sbyte* ptr = (sbyte*)self;
		if (*(uint*)((byte*)self + 20) > 15u)
		{
			ptr = (sbyte*)*(int*)self;
		}
		return ptr;
	}

	/// <summary>
	/// The byte cast maps chars 0x80 to 0xFF to 128 to 255 instead of negative values, which keeps
	/// them apart from EOF (-1).
	/// </summary>
	internal unsafe static int ToIntType(sbyte* _Ch)
	{
		return (byte)(*_Ch);
	}

	/// <summary>
	/// A null buffer together with count 0 asks for unbuffered I/O (mode 4); anything else gives
	/// full buffering (mode 0) using the caller's buffer. On success the filebuf is reinitialised
	/// on the same FILE and self is returned; with no file, or when setvbuf fails, the result is
	/// null.
	/// </summary>
	internal unsafe static std.basic_streambuf* FilebufSetbuf(std.basic_filebuf* self, sbyte* _Buffer, long _Count)
	{
		int mode;
		if (_Buffer == null && _Count == 0L)
		{
			mode = 4;
		}
		else
		{
			mode = 0;
		}
		uint file = (uint)(*(int*)((byte*)self + 76));
		if (file != 0u && setvbuf((_iobuf*)file, _Buffer, mode, (uint)_Count) == 0)
		{
			FilebufInit(self, (_iobuf*)*(int*)((byte*)self + 76), std.basic_filebuf._Initfl._Openfl);
			return (std.basic_streambuf*)self;
		}
		return null;
	}

	internal unsafe static std.codecvt* ForwardCodecvt(std.codecvt* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// A converter that never converts is not stored; +56 becomes 0, and Pbackfail may then use C
	/// ungetc. Otherwise the converter is kept and the buffer pointers are reset.
	/// </summary>
	internal unsafe static void FilebufInitCvt(std.basic_filebuf* self, std.codecvt* _Newcvt)
	{
		if (codecvtAlwaysNoconv((std.codecvt_base*)_Newcvt))
		{
			*(int*)((byte*)self + 56) = 0;
			return;
		}
		*(int*)((byte*)self + 56) = (int)_Newcvt;
		streambufInitPointers((std.basic_streambuf*)self);
	}

	internal unsafe static std._Facet_base** ForwardFacet(std._Facet_base** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std._Compressed_pair<std.default_delete, std._Facet_base>* CompressedPairInit(std._Compressed_pair<std.default_delete, std._Facet_base>* self, std._Zero_then_variadic_args_t _Tag, std._Facet_base** p)
	{
		*(int*)self = *(int*)p;
		return self;
	}

	internal unsafe static std.unique_ptr* FacetGuardInit(std.unique_ptr* self, std._Facet_base* _Ptr)
	{
		*(int*)self = (int)_Ptr;
		return self;
	}

	internal unsafe static std.default_delete* GetDeleterFromPair(std._Compressed_pair<std.default_delete, std._Facet_base>* self)
	{
		return (std.default_delete*)self;
	}

	/// <summary>
	/// Stores the new pointer and returns the old one.
	/// </summary>
	internal unsafe static std._Facet_base* Exchange(std._Facet_base** _Val, void** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std._Facet_base*)result;
	}

	/// <summary>
	/// Hands back the stored pointer and zeroes the slot, so the guard no longer owns the facet.
	/// </summary>
	internal unsafe static std._Facet_base* FacetGuardRelease(std.unique_ptr* self)
	{
		int result = *(int*)self;
		*(int*)self = 0;
		return (std._Facet_base*)result;
	}

	/// <summary>
	/// Looks up the locale's codecvt facet and follows the same storage rule as FilebufInitCvt.
	/// </summary>
	internal unsafe static void FilebufImbue(std.basic_filebuf* self, std.locale* _Loc)
	{
		std.codecvt* codecvt = UseCodecvtFacet(_Loc);
		if (codecvtAlwaysNoconv((std.codecvt_base*)codecvt))
		{
			*(int*)((byte*)self + 56) = 0;
			return;
		}
		*(int*)((byte*)self + 56) = (int)codecvt;
		streambufInitPointers((std.basic_streambuf*)self);
	}

	/// <summary>
	/// Maps EOF (-1) to 0 and passes every other value through unchanged.
	/// </summary>
	internal unsafe static int NotEof(int* _Meta)
	{
		int meta = *_Meta;
		int result;
		if (meta == -1)
		{
			result = 0;
		}
		else
		{
			result = meta;
		}
		return result;
	}

	/// <summary>
	/// If the get area is currently the putback buffer at +60, restores the start and end saved at
	/// +80 and +84 by FilebufSetBackBuffer, with the next pointer at the start.
	/// </summary>
	internal unsafe static void FilebufReset(std.basic_filebuf* self)
	{
		if (streambufEback((std.basic_streambuf*)self) == (sbyte*)((byte*)self + 60))
		{
			int savedEback = *(int*)((byte*)self + 80);
			streambufSetg((std.basic_streambuf*)self, (sbyte*)savedEback, (sbyte*)savedEback, (sbyte*)*(int*)((byte*)self + 84));
		}
	}

	/// <summary>
	/// Keeps only the low byte of the int.
	/// </summary>
	internal unsafe static sbyte ToCharType(int* _Meta)
	{
		return (sbyte)(*_Meta);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Fputc(sbyte _Byte, _iobuf* _File)
	{
		return fputc(_Byte, _File) != -1;
	}

	/// <summary>
	/// The character buffer pointer is stored at +4. MeStringAlloc and MeStringGrow set it.
	/// </summary>
	internal unsafe static sbyte* MeStringGetChars(MeString* self)
	{
		return (sbyte*)*(int*)((byte*)self + 4);
	}

	/// <summary>
	/// The position is the sum of the 64-bit values at +8 and +0.
	/// </summary>
	internal unsafe static long FposToLong(std.fpos* self)
	{
		return *(long*)((byte*)self + 8) + *(long*)self;
	}

	/// <summary>
	/// Returns 1 when the first len bytes of both strings match, and 0 when either string is
	/// shorter than len. Example: ("OK\r", "OK", 2) gives 1, and ("O", "OK", 2) gives 0. A len of 0
	/// or less gives 1. self is not read.
	/// </summary>
	internal unsafe static int MeModemCompare(MeModem* self, sbyte* str1, sbyte* str2, int len)
	{
		sbyte* end1 = str1;
		if (*str1 != 0)
		{
			do
			{
				end1 += 1;
			}
			while (*end1 != 0);
		}
		if (end1 - str1 < len)
		{
			return 0;
		}
		sbyte* end2 = str2;
		if (*str2 != 0)
		{
			do
			{
				end2 += 1;
			}
			while (*end2 != 0);
		}
		if (end2 - str2 < len)
		{
			return 0;
		}
		int index = 0;
		if (0 >= len)
		{
			return 1;
		}
		sbyte* current = str2;
		long offset = str1 - str2;
		// current walks str2 while current + offset walks str1 at the same index, so a single
		// pointer advance moves through both strings.
		while (*(current + offset) == *current)
		{
			index++;
			current += 1;
			if (index >= len)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Copies the four ints at +4 to +16, assigns the MeString at +20 through bdj, and copies the
	/// FILE pointer at +36. Both objects then hold the same stream pointer.
	/// </summary>
	internal unsafe static MtDosFile* MtDosFileAssign(MtDosFile* self, MtDosFile* other)
	{
		*(int*)((byte*)self + 4) = *(int*)((byte*)other + 4);
		*(int*)((byte*)self + 8) = *(int*)((byte*)other + 8);
		*(int*)((byte*)self + 12) = *(int*)((byte*)other + 12);
		*(int*)((byte*)self + 16) = *(int*)((byte*)other + 16);
		bdj((MeString*)((byte*)self + 20), (MeString*)((byte*)other + 20));
		*(int*)((byte*)self + 36) = *(int*)((byte*)other + 36);
		return self;
	}

	/// <summary>
	/// Destroys the object, then frees its 40 bytes when bit 0 of flags is set. The MtYModem (60
	/// bytes) and MtBinXfer (24 bytes) versions below follow the same pattern.
	/// </summary>
	internal unsafe static void* MtDosFileScalarDelete(MtDosFile* self, uint flags)
	{
		MtDosFileDestroy(self);
		if ((flags & 1u) != 0u)
		{
			delete(self, 40u);
		}
		return self;
	}

	internal unsafe static void* MtYModemScalarDelete(MtYModem* self, uint flags)
	{
		MtYModemDestroy(self);
		if ((flags & 1u) != 0u)
		{
			delete(self, 60u);
		}
		return self;
	}

	internal unsafe static void* MtBinXferScalarDelete(MtBinXfer* self, uint flags)
	{
		MtBinXferDestroy(self);
		if ((flags & 1u) != 0u)
		{
			delete(self, 24u);
		}
		return self;
	}

	/// <summary>
	/// Parses "$fields*HH": it XORs every character between '$' and '*', checks the two hex digits,
	/// then splits the text on commas into argv slots of 4096 bytes. Example: "$A,B*2F" has
	/// checksum 'A'^','^'B' = 0x2F, so argc becomes 2, with "A" at argv and "B" at argv+4096.
	/// Returns 0 on success, -2 without a leading '$', and -3 on a checksum problem.
	/// </summary>
	internal unsafe static int MTCommanderParse(MTCommander* self, sbyte* buf, int* argc, sbyte* argv)
	{
		int first = *buf;
		sbyte* ptr = buf + 1;
		byte checksum = 0;
		ushort length = 0;
		*argc = 0;
		// Character 36 is '$'. Without it the call fails before argv is touched, with argc already
		// set to 0.
		if ((sbyte)first != 36)
		{
			return -2;
		}
		sbyte c = *ptr;
		// Character 42 is '*'. Every character before it feeds the XOR checksum. Reaching the
		// terminator before '*' returns -3, with the computed checksum written in hex to argv.
		while (c != 42)
		{
			checksum = (byte)(c ^ checksum);
			ptr += 1;
			c = *ptr;
			if (c == 0)
			{
				_itoa(checksum, argv, 16);
				return -3;
			}
		}
		ptr += 1;
		sbyte highDigit = *ptr;
		if (highDigit == 0)
		{
			_itoa(checksum, argv, 16);
			return -3;
		}
		// The first hex digit becomes the high nibble of the expected value.
		byte expected = (byte)(MTCommanderHexValue(self, highDigit) << 4);
		ptr += 1;
		sbyte lowDigit = *ptr;
		if (lowDigit == 0)
		{
			_itoa(checksum, argv, 16);
			return -3;
		}
		expected = (byte)(MTCommanderHexValue(self, lowDigit) | expected);
		// Anything after the two hex digits makes the sentence invalid.
		if (*(ptr + 1) != 0)
		{
			_itoa(checksum, argv, 16);
			return -3;
		}
		// An expected value of 0 turns the check off. On a mismatch, the computed checksum goes to
		// argv and the expected one to argv+4096, both in hex, for the caller to report.
		if (expected != 0 && expected != checksum)
		{
			_itoa(checksum, argv, 16);
			_itoa(expected, argv + 4096, 16);
			return -3;
		}
		// Second pass: restarts after '$' and copies the fields, stopping at '*' or the
		// terminator.
		ptr = buf + 1;
		c = *ptr;
		while (c != 42 && c != 0)
		{
			// A comma (44) ends the current field. While fewer than 32 fields have been counted,
			// it also starts a new 4096-byte slot.
			if (c == 44)
			{
				argv[length] = 0;
				int count = *argc;
				if (count < 32)
				{
					length = 0;
					*argc = count + 1;
					argv += 4096;
				}
			}
			else if (length < 4095u)
			{
				// Each field keeps at most 4095 characters, leaving room for its NUL. Further
				// characters are skipped.
				argv[length] = c;
				length++;
			}
			ptr += 1;
			c = *ptr;
		}
		// The last field is closed and counted here, so "$*00" (expected 0, check skipped) yields
		// argc 1 with an empty field.
		argv[length] = 0;
		int finalCount = *argc;
		if (finalCount < 32)
		{
			*argc = finalCount + 1;
		}
		return 0;
	}

	/// <summary>
	/// Converts one uppercase hex digit. The byte casts make a single comparison cover '0' to '9'
	/// (giving 0 to 9) and 'A' to 'F' (giving 10 to 15). Example: 'C' gives 12. Lowercase and any
	/// other character give 0.
	/// </summary>
	internal unsafe static ushort MTCommanderHexValue(MTCommander* self, sbyte ch)
	{
		if ((byte)(ch + 208) <= 9)
		{
			return (ushort)((byte)ch - 48);
		}
		if ((byte)(ch + 191) <= 5)
		{
			return (ushort)((byte)ch - 55);
		}
		return 0;
	}

	/// <summary>
	/// Uppercases the NUL-terminated string in place, recomputing its length on each pass.
	/// </summary>
	internal unsafe static void MTCommanderToUpper(MTCommander* self, sbyte* str)
	{
		int index = 0;
		while (true)
		{
			sbyte* end = str;
			if (*str != 0)
			{
				do
				{
					end += 1;
				}
				while (*end != 0);
			}
			int length = (int)(end - str);
			if (index >= length)
			{
				break;
			}
			str[index] = (sbyte)toupper(str[index]);
			index++;
		}
	}

	/// <summary>
	/// The MeString at +20 keeps its character pointer at its own +4, so the name pointer is read
	/// from +24.
	/// </summary>
	internal unsafe static sbyte* MtDosFileGetName(MtDosFile* self)
	{
		return (sbyte*)*(int*)((byte*)self + 24);
	}

	/// <summary>
	/// Closes the FILE at +36 and clears it. Always returns 0, whatever fclose reports.
	/// </summary>
	internal unsafe static int MtDosFileClose(MtDosFile* self)
	{
		fclose((_iobuf*)*(int*)((byte*)self + 36));
		*(int*)((byte*)self + 36) = 0;
		return 0;
	}

	/// <summary>
	/// Stores the number of bytes read. Returns 0 (~-1) when the stream has no error flag, and -1
	/// when ferror reports one. A short read at end of file still returns 0.
	/// </summary>
	internal unsafe static int MtDosFileRead(MtDosFile* self, byte* bufptr, int count, int* pReadCount)
	{
		*pReadCount = (int)fread(bufptr, 1u, (uint)count, (_iobuf*)*(int*)((byte*)self + 36));
		int result = -1;
		if (ferror((_iobuf*)*(int*)((byte*)self + 36)) == 0)
		{
			result = ~result;
		}
		return result;
	}

	/// <summary>
	/// Returns 0 when all count bytes were written, and -1 (~0) after a short write.
	/// </summary>
	internal unsafe static int MtDosFileWrite(MtDosFile* self, byte* bufptr, int count)
	{
		int result = 0;
		if ((int)fwrite(bufptr, 1u, (uint)count, (_iobuf*)*(int*)((byte*)self + 36)) != count)
		{
			result = ~result;
		}
		return result;
	}

	internal unsafe static int MtDosFileUnsupported(MtDosFile* self)
	{
		return -1;
	}

	/// <summary>
	/// Passes stat through as the _stat64i32 layout expected by the runtime.
	/// </summary>
	internal unsafe static int FileStat(sbyte* _FileName, stat* _Stat)
	{
		return _stat64i32(_FileName, (_stat64i32*)_Stat);
	}

	/// <summary>
	/// The base MtFile operations succeed only for Init and SetSize; every other operation returns
	/// -1.
	/// </summary>
	internal unsafe static int MtFileInit(MtFile* self)
	{
		return 0;
	}

	internal unsafe static int MtFileOpen(MtFile* self)
	{
		return -1;
	}

	internal unsafe static int MtFileClose(MtFile* self)
	{
		return -1;
	}

	internal unsafe static int MtFileRead(MtFile* self, byte* bufptr, int count, int* pReadCount)
	{
		return -1;
	}

	internal unsafe static int MtFileWrite(MtFile* self, byte* bufptr, int count)
	{
		return -1;
	}

	internal unsafe static int MtFileSkip(MtFile* self, int count)
	{
		return -1;
	}

	internal unsafe static int MtFileRewind(MtFile* self)
	{
		return -1;
	}

	internal unsafe static int MtFileFlush(MtFile* self)
	{
		return -1;
	}

	internal unsafe static int MtFileDelete(MtFile* self)
	{
		return -1;
	}

	/// <summary>
	/// Records the size at +16, the same field that MtFileAssign copies.
	/// </summary>
	internal unsafe static int MtFileSetSize(MtFile* self, uint dwSize)
	{
		*(int*)((byte*)self + 16) = (int)dwSize;
		return 0;
	}

	/// <summary>
	/// Adds bytes 0 to 17 of the header into a 16-bit sum, six bytes per pass over three passes.
	/// ptr starts at +2, so ptr - 2 to ptr + 3 covers each group of six. self is not read.
	/// </summary>
	internal unsafe static ushort MTLogHeaderChecksum(MTLog* self, HDREntry* pHDR)
	{
		byte* ptr = (byte*)pHDR + 2;
		uint remaining = 3u;
		ushort sum = 0;
		do
		{
			sum = (ushort)(*(ptr - 2) + (uint)sum + *(ptr - 1) + *ptr + *(ptr + 1) + *(ptr + 2) + *(ptr + 3));
			ptr += 6;
			remaining -= 1u;
		}
		while (remaining > 0u);
		return sum;
	}

	/// <summary>
	/// Reinterprets the unsigned bytes as a char string and inserts it as one.
	/// </summary>
	internal unsafe static std.basic_ostream* InsertUnsignedString(std.basic_ostream* _Ostr, byte* _Val)
	{
		return InsertString(_Ostr, (sbyte*)_Val);
	}

	/// <summary>
	/// Computes atan2 in double precision and narrows the result to float. atan2f below does the
	/// same.
	/// </summary>
	internal static float atan2(float _Yx, float _Xx)
	{
		return (float)Math.Atan2(_Yx, _Xx);
	}

	/// <summary>
	/// The basic_ios part sits at +104 here and at +112 in StringstreamDestroy. ayb or ayf runs
	/// before the ios destructor.
	/// </summary>
	internal unsafe static void OstringstreamDestroy(std.hx* self)
	{
		std.hx* ios = (std.hx*)((byte*)self + 104);
		ayb(ios);
		iosDestroy((std.basic_ios*)ios);
	}

	internal unsafe static void StringstreamDestroy(std.hy* self)
	{
		std.hy* ios = (std.hy*)((byte*)self + 112);
		ayf(ios);
		iosDestroy((std.basic_ios*)ios);
	}

	internal static float atan2f(float _Y, float _X)
	{
		return (float)Math.Atan2(_Y, _X);
	}

	/// <summary>
	/// Reads nothing and reports 0. MtMemAssign likewise leaves self unchanged.
	/// </summary>
	internal unsafe static int MtMemRead(MtMem* self, int addr, void* buf, int len)
	{
		return 0;
	}

	internal unsafe static MtMem* MtMemAssign(MtMem* self, MtMem* other)
	{
		return self;
	}

	/// <summary>
	/// Writes the 172-byte entry to the ostream at +8 one byte at a time, flushing after each byte.
	/// Always returns 0. MTRSPWriteMark (36 bytes) and MTTicketWriteEntry (436 bytes) follow the
	/// same pattern.
	/// </summary>
	internal unsafe static int MTRSPWriteEntry(MTRSP* self, RSPEntry* pEntry)
	{
		sbyte* source = (sbyte*)pEntry;
		std.basic_ostream* stream = (std.basic_ostream*)((byte*)self + 8);
		uint remaining = 172u;
		do
		{
			ostreamPut(stream, *source);
			source += 1;
			ostreamFlush(stream);
			remaining -= 1u;
		}
		while (remaining > 0u);
		return 0;
	}

	internal unsafe static int MTRSPWriteMark(MTRSP* self, MRKEntry* pEntry)
	{
		sbyte* source = (sbyte*)pEntry;
		std.basic_ostream* stream = (std.basic_ostream*)((byte*)self + 8);
		uint remaining = 36u;
		do
		{
			ostreamPut(stream, *source);
			source += 1;
			ostreamFlush(stream);
			remaining -= 1u;
		}
		while (remaining > 0u);
		return 0;
	}

	internal unsafe static int MTTicketWriteEntry(MTTicket* self, TCKEntry* pEntry)
	{
		sbyte* source = (sbyte*)pEntry;
		std.basic_ostream* stream = (std.basic_ostream*)((byte*)self + 8);
		uint remaining = 436u;
		do
		{
			ostreamPut(stream, *source);
			source += 1;
			ostreamFlush(stream);
			remaining -= 1u;
		}
		while (remaining > 0u);
		return 0;
	}

	/// <summary>
	/// Waits on the mutex handle at +4. Returns 1 only when the wait returns 0 (acquired); a
	/// timeout or an abandoned mutex gives 0. uint.MaxValue waits forever.
	/// </summary>
	internal unsafe static int MeMutexLock(MeMutex* self, uint dwMilliSeconds)
	{
		return (WaitForSingleObject((void*)*(int*)((byte*)self + 4), dwMilliSeconds) == 0u) ? 1 : 0;
	}

	/// <summary>
	/// Releases the mutex handle at +4. The callers in this class ignore the returned value.
	/// </summary>
	internal unsafe static int MeMutexUnlock(MeMutex* self)
	{
		return (ReleaseMutex((void*)*(int*)((byte*)self + 4)) == 0) ? 1 : 0;
	}

	/// <summary>
	/// Reads the element count at +36 while holding the mutex, so the value is not read while a
	/// concurrent get changes it.
	/// </summary>
	internal unsafe static int MeQCount(MeQ* self)
	{
		MeMutex* mutex = (MeMutex*)((byte*)self + 4);
		MeMutexLock(mutex, uint.MaxValue);
		int result = *(int*)((byte*)self + 36);
		MeMutexUnlock(mutex);
		return result;
	}

	/// <summary>
	/// Removes and returns the data pointer of the head node. On an empty queue, the mutex at +4 is
	/// released during the semaphore wait at +12 so producers can add items. Returns null on a
	/// timeout or when the queue is still empty after waking.
	/// </summary>
	internal unsafe static void* MeQGet(MeQ* self, uint dwMilliSeconds)
	{
		MeMutex* mutex = (MeMutex*)((byte*)self + 4);
		MeMutexLock(mutex, uint.MaxValue);
		if (*(int*)((byte*)self + 32) == 0)
		{
			MeMutexUnlock(mutex);
			// MeSemaphoreWait returns 0 on a timeout or an abandoned wait, and the get then gives
			// up with null.
			if (MeSemaphoreWait((MeSemaphore*)((byte*)self + 12), dwMilliSeconds) == 0)
			{
				return null;
			}
			MeMutexLock(mutex, uint.MaxValue);
		}
		int count = *(int*)((byte*)self + 36);
		// After relocking, the count and head are checked again, because another consumer may have
		// taken the item between the wake-up and the lock.
		if (count == 0)
		{
			MeMutexUnlock(mutex);
			return null;
		}
		MeQElement* head = (MeQElement*)*(int*)((byte*)self + 32);
		if (head == null)
		{
			MeMutexUnlock(mutex);
			return null;
		}
		*(int*)((byte*)self + 36) = count - 1;
		*(int*)((byte*)self + 32) = *(int*)((byte*)head + 4);
		int data = *(int*)head;
		delete(head, 12u);
		MeMutexUnlock(mutex);
		return (void*)data;
	}

	/// <summary>
	/// Zeroes all three fields of a 12-byte node.
	/// </summary>
	internal unsafe static MeQElement* MeQElementInit(MeQElement* self)
	{
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)self = 0;
		return self;
	}

	/// <summary>
	/// Waits on the handle at +4. When signalled, it decrements the count it keeps at +12 and
	/// returns the value at +8. Any other wait result, including 128 (WAIT_ABANDONED), returns 0.
	/// </summary>
	internal unsafe static int MeSemaphoreWait(MeSemaphore* self, uint dwMilliSeconds)
	{
		uint waitResult = WaitForSingleObject((void*)*(int*)((byte*)self + 4), dwMilliSeconds);
		if (waitResult == 0u)
		{
			*(int*)((byte*)self + 12) = *(int*)((byte*)self + 12) + -1;
			return *(int*)((byte*)self + 8);
		}
		if (waitResult == 128u)
		{
			return 0;
		}
		return 0;
	}

	/// <summary>
	/// Adds count to the semaphore and to the count kept at +12. Returns 1 on success and 0 on
	/// failure, leaving the kept count unchanged on failure.
	/// </summary>
	internal unsafe static int MeSemaphoreRelease(MeSemaphore* self, int count)
	{
		if (ReleaseSemaphore((void*)*(int*)((byte*)self + 4), count, null) != 0)
		{
			*(int*)((byte*)self + 12) = *(int*)((byte*)self + 12) + count;
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Probes the port by opening it for read and write (0xC0000000) with no sharing and
	/// OPEN_EXISTING (3). A successful handle is closed at once. The Win32 errors 2 (not found), 5
	/// (access denied) and 87 (invalid parameter) map to their own results; any other error maps to
	/// Other.
	/// </summary>
	internal unsafe static MeSerial.EPort MeSerialCheckPort(char* lpszDevice)
	{
		void* handle = CreateFileW(lpszDevice, 3221225472u, 0u, null, 3u, 0u, null);
		if (handle == (void*)(-1))
		{
			uint lastError = GetLastError();
			switch (lastError)
			{
			case 2u:
				return MeSerial.EPort.MeSerial_PortNotFound;
			case 5u:
				return MeSerial.EPort.MeSerial_PortInUse;
			default:
				if (lastError == 87u)
				{
					return MeSerial.EPort.MeSerial_NameFormat;
				}
				return MeSerial.EPort.MeSerial_Other;
			}
		}
		CloseHandle(handle);
		return MeSerial.EPort.MeSerial_ValidPort;
	}

	/// <summary>
	/// Clears the error at +4. Without a handle it returns 0 immediately. Otherwise it closes the
	/// handle, records GetLastError if CloseHandle fails, and zeroes the handle whatever the
	/// outcome.
	/// </summary>
	internal unsafe static int MeSerialClose(MeSerial* self)
	{
		*(int*)((byte*)self + 4) = 0;
		uint handle = (uint)(*(int*)((byte*)self + 8));
		if (handle == 0u)
		{
			return 0;
		}
		if (CloseHandle((void*)handle) == 0)
		{
			*(int*)((byte*)self + 4) = (int)GetLastError();
		}
		*(int*)((byte*)self + 8) = 0;
		return *(int*)((byte*)self + 4);
	}

	/// <summary>
	/// Returns 6 (ERROR_INVALID_HANDLE) when no port is open. The mask is stored at +16 only after
	/// SetCommMask succeeds; GetMask and GetEvent read it from there.
	/// </summary>
	internal unsafe static int MeSerialSetMask(MeSerial* self, uint dwMask)
	{
		*(int*)((byte*)self + 4) = 0;
		uint handle = (uint)(*(int*)((byte*)self + 8));
		if (handle == 0u)
		{
			*(int*)((byte*)self + 4) = 6;
			return 6;
		}
		if (SetCommMask((void*)handle, dwMask) == 0)
		{
			uint lastError = GetLastError();
			*(int*)((byte*)self + 4) = (int)lastError;
			return (int)lastError;
		}
		*(int*)((byte*)self + 16) = (int)dwMask;
		return *(int*)((byte*)self + 4);
	}

	/// <summary>
	/// Calls WaitCommEvent without an OVERLAPPED structure, so lpOverlapped and dwTimeout are not
	/// used. The event bits are written to +12, where MeSerialGetEvent reads them.
	/// </summary>
	internal unsafe static int MeSerialWaitEvent(MeSerial* self, _OVERLAPPED* lpOverlapped, uint dwTimeout)
	{
		*(int*)((byte*)self + 4) = 0;
		uint handle = (uint)(*(int*)((byte*)self + 8));
		if (handle == 0u)
		{
			*(int*)((byte*)self + 4) = 6;
			return 6;
		}
		if (WaitCommEvent((void*)handle, (uint*)((byte*)self + 12), null) == 0)
		{
			uint lastError = GetLastError();
			*(int*)((byte*)self + 4) = (int)lastError;
			return (int)lastError;
		}
		return *(int*)((byte*)self + 4);
	}

	/// <summary>
	/// Returns GetCommTimeouts' BOOL directly and leaves the error field at +4 untouched.
	/// </summary>
	internal unsafe static int MeSerialGetTimeouts(MeSerial* self, _COMMTIMEOUTS* timeouts)
	{
		return GetCommTimeouts((void*)*(int*)((byte*)self + 8), timeouts);
	}

	/// <summary>
	/// Returns the stored mask when a handle exists. Without one it sets error 6 and returns 0.
	/// </summary>
	internal unsafe static uint MeSerialGetMask(MeSerial* self)
	{
		*(int*)((byte*)self + 4) = 0;
		if (*(int*)((byte*)self + 8) != 0)
		{
			return (uint)(*(int*)((byte*)self + 16));
		}
		*(int*)((byte*)self + 4) = 6;
		return 0u;
	}

	/// <summary>
	/// Builds the purge flags: 5 is PURGE_TXABORT | PURGE_TXCLEAR and 10 is PURGE_RXABORT |
	/// PURGE_RXCLEAR. Example: bTX 1 and bRX 1 give 15, and both 0 give 0.
	/// </summary>
	internal unsafe static int MeSerialPurge(MeSerial* self, int bTX, int bRX)
	{
		*(int*)((byte*)self + 4) = 0;
		uint handle = (uint)(*(int*)((byte*)self + 8));
		if (handle == 0u)
		{
			*(int*)((byte*)self + 4) = 6;
			return 6;
		}
		uint flags;
		if (bTX == 0)
		{
			flags = 0u;
		}
		else
		{
			flags = 5u;
		}
		if (bRX != 0)
		{
			flags |= 10u;
		}
		if (PurgeComm((void*)handle, flags) == 0)
		{
			*(int*)((byte*)self + 4) = (int)GetLastError();
		}
		return *(int*)((byte*)self + 4);
	}

	/// <summary>
	/// Unlike most serial calls, this one does not check the handle first. A missing handle shows
	/// up as the error from FlushFileBuffers.
	/// </summary>
	internal unsafe static int MeSerialFlush(MeSerial* self)
	{
		*(int*)((byte*)self + 4) = 0;
		if (FlushFileBuffers((void*)*(int*)((byte*)self + 8)) == 0)
		{
			*(int*)((byte*)self + 4) = (int)GetLastError();
		}
		return *(int*)((byte*)self + 4);
	}

	/// <summary>
	/// Holds a break on the line for 100 ms. The results of SetCommBreak and ClearCommBreak are not
	/// checked, so on an open port it returns 0.
	/// </summary>
	internal unsafe static int MeSerialSendBreak(MeSerial* self)
	{
		*(int*)((byte*)self + 4) = 0;
		uint handle = (uint)(*(int*)((byte*)self + 8));
		if (handle == 0u)
		{
			*(int*)((byte*)self + 4) = 6;
			return 6;
		}
		SetCommBreak((void*)handle);
		Sleep(100u);
		ClearCommBreak((void*)*(int*)((byte*)self + 8));
		return *(int*)((byte*)self + 4);
	}

	/// <summary>
	/// Returns only the reported events that are also in the stored mask, then clears the reported
	/// events so each is returned once.
	/// </summary>
	internal unsafe static MeSerial.EEvent MeSerialGetEvent(MeSerial* self)
	{
		int result = *(int*)((byte*)self + 16) & *(int*)((byte*)self + 12);
		*(int*)((byte*)self + 12) = 0;
		return (MeSerial.EEvent)result;
	}

	/// <summary>
	/// Sets the first field to 28, the size of the Win32 DCB structure, which SetCommState and
	/// GetCommState expect in DCBlength.
	/// </summary>
	internal unsafe static MeSerial.CDCB* CDCBInit(MeSerial.CDCB* self)
	{
		*(int*)self = 28;
		return self;
	}

	/// <summary>
	/// The character queue pointer is stored at +24, both here and in MeOutSerialClear.
	/// </summary>
	internal unsafe static int MeInSerialClear(MeInSerial* self)
	{
		MeCharQClear((MeCharQ*)*(int*)((byte*)self + 24));
		return 0;
	}

	internal unsafe static int MeOutSerialClear(MeOutSerial* self)
	{
		MeCharQClear((MeCharQ*)*(int*)((byte*)self + 24));
		return 0;
	}

	/// <summary>
	/// Reads the count without taking the queue mutex.
	/// </summary>
	internal unsafe static int MeCharQCount(MeCharQ* self)
	{
		return *(int*)((byte*)self + 44);
	}

	internal unsafe static void MeCharQReset(MeCharQ* self)
	{
		MeCharQClear(self);
	}

	internal unsafe static void* @new(uint _Size, void* _Where, ad.__clr_placement_new_t _Tag)
	{
		return _Where;
	}

	internal unsafe static void ExceptionPtrDestroy(std.exception_ptr* self)
	{
		__ExceptionPtrDestroy(self);
	}

	[SpecialName]
	internal unsafe static std.exception_ptr* ExceptionPtrAssign(std.exception_ptr* self, std.exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy(self, _Rhs);
		return self;
	}

	internal unsafe static void ContainerSwap(std._Container_base0* self, std._Container_base0* other)
	{
	}

	/// <summary>
	/// Copies the first field and zeroes the second, so the copy starts with a cleared +4.
	/// IteratorAssign below copies only the first field.
	/// </summary>
	[SpecialName]
	internal unsafe static std._Iterator_base12* IteratorCopy(std._Iterator_base12* self, std._Iterator_base12* _Right)
	{
		*(int*)((byte*)self + 4) = 0;
		*(int*)self = *(int*)_Right;
		return self;
	}

	internal unsafe static std._Iterator_base12* IteratorAssign(std._Iterator_base12* self, std._Iterator_base12* _Right)
	{
		*(int*)self = *(int*)_Right;
		return self;
	}

	/// <summary>
	/// The length is stored at +12, the capacity at +8 and the buffer at +4.
	/// </summary>
	internal unsafe static int MeStringLength(MeString* self)
	{
		return *(int*)((byte*)self + 12);
	}

	/// <summary>
	/// The capacity at +8 excludes the terminator, so the buffer is MaxStrLen + 1 bytes. The length
	/// at +12 is left as it was.
	/// </summary>
	internal unsafe static void MeStringAlloc(MeString* self, int MaxStrLen)
	{
		*(int*)((byte*)self + 8) = MaxStrLen;
		*(int*)((byte*)self + 4) = (int)malloc((uint)(MaxStrLen + 1));
	}

	/// <summary>
	/// Sets the capacity to (old + 1) * 2, allocates that many bytes plus one, copies the old
	/// contents through their NUL, and frees the old buffer. Example: capacity 10 becomes 22, with
	/// 23 bytes allocated. The length is unchanged.
	/// </summary>
	internal unsafe static void MeStringGrow(MeString* self)
	{
		sbyte* oldBuffer = (sbyte*)*(int*)((byte*)self + 4);
		*(int*)((byte*)self + 8) = *(int*)((byte*)self + 8) + 1;
		int capacity = *(int*)((byte*)self + 8) * 2;
		*(int*)((byte*)self + 8) = capacity;
		void* newBuffer = malloc((uint)(capacity + 1));
		*(int*)((byte*)self + 4) = (int)newBuffer;
		sbyte* source = oldBuffer;
		sbyte* destination = (sbyte*)newBuffer;
		sbyte c;
		do
		{
			c = *source;
			*destination = c;
			source += 1;
			destination += 1;
		}
		while (c != 0);
		free(oldBuffer);
	}

	/// <summary>
	/// An index below 0 or at or past the length at +12 ends the process with exit(1) instead of
	/// returning an error.
	/// </summary>
	internal unsafe static void MeStringCheckIndex(MeString* self, int number)
	{
		if (number < 0 || number >= *(int*)((byte*)self + 12))
		{
			exit(1);
		}
	}

	internal unsafe static void StringSwapProxy(std.basic_string* self, std.basic_string* _Right)
	{
	}

	internal unsafe static std.allocator* ForwardAllocatorRef(std.allocator* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructCharPtr(sbyte** _Obj, sbyte** _Val)
	{
		*_Obj = *_Val;
	}

	internal unsafe static std._String_val* ForwardString(std._String_val* _Val)
	{
		return _Val;
	}

	internal unsafe static std._String_val* MoveString(std._String_val* _Val)
	{
		return ForwardString(_Val);
	}

	internal unsafe static sbyte** ForwardCharPtr(sbyte** _Arg)
	{
		return _Arg;
	}

	internal unsafe static MeString* MeStringAssign(MeString* self, MeString* mestr)
	{
		return bdk(self, mestr);
	}

	/// <summary>
	/// Returns a pointer into the buffer. An out-of-range index ends the process like
	/// MeStringCheckIndex, and the null after it is never returned.
	/// </summary>
	internal unsafe static sbyte* MeStringCharAt(MeString* self, int Index)
	{
		if (Index < 0 || Index >= *(int*)((byte*)self + 12))
		{
			exit(1);
			return null;
		}
		return (sbyte*)*(int*)((byte*)self + 4) + Index;
	}

	/// <summary>
	/// Returns the byte offset of the first match from the buffer start, or -1. An empty string
	/// returns -1 without searching.
	/// </summary>
	internal unsafe static int MeStringIndexOf(MeString* self, sbyte ch)
	{
		int result;
		if (0 >= *(int*)((byte*)self + 12))
		{
			result = -1;
		}
		else
		{
			sbyte* found = strchrNative((sbyte*)*(int*)((byte*)self + 4), ch);
			if (found == null)
			{
				result = -1;
			}
			else
			{
				result = (int)((long)found - (long)(*(int*)((byte*)self + 4)));
			}
		}
		return result;
	}

	/// <summary>
	/// Searching starts at fromIndex, but the result is still measured from the buffer start.
	/// Example: "abcab" with 'b' and fromIndex 2 gives 4. A fromIndex at or past the length returns
	/// -1.
	/// </summary>
	internal unsafe static int MeStringIndexOf(MeString* self, sbyte ch, int fromIndex)
	{
		if (fromIndex >= *(int*)((byte*)self + 12))
		{
			return -1;
		}
		sbyte* found = strchrNative((sbyte*)*(int*)((byte*)self + 4) + fromIndex, ch);
		if (found == null)
		{
			return -1;
		}
		return (int)((long)found - (long)(*(int*)((byte*)self + 4)));
	}

	/// <summary>
	/// Finds the first occurrence of the buffer at mestr+4 with strstr, returning its offset from
	/// the start or -1. An empty self returns -1.
	/// </summary>
	internal unsafe static int MeStringIndexOf(MeString* self, MeString* mestr)
	{
		int result;
		if (0 >= *(int*)((byte*)self + 12))
		{
			result = -1;
		}
		else
		{
			sbyte* pattern = (sbyte*)*(int*)((byte*)mestr + 4);
			sbyte* found = strstrNative((sbyte*)*(int*)((byte*)self + 4), pattern);
			if (found == null)
			{
				result = -1;
			}
			else
			{
				result = (int)((long)found - (long)(*(int*)((byte*)self + 4)));
			}
		}
		return result;
	}

	internal unsafe static int MeStringIndexOf(MeString* self, MeString* mestr, int fromIndex)
	{
		if (fromIndex >= *(int*)((byte*)self + 12))
		{
			return -1;
		}
		sbyte* pattern = (sbyte*)*(int*)((byte*)mestr + 4);
		sbyte* found = strstrNative((sbyte*)*(int*)((byte*)self + 4) + fromIndex, pattern);
		if (found == null)
		{
			return -1;
		}
		return (int)((long)found - (long)(*(int*)((byte*)self + 4)));
	}

	/// <summary>
	/// Delegates with the last valid index, length - 1. The MeString form starts at length minus
	/// the pattern length, the last position where the pattern still fits.
	/// </summary>
	internal unsafe static int MeStringLastIndexOf(MeString* self, sbyte ch)
	{
		return MeStringLastIndexOf(self, ch, *(int*)((byte*)self + 12) - 1);
	}

	internal unsafe static int MeStringLastIndexOf(MeString* self, MeString* mestr)
	{
		return MeStringLastIndexOf(self, mestr, *(int*)((byte*)self + 12) - *(int*)((byte*)mestr + 12));
	}

	/// <summary>
	/// Returns 1 when mestr is a prefix, comparing only the prefix length with strncmp. Example:
	/// "CONNECT 9600" starts with "CONNECT", giving 1. A prefix longer than self gives 0.
	/// </summary>
	internal unsafe static int MeStringStartsWith(MeString* self, MeString* mestr)
	{
		int selfLength = *(int*)((byte*)self + 12);
		int prefixLength = *(int*)((byte*)mestr + 12);
		if (selfLength < prefixLength)
		{
			return 0;
		}
		return (selfLength - prefixLength >= 0 && strncmp((sbyte*)*(int*)((byte*)self + 4), (sbyte*)*(int*)((byte*)mestr + 4), (uint)prefixLength) == 0) ? 1 : 0;
	}

	/// <summary>
	/// Compares at toffset. A toffset beyond length minus prefix length returns 0 because the
	/// prefix would not fit.
	/// </summary>
	internal unsafe static int MeStringStartsWith(MeString* self, MeString* mestr, int toffset)
	{
		int prefixLength = *(int*)((byte*)mestr + 12);
		if (toffset > *(int*)((byte*)self + 12) - prefixLength)
		{
			return 0;
		}
		return (strncmp((sbyte*)*(int*)((byte*)self + 4) + toffset, (sbyte*)*(int*)((byte*)mestr + 4), (uint)prefixLength) == 0) ? 1 : 0;
	}

	/// <summary>
	/// atoi parses the leading decimal number and gives 0 when none is present.
	/// </summary>
	internal unsafe static int MeStringToInt(MeString* self)
	{
		return atoi((sbyte*)*(int*)((byte*)self + 4));
	}

	/// <summary>
	/// Returns the character itself for tab to carriage return (9 to 13) and space (32), otherwise
	/// 0. The nonzero result works as true.
	/// </summary>
	internal static int IsSpace(int ch)
	{
		if (ch >= 9 && ch <= 13)
		{
			return ch;
		}
		if (ch == 32)
		{
			return ch;
		}
		return 0;
	}

	internal unsafe static sbyte* strrchr(sbyte* _String, int _Ch)
	{
		return strrchrNative(_String, _Ch);
	}

	internal unsafe static sbyte* strstr(sbyte* _String, sbyte* _SubString)
	{
		return strstrNative(_String, _SubString);
	}

	internal unsafe static sbyte* strchr(sbyte* _String, int _Ch)
	{
		return strchrNative(_String, _Ch);
	}

	/// <summary>
	/// A nonzero value at +16 means more input remains.
	/// </summary>
	internal unsafe static int MeStringTokenizerHasMore(MeStringTokenizer* self)
	{
		return (*(int*)((byte*)self + 16) != 0) ? 1 : 0;
	}

	/// <summary>
	/// Counts the positions below the value at +16 for which the result of bdg appears in the
	/// delimiter MeString at +20. The source MeString sits at +4.
	/// </summary>
	internal unsafe static int MeStringTokenizerCountDelimiters(MeStringTokenizer* self)
	{
		int count = 0;
		int index = 0;
		if (0 < *(int*)((byte*)self + 16))
		{
			MeString* source = (MeString*)((byte*)self + 4);
			MeString* delimiters = (MeString*)((byte*)self + 20);
			do
			{
				if (MeStringIndexOf(delimiters, bdg(source, index)) >= 0)
				{
					count++;
				}
				index++;
			}
			while (index < *(int*)((byte*)self + 16));
		}
		return count;
	}

	/// <summary>
	/// Waits without a limit on the thread handle at +4 and always returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool MeThreadJoin(MeThread* self)
	{
		WaitForSingleObject((void*)*(int*)((byte*)self + 4), uint.MaxValue);
		return true;
	}

	/// <summary>
	/// Forces the thread at +4 to end with exit code 0.
	/// </summary>
	internal unsafe static void MeThreadKill(MeThread* self)
	{
		TerminateThread((void*)*(int*)((byte*)self + 4), 0u);
	}

	/// <summary>
	/// Sets the stop byte at +8 while holding the mutex at +12. If suspend is nonzero, it then
	/// waits up to that many milliseconds for the thread, still holding the mutex, so other users
	/// of that mutex block during the wait.
	/// </summary>
	internal unsafe static void MeThreadStop(MeThread* self, uint suspend)
	{
		MeMutex* mutex = (MeMutex*)((byte*)self + 12);
		MeMutexLock(mutex, uint.MaxValue);
		*(sbyte*)((byte*)self + 8) = 1;
		if (suspend != 0u)
		{
			WaitForSingleObject((void*)*(int*)((byte*)self + 4), suspend);
		}
		MeMutexUnlock(mutex);
	}

	/// <summary>
	/// Thread entry adapter: takes the MeThread passed as pv and returns MeThreadRun's result as
	/// the exit code.
	/// </summary>
	internal unsafe static uint MeThreadProc(void* pv)
	{
		return (uint)MeThreadRun((MeThread*)pv);
	}

	/// <summary>
	/// The total is stored at +56 and the running count at +52, which MtYModemGetCount reads.
	/// </summary>
	internal unsafe static uint MtYModemGetTotal(MtYModem* self)
	{
		return (uint)(*(int*)((byte*)self + 56));
	}

	internal unsafe static uint MtYModemGetCount(MtYModem* self)
	{
		return (uint)(*(int*)((byte*)self + 52));
	}

	/// <summary>
	/// Sets up a receive: allocates a 1024-byte buffer at +532, copies the name into the transfer
	/// block at +16, sets +560 to 4 and loads the retry and timeout settings from the cdrvxfer_rcv
	/// globals. Both +752 and +756 start at the same maximum retry count. MeZModemEndReceive frees
	/// the buffer.
	/// </summary>
	internal unsafe static int MeZModemInitReceive(MeZModem* self, sbyte* name)
	{
		*(int*)((byte*)self + 532) = (int)malloc(1024u);
		sbyte* source = name;
		sbyte* destination = (sbyte*)((byte*)self + 16);
		sbyte c;
		do
		{
			c = *source;
			*destination = c;
			source += 1;
			destination += 1;
		}
		while (c != 0);
		*(int*)((byte*)self + 536) = 1024;
		*(int*)((byte*)self + 560) = 4;
		*(int*)((byte*)self + 528) = 0;
		*(int*)((byte*)self + 612) = (int)cdrvxfer_rcvflag;
		*(int*)((byte*)self + 540) = cdrvxfer_rcvretrycnt;
		*(int*)((byte*)self + 744) = cdrvxfer_rcvrcvtimeout;
		*(int*)((byte*)self + 748) = cdrvxfer_rcvxmttimeout;
		*(int*)((byte*)self + 756) = cdrvxfer_rcvrcvmaxretry;
		*(int*)((byte*)self + 752) = *(int*)((byte*)self + 756);
		return 0;
	}

	/// <summary>
	/// Mirrors the receive set-up for sending: buffer at +1368, transfer block at +852, status
	/// +1396 set to 4, and the value 40 at +1364, using the cdrvxfer_xmt globals.
	/// </summary>
	internal unsafe static int MeZModemInitSend(MeZModem* self, sbyte* name)
	{
		*(int*)((byte*)self + 1368) = (int)malloc(1024u);
		sbyte* source = name;
		sbyte* destination = (sbyte*)((byte*)self + 852);
		sbyte c;
		do
		{
			c = *source;
			*destination = c;
			source += 1;
			destination += 1;
		}
		while (c != 0);
		*(int*)((byte*)self + 1372) = 1024;
		*(int*)((byte*)self + 1396) = 4;
		*(int*)((byte*)self + 1364) = 40;
		*(int*)((byte*)self + 1448) = (int)cdrvxfer_xmtflag;
		*(int*)((byte*)self + 1376) = cdrvxfer_xmtretrycnt;
		*(int*)((byte*)self + 1580) = cdrvxfer_xmtrcvtimeout;
		*(int*)((byte*)self + 1584) = cdrvxfer_xmtxmttimeout;
		*(int*)((byte*)self + 1592) = cdrvxfer_xmtrcvmaxretry;
		*(int*)((byte*)self + 1588) = *(int*)((byte*)self + 1592);
		return 0;
	}

	/// <summary>
	/// Attaches the serial port at +8 and reloads the receive settings from the cdrvxfer_trcv
	/// globals rather than the cdrvxfer_rcv ones. It also zeroes the received-bytes counter at
	/// +552.
	/// </summary>
	internal unsafe static int MeZModemSetSerial(MeZModem* self, MeSerial* pSerial)
	{
		*(int*)((byte*)self + 8) = (int)pSerial;
		*(int*)((byte*)self + 536) = 1024;
		*(int*)((byte*)self + 560) = 4;
		*(int*)((byte*)self + 528) = 0;
		*(int*)((byte*)self + 612) = (int)cdrvxfer_rcvflag;
		*(int*)((byte*)self + 540) = cdrvxfer_trcvretrycnt;
		*(int*)((byte*)self + 744) = cdrvxfer_trcvrcvtimeout;
		*(int*)((byte*)self + 748) = cdrvxfer_trcvxmttimeout;
		*(int*)((byte*)self + 756) = cdrvxfer_trcvrcvmaxretry;
		*(int*)((byte*)self + 752) = *(int*)((byte*)self + 756);
		*(int*)((byte*)self + 552) = 0;
		return 0;
	}

	/// <summary>
	/// MeZModemRxBytes and MeZModemRxProgress read the same field at +552; RxTotal and RxSize both
	/// read +824.
	/// </summary>
	internal unsafe static uint MeZModemRxBytes(MeZModem* self)
	{
		return (uint)(*(int*)((byte*)self + 552));
	}

	internal unsafe static uint MeZModemRxTotal(MeZModem* self)
	{
		return (uint)(*(int*)((byte*)self + 824));
	}

	/// <summary>
	/// Runs the receive on the block at +16 and returns the status at +560, which was set to 4
	/// during set-up and is read back here.
	/// </summary>
	internal unsafe static int MeZModemReceive(MeZModem* self)
	{
		ZModemReceive(self, (zmodem_ftcs*)((byte*)self + 16));
		return *(int*)((byte*)self + 560);
	}

	internal unsafe static uint MeZModemRxProgress(MeZModem* self)
	{
		return (uint)(*(int*)((byte*)self + 552));
	}

	internal unsafe static uint MeZModemRxSize(MeZModem* self)
	{
		return (uint)(*(int*)((byte*)self + 824));
	}

	/// <summary>
	/// Runs the send on the block at +852 and returns the status at +1396.
	/// </summary>
	internal unsafe static int MeZModemSend(MeZModem* self)
	{
		ZModemSend(self, (zmodem_ftcs*)((byte*)self + 852));
		return *(int*)((byte*)self + 1396);
	}

	internal unsafe static uint MeZModemTxBytes(MeZModem* self)
	{
		return (uint)(*(int*)((byte*)self + 1432));
	}

	internal unsafe static uint MeZModemRxErrors(MeZModem* self)
	{
		return (uint)(*(int*)((byte*)self + 596));
	}

	internal unsafe static uint MeZModemTxErrors(MeZModem* self)
	{
		return (uint)(*(int*)((byte*)self + 1388));
	}

	internal unsafe static uint MeZModemTxTotal(MeZModem* self)
	{
		return (uint)(*(int*)((byte*)self + 1660));
	}

	internal unsafe static int MeZModemReceiveFiles(MeZModem* self)
	{
		ZModemReceiveFiles(self, (zmodem_ftcs*)((byte*)self + 16));
		return *(int*)((byte*)self + 560);
	}

	/// <summary>
	/// Takes no action and reports success.
	/// </summary>
	internal unsafe static int MeZModemAbort(MeZModem* self)
	{
		return 0;
	}

	/// <summary>
	/// Frees the receive buffer allocated by MeZModemInitReceive. MeZModemEndSend frees the send
	/// buffer at +1368 in the same way.
	/// </summary>
	internal unsafe static int MeZModemEndReceive(MeZModem* self)
	{
		free((void*)*(int*)((byte*)self + 532));
		return 0;
	}

	internal unsafe static int MeZModemEndSend(MeZModem* self)
	{
		free((void*)*(int*)((byte*)self + 1368));
		return 0;
	}

	/// <summary>
	/// Takes no action.
	/// </summary>
	internal unsafe static void MeZModemStatus(MeZModem* self, zmodem_ftcs* p, int flg)
	{
	}

	/// <summary>
	/// Throws with both the exception that stopped the load and the one raised while cleaning up,
	/// so neither is lost.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// Registers handler with ModuleUninitializer; InitializeUninitializer uses it to hook
	/// DomainUnload.
	/// </summary>
	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Reads the native GUID layout: a uint at 0, ushorts at 4 and 6, then eight bytes at 8 to 15.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Guid ToGuid(_GUID* guid)
	{
		return new Guid(*(uint*)guid, *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *((byte*)guid + 8), *((byte*)guid + 9), *((byte*)guid + 10), *((byte*)guid + 11), *((byte*)guid + 12), *((byte*)guid + 13), *((byte*)guid + 14), *((byte*)guid + 15));
	}

	/// <summary>
	/// Returns false while the native DllMain reason is 0 or 1 (process detach or attach), and true
	/// for any other reason.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		uint reason = __scrt_native_dllmain_reason;
		switch (reason)
		{
		case 0u:
		case 1u:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Callback that does nothing and returns 0.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int EmptyCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when bhc() holds and ajg is false, or when bhd() holds, ajn is false and the native
	/// start-up state is still its default value.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldInitialize()
	{
		return (bhc() && !ajg) || (bhd() && !ajn && __scrt_current_native_startup_state == default(__scrt_native_startup_state));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool GetEnteredFlag()
	{
		return aje;
	}

	/// <summary>
	/// These reset helpers put each start-up flag and progress marker back to zero or its default.
	/// </summary>
	internal static void ResetInitialized()
	{
		initialized = 0;
	}

	internal static void ResetUninitialized()
	{
		uninitialized = 0;
	}

	internal static void ResetDefaultDomainEntered()
	{
		defaultDomainEntered = false;
	}

	internal static void ResetPerAppDomainProgress()
	{
		perAppDomainProgress = default(Progress);
	}

	internal static void ResetPerProcessProgress()
	{
		perProcessProgress = default(Progress);
	}

	internal static void ResetVtablesProgress()
	{
		vtablesProgress = default(Progress);
	}

	internal static void ResetNativeProgress()
	{
		nativeProgress = default(Progress);
	}

	/// <summary>
	/// Stores the stage message in the handle before calling bhg, so a failure there is reported
	/// with this text.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static void InitializeDefaultAppDomain(LanguageSupport* self)
	{
		SetHandleString((gcroot*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		bhg();
	}

	/// <summary>
	/// Sets the stage message, then registers DomainUnload, so the unload path runs for this
	/// module.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void InitializeUninitializer(LanguageSupport* self)
	{
		SetHandleString((gcroot*)self, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new EventHandler(DomainUnload));
	}

	[SecurityCritical]
	internal static void RunAppExitCallbacks()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the native exit callbacks and clears ajg. If ajk is set, it also runs _cexit, resets
	/// the native start-up state and clears ajk. Finally it clears ajn and returns 0.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int NativeExitCallback(void* cookie)
	{
		_exit_callback();
		ajg = false;
		if (ajk)
		{
			_cexit();
			__scrt_current_native_startup_state = default(__scrt_native_startup_state);
			ajk = false;
		}
		ajn = false;
		return 0;
	}

	/// <summary>
	/// Acts only when initialized is nonzero, and only for the first caller, because
	/// Interlocked.Exchange hands back 0 just once. It decrements ajh, runs the app exit callbacks,
	/// and calls bhx when the count reaches zero.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	[SecurityCritical]
	internal static void DomainUnload(object sender, EventArgs e)
	{
		if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
		{
			bool lastReference = Interlocked.Decrement(ref ajh) == 0;
			RunAppExitCallbacks();
			if (lastReference)
			{
				bhx();
			}
		}
	}

	/// <summary>
	/// Repeats the unload steps after a failed load. Any exception raised here is rethrown as a
	/// nested load exception that carries the original failure as well.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal unsafe static void Cleanup(LanguageSupport* self, Exception innerException)
	{
		try
		{
			bool lastReference = Interlocked.Decrement(ref ajh) == 0;
			RunAppExitCallbacks();
			if (lastReference)
			{
				bhx();
			}
		}
		catch (Exception ex)
		{
			ThrowNestedModuleLoadException(innerException, ex);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Allocates the GC handle that holds the current failure message. LanguageSupportDestroy frees
	/// it.
	/// </summary>
	[SecurityCritical]
	internal unsafe static LanguageSupport* LanguageSupportConstruct(LanguageSupport* self)
	{
		AllocHandle((gcroot*)self);
		return self;
	}

	[SecurityCritical]
	internal unsafe static void LanguageSupportDestroy(LanguageSupport* self)
	{
		FreeHandle((gcroot*)self);
	}

	/// <summary>
	/// Sets the generic failure message, increments ajh, then runs bhu. On any exception it cleans
	/// up only if the increment happened, and throws ModuleLoadException with whatever message the
	/// handle holds at that point, which is the last stage message set.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void LanguageSupportInitialize(LanguageSupport* self)
	{
		bool incremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetHandleString((gcroot*)self, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			// The increment sits in the finally of an empty try inside a constrained region, so a
			// thread abort cannot land between the increment and setting incremented.
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref ajh);
				incremented = true;
			}
			bhu(self);
		}
		catch (Exception ex)
		{
			if (incremented)
			{
				Cleanup(self, ex);
			}
			ThrowModuleLoadException(GetHandleString((gcroot*)self), ex);
		}
		catch
		{
			if (incremented)
			{
				Cleanup(self, null);
			}
			ThrowModuleLoadException(GetHandleString((gcroot*)self), null);
		}
	}

	/// <summary>
	/// The gcroot keeps a GCHandle as an int at offset 0. This reads its target back as a string.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static string GetHandleString(gcroot* self)
	{
		IntPtr value = new IntPtr(*(int*)self);
		GCHandle gcHandle = (GCHandle)value;
		return (string)gcHandle.Target;
	}

	/// <summary>
	/// Replaces the target of the existing handle. The handle itself is not reallocated, so
	/// AllocHandle must already have run.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static gcroot* SetHandleString(gcroot* self, string t)
	{
		IntPtr value = new IntPtr(*(int*)self);
		GCHandle gcHandle = (GCHandle)value;
		gcHandle.Target = t;
		return self;
	}

	/// <summary>
	/// Frees the handle and zeroes the stored value, so the gcroot no longer refers to it.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeHandle(gcroot* self)
	{
		IntPtr value = new IntPtr(*(int*)self);
		GCHandle gcHandle = (GCHandle)value;
		gcHandle.Free();
		*(int*)self = 0;
	}

	/// <summary>
	/// Creates a normal handle with a null target and stores its value as a 32-bit int.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static gcroot* AllocHandle(gcroot* self)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(int*)self = (int)handle.ToPointer();
		return self;
	}

	/// <summary>
	/// Handles only exception records whose first field equals this code. For them it records the
	/// exception and context record as current and calls terminate, which ends the process. Other
	/// records return 0, and the search continues.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityPermission(SecurityAction.Assert, UnmanagedCode = true)]
	internal unsafe static int TerminateFilter(_EXCEPTION_POINTERS* pExPtrs)
	{
		EHExceptionRecord* exRec = (EHExceptionRecord*)*(int*)pExPtrs;
		if (*(int*)exRec != -529697949)
		{
			return 0;
		}
		*(int*)__current_exception() = (int)exRec;
		int contextRecord = *(int*)((byte*)pExPtrs + 4);
		*(int*)__current_exception_context() = contextRecord;
		terminate();
		return 0;
	}

	/// <summary>
	/// Forwards to the overload that takes an unsigned count.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal unsafe static void __ehvec_dtor(void* ptr, uint size, int count, delegate*<void*, void> destructor)
	{
		__ehvec_dtor(ptr, size, (uint)count, destructor);
	}

	/// <summary>
	/// Node layout: next pointer at +0 and facet pointer at +4, 8 bytes in all.
	/// </summary>
	internal unsafe static std._Fac_node* FacNodeInit(std._Fac_node* self, std._Fac_node* _Nextarg, std._Facet_base* _Facptrarg)
	{
		*(int*)self = (int)_Nextarg;
		*(int*)((byte*)self + 4) = (int)_Facptrarg;
		return self;
	}

	/// <summary>
	/// Pops each node from _Fac_head, runs its destructor and frees its 8 bytes until the list is
	/// empty.
	/// </summary>
	internal unsafe static void FacTidyRegDestroy(std._Fac_tidy_reg_t* _Fac_tidy_reg)
	{
		if (_Fac_head != null)
		{
			do
			{
				std._Fac_node* node = _Fac_head;
				_Fac_head = (std._Fac_node*)*(int*)_Fac_head;
				FacNodeDestroy(node);
				delete(node, 8u);
			}
			while (_Fac_head != null);
		}
	}

	internal unsafe static void* FacNodeScalarDelete(std._Fac_node* self, uint flags)
	{
		FacNodeDestroy(self);
		if ((flags & 1u) != 0u)
		{
			delete(self, 8u);
		}
		return self;
	}

	/// <summary>
	/// Registers FacTidy with the managed at-exit list so the facet list is cleaned up at exit.
	/// </summary>
	internal unsafe static void RegisterFacTidy()
	{
		_atexit_m(&FacTidy);
	}

	/// <summary>
	/// Allocates an 8-byte node and links it in front of _Fac_head with the facet pointer. The
	/// completed flag makes the finally free the node if anything throws before linking is
	/// finished.
	/// </summary>
	internal unsafe static void FacetRegister(std._Facet_base* _This)
	{
		std._Fac_node* node = (std._Fac_node*)@new(8u);
		bool completed = false;
		std._Fac_node* head;
		try
		{
			if (node != null)
			{
				*(int*)node = (int)_Fac_head;
				*(int*)((byte*)node + 4) = (int)_This;
				head = node;
			}
			else
			{
				head = null;
			}
			completed = true;
		}
		finally
		{
			if (!completed)
			{
				delete(node, 8u);
			}
		}
		_Fac_head = head;
	}

	/// <summary>
	/// Turns the stored raw value back into a boxed GCHandle, or returns null when no handle is
	/// stored.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ValueType GetLockHandle()
	{
		if (lockHandle != null)
		{
			IntPtr value = new IntPtr(lockHandle);
			return (ValueType)GCHandle.FromIntPtr(value);
		}
		return null;
	}

	/// <summary>
	/// Clears the raw handle before passing value to bir.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void SetLockObject(object value)
	{
		lockHandle = null;
		bir(value);
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool LockExists()
	{
		return bis() != null;
	}

	/// <summary>
	/// Creates a new lock object and restarts the count at 0 when none exists, then counts this
	/// reference. Example: the first InitializeLock leaves lockRefCount at 1.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void AddLockReference()
	{
		if (!LockExists())
		{
			SetLockObject(new object());
			lockRefCount = 0;
		}
		lockRefCount++;
	}

	/// <summary>
	/// When the count drops to 0, bit is called.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLockReference()
	{
		lockRefCount--;
		if (lockRefCount == 0)
		{
			bit();
		}
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnterLock()
	{
		Monitor.Enter(bis());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ExitLock()
	{
		Monitor.Exit(bis());
	}

	/// <summary>
	/// Enters the lock only when it exists, and reports whether it did. TryExitLock mirrors this
	/// for leaving.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (LockExists())
		{
			EnterLock();
			result = true;
		}
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (LockExists())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Adds a reference and reports whether a lock object now exists. The at-exit initialisers
	/// proceed only when it does.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitializeLock()
	{
		AddLockReference();
		return LockExists();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void UninitializeLock()
	{
		ReleaseLockReference();
	}

	/// <summary>
	/// Appends func to an encoded exit-function list while holding the lock. Returns 0 when stored,
	/// and -1 for a null func, a missing lock or an allocation failure. The begin and end pointers
	/// are decoded for the work and encoded again afterwards; the size counts 4-byte entries.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		delegate*<void> registered = null;
		if (func == null)
		{
			return -1;
		}
		if (TryEnterLock())
		{
			try
			{
				try
				{
					delegate*<void>* begin = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitbegin_e);
					delegate*<void>* end = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitend_e);
					int usedBytes = (int)((byte*)end - (byte*)begin);
					// The list is full when the used entries are at least the capacity. Example:
					// capacity 32 with 32 used entries (128 bytes) gives 31 < 32, so it grows;
					// with 31 entries, 31 < 31 is false and it does not.
					if (*__pexit_list_size - 1u < (uint)usedBytes >> 2)
					{
						try
						{
							// Grows by the current byte size, capped at 2048 bytes (512 entries).
							// Example: 32 entries (128 bytes) become 64 entries (256 bytes), and
							// 1024 entries (4096 bytes) become 1536.
							uint currentBytes = *__pexit_list_size * 4u;
							uint increment;
							if (currentBytes < 2048u)
							{
								increment = currentBytes;
							}
							else
							{
								increment = 2048u;
							}
							IntPtr newBlock = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(currentBytes + increment)));
							end = (delegate*<void>*)((byte*)newBlock.ToPointer() + usedBytes);
							begin = (delegate*<void>*)newBlock.ToPointer();
							uint size = *__pexit_list_size;
							uint growth;
							if (512u < size)
							{
								growth = 512u;
							}
							else
							{
								growth = size;
							}
							*__pexit_list_size = size + growth;
						}
						catch (OutOfMemoryException)
						{
							// If the larger reallocation fails, it tries again with room for only
							// 4 more entries (16 bytes) and shifts end by the distance the block
							// moved. If this attempt also throws, the outer catch leaves
							// registered null and the call returns -1.
							IntPtr newBlock = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(*__pexit_list_size * 4u + 16u)));
							end = (delegate*<void>*)((byte*)end + ((byte*)newBlock.ToPointer() - (byte*)begin));
							begin = (delegate*<void>*)newBlock.ToPointer();
							*__pexit_list_size = *__pexit_list_size + 4u;
						}
					}
					*(int*)end = (int)(void*)func;
					// func is stored in the free slot and end moves forward by one 4-byte entry
					// before both pointers are encoded again.
					end = (delegate*<void>*)((byte*)end + 4);
					registered = func;
					*(int*)__ponexitbegin_e = (int)EncodePointer(begin);
					*(int*)__ponexitend_e = (int)EncodePointer(end);
				}
				catch (OutOfMemoryException)
				{
				}
			}
			finally
			{
				// Leaves the lock even when an exception occurred, keeping TryEnterLock and
				// TryExitLock paired.
				TryExitLock();
			}
			if (registered != null)
			{
				return 0;
			}
		}
		return -1;
	}

	/// <summary>
	/// Sets up an empty managed exit list of 128 bytes (32 entries), with begin and end equal and
	/// stored encoded. Returns 1 only when the lock could be initialised.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		int result = 0;
		if (InitializeLock())
		{
			IntPtr block = Marshal.AllocHGlobal(128);
			__onexitbegin_m = (delegate*<void>*)EncodePointer(block.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size = 32u;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Does the same for the app-domain list, but returns 1 even when the lock could not be set up
	/// and no list was allocated.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		if (InitializeLock())
		{
			IntPtr block = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(block.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a metadata method token, resolves it in this module and returns
	/// the method's native function pointer.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
