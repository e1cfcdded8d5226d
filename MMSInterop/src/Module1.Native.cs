/*
 * The declarations of the native types and functions that the module code (Module1.cs) reaches
 * only by pointer. The types are empty: the code reads their fields by raw offsets. The functions
 * and fields are declared as Module1 declares its own native ones, without bodies: their bodies
 * are native code of the library.
 */
using System;
using System.Runtime.CompilerServices;
using static System.Runtime.CompilerServices.MethodImplOptions;

namespace std {
	/// <summary>
	/// Nested types such as basic_ostream.sentry and basic_filebuf._Initfl let signatures name them
	/// by their C++ path. _Initfl's only member, _Openfl, has the value 0.
	/// </summary>
	struct basic_ostream { internal struct sentry { } } struct _String_val { internal struct _Bxty { } } struct basic_filebuf { internal enum _Initfl { _Openfl } }
	struct locale { internal struct id { } internal struct _Locimp { } internal struct facet { } }
	/// <summary>
	/// _Compressed_pair takes two type parameters but, like the rest, holds no fields, so each
	/// closed form of it is just another empty pointer target.
	/// </summary>
	struct basic_ios { } struct basic_streambuf { } struct basic_string { } struct allocator { } struct _Compressed_pair<_Ty1, _Ty2> { } struct basic_fstream { } struct codecvt { } struct fpos { } struct unique_ptr { }
	struct default_delete { } struct basic_istream { } struct basic_iostream { } struct hx { } struct hy { } struct ios_base { } struct codecvt_base { } struct _Lockit { }
	struct _Fake_proxy_ptr_impl { } struct _Fake_allocator { } struct _Container_base0 { } struct _Facet_base { } struct _Zero_then_variadic_args_t { }
	struct exception_ptr { } struct _Iterator_base12 { } struct _Fac_node { } struct _Fac_tidy_reg_t { }
}
namespace NorveTia { struct MMSZModem { } }
namespace ad { struct __clr_placement_new_t { } }

/// <summary>
/// The enums and CDCB sit inside MeSerial so that the serial signatures below can name them as
/// MeSerial.EBaudrate, MeSerial.EParity and so on.
/// </summary>
struct MeSerial {
	/// <summary>
	/// These five enums declare no members, so each one carries whatever integer is cast to it,
	/// with 0 as its default.
	/// </summary>
	internal enum EBaudrate { } internal enum EDataBits { } internal enum EParity { } internal enum EStopBits { } internal enum EEvent { }
	/// <summary>
	/// Members take values in order from 0: MeSerial_ValidPort is 0, MeSerial_PortNotFound 1,
	/// MeSerial_PortInUse 2, MeSerial_NameFormat 3 and MeSerial_Other 4.
	/// </summary>
	internal enum EPort { MeSerial_ValidPort, MeSerial_PortNotFound, MeSerial_PortInUse, MeSerial_NameFormat, MeSerial_Other }
	internal struct CDCB { }
}
struct MeZModem { } struct MeString { } struct MtFile { } struct MeFile { } struct MtDosFile { } struct MeDisto { } struct MeDSP { }
struct MtYModem { } struct MtBinXfer { } struct MeThread { } struct MeCharQ { } struct MTCommander { } struct MtMem { } struct MeStringTokenizer { }
struct MeSemaphore { } struct MeQ { } struct MeQElement { } struct MeMutex { } struct MTRSP { } struct MeOutSerial { } struct MeInSerial { }
struct MeModem { } struct MTTicket { } struct MTLog { } struct MRKEntry { } struct HDREntry { } struct TCKEntry { } struct RSPEntry { }
struct _DistoMeasurementData { } struct _DSP_HEADER { } struct LanguageSupport { } struct gcroot { }
struct _iobuf { } struct _SECURITY_ATTRIBUTES { } struct _OVERLAPPED { } struct _Mbstatet { } struct _COMMTIMEOUTS { } struct tm { }
struct __std_exception_data { } struct _DCB { } struct _COMSTAT { } struct _EXCEPTION_POINTERS { } struct _GUID { } struct zmodem_meminfo { }
struct zmodem_ftcs { } struct stat { } struct _stat64i32 { } struct _s__ThrowInfo { } struct EHExceptionRecord { }
/// <summary>
/// Neither enum declares members, so a field of either type, such as
/// __scrt_current_native_startup_state, starts at 0 and holds any integer cast into it.
/// </summary>
enum Progress { } enum __scrt_native_startup_state { }

class ThisModule { }
class ModuleLoadException : Exception {
	/// <summary>
	/// inner defaults to null, so a caller can pass only the message; the base Exception keeps
	/// both, as Message and InnerException.
	/// </summary>
	internal ModuleLoadException(string message, Exception inner = null) : base(message, inner) { }
}
class ModuleLoadExceptionHandlerException : ModuleLoadException {
	internal ModuleLoadExceptionHandlerException(string message, Exception inner, Exception nested) : base(message, inner) { }
}
class ModuleUninitializer {
	/// <summary>
	/// A single shared instance is created when the class is first used, and handlers reach the
	/// unload event through it.
	/// </summary>
	internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
	/// <summary>
	/// Each call adds one more subscription to the current AppDomain's DomainUnload event. A
	/// handler added twice therefore runs twice when the domain unloads, and handlers run in the
	/// order they were added.
	/// </summary>
	internal void AddHandler(EventHandler handler) => AppDomain.CurrentDomain.DomainUnload += handler;
}

internal unsafe partial class Module1 {
	internal static bool ajg, ajn, ajk, aje;
	/// <summary>
	/// Like every static field here, these ints stay 0 until code assigns them. The cdrvxfer group
	/// has four settings under each of its rcv, xmt and trcv prefixes.
	/// </summary>
	internal static int ajh, cdrvxfer_rcvretrycnt, cdrvxfer_rcvrcvtimeout, cdrvxfer_rcvxmttimeout, cdrvxfer_rcvrcvmaxretry,
		cdrvxfer_xmtretrycnt, cdrvxfer_xmtrcvtimeout, cdrvxfer_xmtxmttimeout, cdrvxfer_xmtrcvmaxretry,
		cdrvxfer_trcvretrycnt, cdrvxfer_trcvrcvtimeout, cdrvxfer_trcvxmttimeout, cdrvxfer_trcvrcvmaxretry;
	internal static uint __exit_list_size, __scrt_native_dllmain_reason, cdrvxfer_rcvflag, cdrvxfer_xmtflag;
	internal static std._Fac_node* _Fac_head;
	/// <summary>
	/// Each of the two is a pointer to a slot holding a parameterless, void-returning managed
	/// function pointer, and both are null until assigned.
	/// </summary>
	internal static delegate*<void>* __onexitbegin_m, __onexitend_m;
	internal static __scrt_native_startup_state __scrt_current_native_startup_state;

	/// <summary>
	/// MethodImplOptions.Unmanaged marks each body as native code, and PreserveSig keeps each
	/// signature exactly as declared. device is a char*, so in C# it points at 16-bit UTF-16
	/// characters, unlike the sbyte characters of the MeString functions below.
	/// </summary>
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeSerialOpen(MeSerial* self, char* device, uint inQueue, uint outQueue, bool overlapped);
	/// <summary>
	/// The four settings are typed by the memberless MeSerial enums, so each value passed is an
	/// integer cast to that enum type.
	/// </summary>
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeSerialSetParams(MeSerial* self, MeSerial.EBaudrate baud, MeSerial.EDataBits bits, MeSerial.EParity parity, MeSerial.EStopBits stop);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeSerialSetReadTimeouts(MeSerial* self, uint interval, uint multiplier, uint constant);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeSerialSetWriteTimeouts(MeSerial* self, uint multiplier, uint constant);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int ama(MeDisto* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int amb(MeDisto* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeDistoReadMeasurement(MeDisto* self, _DistoMeasurementData* data);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeDistoLaserOn(MeDisto* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeDistoLaserOff(MeDisto* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int amh(MeDisto* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeDspSendHeader(MeDSP* self, _DSP_HEADER* header, uint suspend);
	/// <summary>
	/// length is a ushort, so a single call can carry at most 65535 bytes of data.
	/// </summary>
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeDspSendData(MeDSP* self, byte* data, ushort length, uint suspend);
	/// <summary>
	/// confLength and the count behind read are both ushort, so neither can exceed 65535. Because
	/// read is a pointer, the function can write a value back to the caller.
	/// </summary>
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeDspReceive(MeDSP* self, _DSP_HEADER* header, byte* confData, ushort confLength, ushort* read, uint suspend);
	/// <summary>
	/// The three ZModem calls return no value. Apart from the instance, their only argument is the
	/// caller's zmodem_ftcs block, passed by pointer.
	/// </summary>
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void ZModemSend(MeZModem* self, zmodem_ftcs* ftcs);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void ZModemReceive(MeZModem* self, zmodem_ftcs* ftcs);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void ZModemReceiveFiles(MeZModem* self, zmodem_ftcs* ftcs);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void MtFileDestroy(MtFile* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void MtDosFileDestroy(MtDosFile* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void MtYModemDestroy(MtYModem* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeThreadRun(MeThread* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern MeString* bdj(MeString* self, MeString* other);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern MeString* bdk(MeString* self, MeString* other);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern sbyte bdg(MeString* self, int index);
	/// <summary>
	/// The two overloads differ only in the second parameter: an sbyte picks the single-character
	/// form and a MeString* the string form. C# chooses between them by the argument's type.
	/// </summary>
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeStringLastIndexOf(MeString* self, sbyte ch, int fromIndex);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int MeStringLastIndexOf(MeString* self, MeString* other, int fromIndex);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void ThrowBadArrayNewLength();
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void ThrowStringOutOfRange();
	/// <summary>
	/// offset and count are unsigned, so a negative int cast to uint arrives as a large number; for
	/// example, -1 becomes 4294967295.
	/// </summary>
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern std.basic_string* StringEraseUnchecked(std.basic_string* self, uint offset, uint count);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void arn(std.basic_fstream* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void FilebufInit(std.basic_filebuf* self, _iobuf* file, std.basic_filebuf._Initfl which);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern std.codecvt* UseCodecvtFacet(std.locale* locale);
	/// <summary>
	/// The result has the stream's own pointer type, so calls can be chained by passing each result
	/// as the next stream.
	/// </summary>
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern std.basic_ostream* InsertString(std.basic_ostream* stream, sbyte* value);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void ayb(std.hx* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void ayf(std.hy* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void FacNodeDestroy(std._Fac_node* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void FacTidy();
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern bool bhc();
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern bool bhd();
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void bhg();
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void bhu(LanguageSupport* self);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void bhx();
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void bir(object value);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern object bis();
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void bit();
	/// <summary>
	/// delegate*&lt;void&gt; with no calling convention is a managed function pointer. func must
	/// therefore come from a static managed method with no parameters and no result, taken as
	/// &amp;Method.
	/// </summary>
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern int _atexit_m(delegate*<void> func);
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void _app_exit_callback();
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void _exit_callback();
	/// <summary>
	/// dtor is a managed function pointer that takes one void* and returns nothing; size and count
	/// are passed as separate unsigned values.
	/// </summary>
	[MethodImpl(Unmanaged | PreserveSig)] internal static extern void __ehvec_dtor(void* ptr, uint size, uint count, delegate*<void*, void> dtor);
}
