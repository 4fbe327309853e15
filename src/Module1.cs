/*
 * Supplies the native-style helpers behind a Windows Forms program. It covers raw-pointer
 * containers for points, point lists, colors, unsigned integers and short-buffer strings, each
 * container held as three 32-bit words: begin, end and capacity end. It also covers geometry for
 * lines, cubic Béziers, angles and six-float affine transforms, path-command parsing, and teardown
 * of parser data kept as linked lists released with free. Container growth runs from the *Growth
 * methods through the allocate* methods and allocateLargeBlock to @new and CrtHeap. Module loading
 * raises domainCount in initializeLanguageSupport, and domainUnload or cleanupOnFailure undo it.
 * The exit-callback lists are stored as encoded pointers and edited only under the
 * reference-counted lock.
 */
using Svg;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;

internal partial class Module1 {
    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one fixed address.
    /// resetInitializedVtables sets this one back to NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static f.Progress initializedVtables;
    /// <summary>
    /// The first domainUnload that gets past its initialized check sets this to 1 with
    /// Interlocked.Exchange, and later unload calls then skip the exit callbacks.
    /// resetUninitialized clears it to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int uninitialized;
    /// <summary>
    /// Set back to NotStarted by resetInitializedNative, independently of the other progress
    /// fields.
    /// </summary>
    [FixedAddressValueType]
    internal static f.Progress initializedNative;
    /// <summary>
    /// domainUnload does nothing at all while this is 0, so unload events before initialization run
    /// no exit callbacks. resetInitialized clears it.
    /// </summary>
    [FixedAddressValueType]
    internal static int initialized;
    /// <summary>
    /// Set back to NotStarted by resetInitializedPerProcess.
    /// </summary>
    [FixedAddressValueType]
    internal static f.Progress initializedPerProcess;
    /// <summary>
    /// resetIsDefaultDomain sets this to false.
    /// </summary>
    [FixedAddressValueType]
    internal static bool isDefaultDomain;
    /// <summary>
    /// Set back to NotStarted by resetInitializedPerAppDomain.
    /// </summary>
    [FixedAddressValueType]
    internal static f.Progress initializedPerAppDomain;
    /// <summary>
    /// Holds an EncodePointer result, not a usable address. _initatexit_app_domain sets it equal to
    /// the begin value, which marks an empty list.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Holds a GCHandle value as a pointer. getLockHandle returns null while it is null, and
    /// setLockHandle clears it before a new lock object is stored.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* lockHandle;
    /// <summary>
    /// Counts lockAddRef calls still outstanding. lockRelease frees the lock object once the count
    /// falls back to 0, and lockAddRef restarts it at 0 when it has to create a new lock.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockRefCount;
    /// <summary>
    /// Capacity of the app-domain exit list in 4-byte entries. It starts at 32, matching the
    /// 128-byte block allocated by _initatexit_app_domain.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Encoded begin of the app-domain exit list. It must go through DecodePointer before any
    /// arithmetic, as _atexit_helper does with its list bounds.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Reverses EncodePointer. _atexit_helper decodes the stored list bounds before it measures or
    /// extends the list.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint="DecodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    public static unsafe extern void* DecodePointer(void* _Ptr);

    /// <summary>
    /// The exit-list begin and end values are stored only in encoded form. Every reader must pass
    /// them through DecodePointer first, and every writer must encode again after changing them.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint="EncodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static unsafe extern void* EncodePointer(void* _Ptr);

    [DllImport(@"ucrtbase.dll", 
               EntryPoint="_invalid_parameter_noinfo_noreturn", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _invalid_parameter_noinfo_noreturn();

    [DllImport(@"VCRUNTIME140.dll", 
               EntryPoint="__CxxQueryExceptionSize", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [DllImport(@"VCRUNTIME140.dll", 
               EntryPoint="_CxxThrowException", 
               CallingConvention=CallingConvention.StdCall, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [DllImport(@"VCRUNTIME140.dll", 
               EntryPoint="__CxxDetectRethrow", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int __CxxDetectRethrow(void* p0);

    [DllImport(@"VCRUNTIME140.dll", 
               EntryPoint="__CxxUnregisterExceptionObject", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport(@"VCRUNTIME140.dll", 
               EntryPoint="__CxxExceptionFilter", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    /// <summary>
    /// The msvcrt file and string imports use the C calling convention, 32-bit uint sizes and FILE
    /// pointers typed as _iobuf.
    /// </summary>
    [DllImport(@"msvcrt", 
               EntryPoint="fwrite", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern uint fwrite(void* p0, uint p1, uint p2, _iobuf* p3);

    [DllImport(@"MSVCP140.dll", 
               EntryPoint="__ExceptionPtrDestroy", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern void __ExceptionPtrDestroy(void* p0);

    internal static unsafe void delete(void* p0, uint p1) {
        CrtHeap.release(p0);
    }

    [DllImport(@"VCRUNTIME140.dll", 
               EntryPoint="__std_exception_copy", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

    /// <summary>
    /// Declared with the decorated export name of the length-error thrower, taking a
    /// zero-terminated message.
    /// </summary>
    [DllImport(@"MSVCP140.dll", 
               EntryPoint="?_Xlength_error@std@@YAXPBD@Z", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern void throwLengthError(sbyte* p0);

    [DllImport(@"MSVCP140.dll", 
               EntryPoint="__ExceptionPtrCopy", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern void __ExceptionPtrCopy(void* p0, void* p1);

    [DllImport(@"msvcrt", 
               EntryPoint="fclose", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int fclose(_iobuf* p0);

    /// <summary>
    /// Plain allocation with no size adjustment. A size of 0 is passed straight to
    /// CrtHeap.allocate; allocate, allocateChars and the typed allocators check for 0 first and
    /// return null instead.
    /// </summary>
    internal static unsafe void* @new(uint p0) {
        return CrtHeap.allocate(p0);
    }

    [DllImport(@"msvcrt", 
               EntryPoint="fopen", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern _iobuf* fopen(sbyte* p0, sbyte* p1);

    [DllImport(@"VCRUNTIME140.dll", 
               EntryPoint="__CxxRegisterExceptionObject", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport(@"msvcrt", 
               EntryPoint="memmove", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern void* memmove(void* p0, void* p1, uint p2);

    /// <summary>
    /// Identical to delete: the size is ignored and the block is released through CrtHeap.
    /// </summary>
    internal static unsafe void deleteArray(void* p0, uint p1) {
        CrtHeap.release(p0);
    }

    [DllImport(@"VCRUNTIME140.dll", 
               EntryPoint="__std_exception_destroy", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern void __std_exception_destroy(__std_exception_data* p0);

    internal static unsafe void* malloc(uint p0) {
        return CrtHeap.allocate(p0);
    }

    [DllImport(@"msvcrt", 
               EntryPoint="fread", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern uint fread(void* p0, uint p1, uint p2, _iobuf* p3);

    /// <summary>
    /// Wrapped by strchr further down, which only forwards to it.
    /// </summary>
    [DllImport(@"msvcrt", 
               EntryPoint="strchr", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern sbyte* strchrNative(sbyte* p0, int p1);

    [DllImport(@"msvcrt", 
               EntryPoint="strstr", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern sbyte* strstr(sbyte* p0, sbyte* p1);

    /// <summary>
    /// Used by deletePaths, deleteGradientData, deleteParser and nsvgDelete to release list nodes
    /// and the buffers they own.
    /// </summary>
    internal static unsafe void free(void* p0) {
        CrtHeap.release(p0);
    }

    [DllImport(@"msvcrt", 
               EntryPoint="strtol", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int strtol(sbyte* p0, sbyte** p1, int p2);

    [DllImport(@"msvcrt", 
               EntryPoint="strncmp", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int strncmp(sbyte* p0, sbyte* p1, uint p2);

    [DllImport(@"msvcrt", 
               EntryPoint="strncpy", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern sbyte* strncpy(sbyte* p0, sbyte* p1, uint p2);

    [DllImport(@"msvcrt", 
               EntryPoint="strtoll", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern long strtoll(sbyte* p0, sbyte** p1, int p2);

    [DllImport(@"msvcrt", 
               EntryPoint="fseek", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int fseek(_iobuf* p0, int p1, int p2);

    /// <summary>
    /// Resizes through CrtHeap.reallocate. The returned pointer replaces p0, which must not be used
    /// afterwards if the block moved.
    /// </summary>
    internal static unsafe void* realloc(void* p0, uint p1) {
        return CrtHeap.reallocate(p0, p1);
    }

    [DllImport(@"msvcrt", 
               EntryPoint="ftell", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int ftell(_iobuf* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern void* _getFiberPtrId();

    /// <summary>
    /// defaultDomainExitCallback calls this only when nativeInitializedByConstructor is set.
    /// </summary>
    [DllImport(@"ucrtbase.dll", 
               EntryPoint="_cexit", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [DllImport(@"KERNEL32.dll", 
               EntryPoint="Sleep", 
               CallingConvention=CallingConvention.StdCall, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [DllImport(@"msvcrt", 
               EntryPoint="abort", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [DllImport(@"VCRUNTIME140.dll", 
               EntryPoint="__FrameUnwindFilter", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport(@"VCRUNTIME140.dll", 
               EntryPoint="__current_exception_context", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern void** __current_exception_context();

    [DllImport(@"ucrtbase.dll", 
               EntryPoint="terminate", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    [DllImport(@"VCRUNTIME140.dll", 
               EntryPoint="__current_exception", 
               CallingConvention=CallingConvention.Cdecl, 
               SetLastError=true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe extern void** __current_exception();

    /// <summary>
    /// Placement form: it returns _Where without allocating, so the caller constructs an object
    /// into memory it already owns. The size and the tag are ignored.
    /// </summary>
    internal static unsafe void* @new(uint size, void* _Where, r.__clr_placement_new_t tag) {
        return _Where;
    }

    internal static float fabsf(float _X) {
        return ((Math.Abs(_X)));
    }

    /// <summary>
    /// Same placement behavior without the tag argument: no allocation, and _Where comes back
    /// unchanged.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where) {
        return _Where;
    }

    /// <summary>
    /// Unlike the C library function of this name, this overload takes and returns float.
    /// </summary>
    internal static float fabs(float _Xx) {
        return ((Math.Abs(_Xx)));
    }

    internal static unsafe void destroyExceptionPtr(std.exception_ptr* self) {
        __ExceptionPtrDestroy((void*)self);
    }

    /// <summary>
    /// Copies _Rhs into self through __ExceptionPtrCopy and returns self, so assignments can be
    /// chained.
    /// </summary>
    [SpecialName]
    internal static unsafe std.exception_ptr* assignExceptionPtr(std.exception_ptr* self, std.exception_ptr* _Rhs) {
        __ExceptionPtrCopy((void*)self, (void*)_Rhs);
        return self;
    }

    internal static int intLimit() {
        return int.MaxValue;
    }

    internal static unsafe void* allocateBytes(uint _Bytes) {
        return @new(_Bytes);
    }

    internal static uint passLength(uint _Len) {
        return _Len;
    }

    /// <summary>
    /// These three container hooks have empty bodies, so calling them has no effect.
    /// </summary>
    internal static unsafe void containerOrphanAll(std._Container_base0* self) {
    }

    internal static unsafe void containerSwap(std._Container_base0* self, std._Container_base0* other) {
    }

    internal static unsafe void containerAllocProxy(std._Container_base0* self, std._Fake_allocator* allocator) {
    }

    /// <summary>
    /// Copies only the first 32-bit word of _Parent into self, or writes 0 when _Parent is null. No
    /// other part of either object is read or written.
    /// </summary>
    internal static unsafe void adoptParent(std._Iterator_base12* self, std._Container_base12* _Parent) {
        if (_Parent != null) {
            *(int*)self = *(int*)_Parent;
        }
        else {
            *(int*)self = 0;
        }
    }

    internal static unsafe std._Fake_proxy_ptr_impl* fakeProxyInit(std._Fake_proxy_ptr_impl* self, std._Fake_allocator* allocator, std._Container_base0* container) {
        return self;
    }

    internal static unsafe void fakeProxyRelease(std._Fake_proxy_ptr_impl* self) {
    }

    /// <summary>
    /// A Point is two floats, x at offset 0 and y at offset 4. Each makePoint overload writes both
    /// and returns self for chaining; this one zeroes both.
    /// </summary>
    internal static unsafe Point* makePoint(Point* self) {
        *(float*)self = 0.0f;
        *(float*)((byte*)self + 4) = 0.0f;
        return self;
    }

    /// <summary>
    /// Copies x and y from pt one float at a time, so pt and self may be the same address.
    /// </summary>
    [SpecialName]
    internal static unsafe Point* makePoint(Point* self, Point* pt) {
        *(float*)self = *(float*)pt;
        *(float*)((byte*)self + 4) = *(float*)((byte*)pt + 4);
        return self;
    }

    /// <summary>
    /// Reads both components through pointers, so they may come from any float storage.
    /// </summary>
    internal static unsafe Point* makePoint(Point* self, float* _x, float* _y) {
        *(float*)self = *_x;
        *(float*)((byte*)self + 4) = *_y;
        return self;
    }

    /// <summary>
    /// A Color is three signed bytes, red, green and blue at offsets 0, 1 and 2, with no padding.
    /// This overload zeroes all three.
    /// </summary>
    internal static unsafe Color* makeColor(Color* self) {
        *(sbyte*)self = (sbyte)0;
        *(sbyte*)((byte*)self + 1) = (sbyte)0;
        *(sbyte*)((byte*)self + 2) = (sbyte)0;
        return self;
    }

    /// <summary>
    /// Each int is truncated to its low 8 bits. For example 200 becomes the byte 0xC8, read back as
    /// −56 through sbyte, and 256 becomes 0. No range check is made.
    /// </summary>
    internal static unsafe Color* makeColor(Color* self, int _r, int _g, int _b) {
        *(sbyte*)self = (sbyte)_r;
        *(sbyte*)((byte*)self + 1) = (sbyte)_g;
        *(sbyte*)((byte*)self + 2) = (sbyte)_b;
        return self;
    }

    /// <summary>
    /// Draws a line between each consecutive pair of points, so n points give n − 1 calls to
    /// drawLine. Points are 8 bytes each, from begin at offset 0 up to end at offset 4.
    /// </summary>
    internal static unsafe void drawPath(std.PointVector* path, Color* c, std.ColorVector* data, int w, int h) {
        int first;
        int index = 1;
        first = *(int*)path;
        // The byte length masked with −8 must exceed 8, which needs at least two points. For 0 or
        // 8 bytes nothing is drawn. With 3 points (24 bytes) index runs 1 and 2, drawing segments
        // 0–1 and 1–2.
        if (8 < (*(int*)((byte*)path + 4) - first & -8)) {
            do {
                drawLine((Point*)(index * 8 + first - 8), (Point*)(index * 8 + first), c, data, w, h);
                ++index;
                // begin and the count are reread from the vector on each pass rather than cached
                // before the loop.
                first = *(int*)path;
            }
            while (index < *(int*)((byte*)path + 4) - first >> 3);
        }
    }

    /// <summary>
    /// Each entry of the outer vector is a 12-byte point vector. drawPath is called for each entry
    /// with the same color, pixel data, width and height. An empty outer vector draws nothing.
    /// </summary>
    internal static unsafe void drawPaths(std.PathVector* path, Color* c, std.ColorVector* data, int w, int h) {
        int first, offset;
        int index = 0;
        first = *(int*)path;
        // The count is the byte span divided by 12. For example 36 bytes give three paths, drawn
        // in order at offsets 0, 12 and 24.
        if (0 < (*(int*)((byte*)path + 4) - first) / 12) {
            offset = 0;
            do {
                drawPath((std.PointVector*)(offset + first), c, data, w, h);
                ++index;
                offset += 12;
                first = *(int*)path;
            }
            while (index < (*(int*)((byte*)path + 4) - first) / 12);
        }
    }

    /// <summary>
    /// Evaluates a cubic Bézier in Bernstein form, weighting c1..c4 by (1−t)³, 3(1−t)²t, 3(1−t)t²
    /// and t³. At t = 0.5 the weights are 0.125, 0.375, 0.375 and 0.125, so control x values 0, 0,
    /// 10, 10 give x = 5. Only pt is written.
    /// </summary>
    internal static unsafe void bezierPoint(Point* c1, Point* c2, Point* c3, Point* c4, double t, Point* pt) {
        double inv = 1.0 - t;
        double cube, coef2, coef1, inv3;
        double invCube = inv * inv * inv;
        inv3 = inv * 3.0;
        coef1 = inv3 * inv * t;
        coef2 = inv3 * t * t;
        cube = t * t * t;
        *(float*)pt = (float)(*(float*)c1 * invCube + *(float*)c2 * coef1 + *(float*)c3 * coef2 + *(float*)c4 * cube);
        *(float*)((byte*)pt + 4) = (float)(*(float*)((byte*)c2 + 4) * coef1 + *(float*)((byte*)c1 + 4) * invCube + *(float*)((byte*)c3 + 4) * coef2 + *(float*)((byte*)c4 + 4) * cube);
    }

    /// <summary>
    /// Tests whether pt2 and pt3 both lie within 0.01 of the line through pt1 and pt4. A chord that
    /// is more horizontal predicts y from x, and a steeper one predicts x from y, so the division
    /// is always by the larger of dx and dy.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool isStraightLine(Point* pt1, Point* pt2, Point* pt3, Point* pt4) {
        float dy, y1, dx;
        float x1 = *(float*)pt1;
        dx = (float)((double)(*(float*)pt4) - (double)x1);
        y1 = *(float*)((byte*)pt1 + 4);
        dy = (float)((double)(*(float*)((byte*)pt4 + 4)) - (double)y1);
        int vertical, horizontal;
        float absDx = (float)Math.Abs((double)dx);
        // A chord shorter than 0.01 on both axes has no direction, so the curve is reported as not
        // straight even when all four points coincide.
        if (absDx < 0.01f && (float)Math.Abs((double)dy) < 0.01f) {
            return false;
        }
        // Mostly horizontal chord. For example pt1 (0,0) and pt4 (10,5) give |dx| 10 > |dy| 5. For
        // pt2 at (4,2) the predicted y is 4·5/10 + 0 = 2, a deviation of 0, so pt2 passes.
        if ((double)absDx > (double)(float)Math.Abs((double)dy)) {
            if ((float)Math.Abs((double)(float)((double)(*(float*)((byte*)pt2 + 4)) - (double)(float)(((double)(*(float*)pt2) - (double)x1) * dy / dx + y1))) < 0.01f && (float)Math.Abs((double)(float)((double)(*(float*)((byte*)pt3 + 4)) - (double)(float)(((double)(*(float*)pt3) - (double)x1) * dy / dx + y1))) < 0.01f) {
                horizontal = 1;
            }
            else {
                horizontal = 0;
            }
            return (byte)horizontal != 0;
        }
        // Steep chords, and chords with |dx| equal to |dy|, use x as the predicted value. For
        // example pt1 (0,0), pt4 (1,10) and pt3 (0.5,5) predict x = 5·1/10 + 0 = 0.5, so pt3
        // passes.
        if ((float)Math.Abs((double)(float)((double)(*(float*)pt2) - (double)(float)(((double)(*(float*)((byte*)pt2 + 4)) - (double)y1) * dx / dy + x1))) < 0.01f && (float)Math.Abs((double)(float)((double)(*(float*)pt3) - (double)(float)(((double)(*(float*)((byte*)pt3 + 4)) - (double)y1) * dx / dy + x1))) < 0.01f) {
            vertical = 1;
        }
        else {
            vertical = 0;
        }
        return (byte)vertical != 0;
    }

    /// <summary>
    /// Multiplies by 180 and divides by the same constant that vectorAngle uses, so both produce
    /// degrees on the same scale.
    /// </summary>
    internal static double radianToDegree(double radian) {
        return radian * 180.0 / 3.1415925025939941;
    }

    /// <summary>
    /// Returns the direction of (x, y) in degrees within [0, 360), measured from +x toward +y. The
    /// angle is asin(|y|/length), placed in its quadrant by the signs of x and y. When both
    /// components are under about 0.001 the result is 0.
    /// </summary>
    internal static unsafe double vectorAngle(double* to_x, double* to_y) {
        double result, angle;
        double x = *to_x;
        if (Math.Abs(x) < 0.0010000000474974513 && Math.Abs(*to_y) < 0.0010000000474974513) {
            return 0.0;
        }
        double y = *to_y;
        angle = Math.Asin(Math.Abs(y) / Math.Sqrt(y * y + x * x)) * 180.0 / 3.1415925025939941;
        // Quadrant choice. (−1, 1) gives asin(1/√2) = 45, and with y ≥ 0 and x < 0 the result is
        // 180 − 45 = 135. (1, −1) gives 360 − 45 = 315, and (−1, −1) gives 45 + 180 = 225.
        if (y >= 0.0) {
            if (x >= 0.0) {
                result = angle;
            }
            else {
                result = 180.0 - angle;
            }
        }
        else {
            if (x < 0.0) {
                result = angle + 180.0;
            }
            else {
                result = 360.0 - angle;
            }
        }
        return result;
    }

    /// <summary>
    /// Angles count as equal within 0.01 degrees, including across the wrap at 360. For example
    /// 359.995 and 0.0 differ by 359.995, and |359.995 − 360| = 0.005 is under the tolerance.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool anglesEqual(double* angle1, double* angle2) {
        double difference = Math.Abs(*angle1 - *angle2);
        if (!(difference < 0.009999999776482582) && !(Math.Abs(difference - 360.0) < 0.009999999776482582)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Queues destroyLoadedShapes on the module exit list through _atexit_m, so it runs at exit
    /// rather than now.
    /// </summary>
    internal static unsafe void registerFirstCleanup() {
        _atexit_m((delegate*<void>)(&destroyLoadedShapes));
    }

    /// <summary>
    /// Queues destroyShapeColors in the same way as registerFirstCleanup.
    /// </summary>
    internal static unsafe void registerSecondCleanup() {
        _atexit_m((delegate*<void>)(&destroyShapeColors));
    }

    /// <summary>
    /// EnableVisualStyles and SetCompatibleTextRenderingDefault must run before the first window is
    /// created, so they come before the form is built. Run blocks until Form1 closes, and then Main
    /// returns 0.
    /// </summary>
    [STAThread]
    internal static int Main() {
        System.Windows.Forms.Application.EnableVisualStyles();
        System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
        System.Windows.Forms.Application.Run(new CppCLR_WinformsProjekt.Form1());
        return (int)0;
    }

    /// <summary>
    /// No bounds check. Index 3 returns begin + 12 bytes, whatever the current count is.
    /// </summary>
    internal static unsafe uint* uintAt(std.UintVector* self, uint _Pos) {
        return (uint*)((int)(_Pos * 4u) + *(int*)self);
    }

    /// <summary>
    /// Byte span shifted right by 2 for 4-byte entries. For example 20 bytes give 5.
    /// </summary>
    internal static unsafe uint uintCount(std.UintVector* self) {
        return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 2);
    }

    /// <summary>
    /// Moves end back to begin without releasing the buffer, so the capacity is kept for later
    /// pushes.
    /// </summary>
    internal static unsafe void uintClear(std.UintVector* self) {
        *(int*)((byte*)self + 4) = *(int*)self;
    }

    internal static unsafe void uintPushBack(std.UintVector* self, uint* _Val) {
        uintEmplaceBack(self, _Val);
    }

    internal static unsafe void uintDestroy(std.UintVector* self) {
        uintTidy(self);
    }

    /// <summary>
    /// An empty vector is three zero words (begin, end and capacity end), so count and capacity
    /// both read as 0 and the first push goes through the reallocate path.
    /// </summary>
    internal static unsafe std.UintVector* uintVectorInit(std.UintVector* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Entries are 12 bytes, so index 2 lies 24 bytes past begin. No bounds check is made.
    /// </summary>
    internal static unsafe std.PathVector* pathListAt(std.ShapeVector* self, uint _Pos) {
        return (std.PathVector*)((int)(_Pos * 12u) + *(int*)self);
    }

    /// <summary>
    /// Byte span divided by 12. For example 36 bytes give 3.
    /// </summary>
    internal static unsafe uint pathListCount(std.ShapeVector* self) {
        return (uint)((*(int*)((byte*)self + 4) - *(int*)self) / 12);
    }

    /// <summary>
    /// Same arithmetic as pathListAt: index × 12 past begin, with no bounds check.
    /// </summary>
    internal static unsafe std.PointVector* pathAt(std.PathVector* self, uint _Pos) {
        return (std.PointVector*)((int)(_Pos * 12u) + *(int*)self);
    }

    internal static unsafe std.PointVector* pathAtConst(std.PathVector* self, uint _Pos) {
        return (std.PointVector*)((int)(_Pos * 12u) + *(int*)self);
    }

    /// <summary>
    /// Byte span divided by 12, using the same layout as pathListCount.
    /// </summary>
    internal static unsafe uint pathCount(std.PathVector* self) {
        return (uint)((*(int*)((byte*)self + 4) - *(int*)self) / 12);
    }

    /// <summary>
    /// Destroys each 12-byte entry with pointsTidy, then sets end back to begin. The capacity is kept.
    /// </summary>
    internal static unsafe void pathsClear(std.PathVector* self) {
        std.PointVector* current;
        std.PointVector* last = (std.PointVector*)*(int*)((byte*)self + 4);
        current = (std.PointVector*)*(int*)self;
        // When begin equals end the loop is skipped, and only the final end reset runs.
        if (current != last) {
            do {
                pointsTidy(current);
                current = (std.PointVector*)((byte*)current + 12);
            }
            while (current != last);
        }
        *(int*)((byte*)self + 4) = *(int*)self;
    }

    internal static unsafe void pathsPushBack(std.PathVector* self, std.PointVector* _Val) {
        pathsEmplaceBack(self, _Val);
    }

    /// <summary>
    /// While end differs from the capacity pointer the value is constructed in place and end moves
    /// by 12 bytes. Otherwise pathsEmplaceReallocate handles the full case.
    /// </summary>
    internal static unsafe void pathsEmplaceBack(std.PathVector* self, std.PointVector* value) {
        std.PointVector** lastSlot;
        uint last;
        std.PathVector* lastField = (std.PathVector*)((byte*)self + 4);
        last = (uint)*(int*)lastField;
        if ((int)last != *(int*)((byte*)self + 8)) {
            lastSlot = (std.PointVector**)lastField;
            // The copy is built in the spare slot before end moves past it, so end never covers an
            // entry that has not been built.
            pointsCopyInit((std.PointVector*)*(int*)lastSlot, value);
            *(int*)lastSlot = *(int*)lastSlot + 12;
        }
        else {
            pathsEmplaceReallocate(self, last, value);
        }
    }

    /// <summary>
    /// Makes no capacity check. The caller must already know that end differs from capacity end.
    /// </summary>
    internal static unsafe void pathsEmplaceBackUnchecked(std.PathVector* self, std.PointVector* value) {
        pointsCopyInit((std.PointVector*)*(int*)((byte*)self + 4), value);
        *(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 12;
    }

    internal static unsafe void pathsDestroy(std.PathVector* self) {
        pathsTidy(self);
    }

    /// <summary>
    /// Leaves an empty vector with no buffer: begin, end and capacity end all 0.
    /// </summary>
    internal static unsafe std.PathVector* pathsInit(std.PathVector* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Points are 8 bytes, so index 4 lies 32 bytes past begin. No bounds check is made.
    /// </summary>
    internal static unsafe Point* pointAt(std.PointVector* self, uint _Pos) {
        return (Point*)((int)(_Pos * 8u) + *(int*)self);
    }

    internal static unsafe Point* pointAtConst(std.PointVector* self, uint _Pos) {
        return (Point*)((int)(_Pos * 8u) + *(int*)self);
    }

    /// <summary>
    /// Byte span shifted right by 3. For example 24 bytes give 3 points.
    /// </summary>
    internal static unsafe uint pointCount(std.PointVector* self) {
        return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 3);
    }

    /// <summary>
    /// Moves end back to begin. The buffer and its capacity stay, and no per-point cleanup is
    /// needed.
    /// </summary>
    internal static unsafe void pointsClear(std.PointVector* self) {
        *(int*)((byte*)self + 4) = *(int*)self;
    }

    /// <summary>
    /// Only grows. A request at or below the current capacity does nothing, so reserve never
    /// shrinks the buffer.
    /// </summary>
    internal static unsafe void pointsReserve(std.PointVector* self, uint _Newcapacity) {
        if (_Newcapacity > (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 3)) {
            // Counts above 536870911 points would overflow the byte size, so throwVectorTooLong is called before
            // pointsReallocate.
            if (_Newcapacity > 536870911u) {
                throwVectorTooLong();
            }
            pointsReallocate(self, _Newcapacity);
        }
    }

    internal static unsafe void pointsPushBack(std.PointVector* self, Point* _Val) {
        pointsEmplaceBack(self, _Val);
    }

    /// <summary>
    /// Copies the 8-byte point into the spare slot when one exists. Otherwise pointsEmplaceReallocate handles the full
    /// case.
    /// </summary>
    internal static unsafe void pointsEmplaceBack(std.PointVector* self, Point* value) {
        Point* slot;
        int lastValue;
        Point** lastSlot;
        uint last;
        std.PointVector* lastField = (std.PointVector*)((byte*)self + 4);
        last = (uint)*(int*)lastField;
        if ((int)last != *(int*)((byte*)self + 8)) {
            lastSlot = (Point**)lastField;
            lastValue = *(int*)lastSlot;
            slot = (Point*)lastValue;
            *(float*)slot = *(float*)value;
            *(float*)((byte*)slot + 4) = *(float*)((byte*)value + 4);
            *(int*)lastSlot = lastValue + 8;
        }
        else {
            pointsEmplaceReallocate(self, last, value);
        }
    }

    /// <summary>
    /// Makes no capacity check. It writes the 8-byte point at end and advances end by 8, so a spare
    /// slot must already exist.
    /// </summary>
    internal static unsafe void pointsEmplaceBackUnchecked(std.PointVector* self, Point* value) {
        Point* slot;
        int lastValue = *(int*)((byte*)self + 4);
        slot = (Point*)lastValue;
        *(float*)slot = *(float*)value;
        *(float*)((byte*)slot + 4) = *(float*)((byte*)value + 4);
        *(int*)((byte*)self + 4) = lastValue + 8;
    }

    internal static unsafe void pointsDestroy(std.PointVector* self) {
        pointsTidy(self);
    }

    internal static unsafe std.PointVector* pointsInit(std.PointVector* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Colors are packed 3 bytes apart with no padding. Index 5 lies 15 bytes past begin, and no
    /// bounds check is made.
    /// </summary>
    internal static unsafe Color* colorAt(std.ColorVector* self, uint _Pos) {
        return (Color*)((int)(_Pos * 3u) + *(int*)self);
    }

    internal static unsafe Color* colorAtConst(std.ColorVector* self, uint _Pos) {
        return (Color*)((int)(_Pos * 3u) + *(int*)self);
    }

    internal static unsafe void colorsDestroy(std.ColorVector* self) {
        colorsTidy(self);
    }

    internal static unsafe std.ColorVector* colorsInit(std.ColorVector* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// The string's size is the 32-bit word at offset 16, and the capacity is the word at offset
    /// 20.
    /// </summary>
    internal static unsafe uint stringLength(std.de* self) {
        return (uint)*(int*)((byte*)self + 16);
    }

    /// <summary>
    /// The capacity at offset 20 decides where the characters live. Below 16 they sit inline
    /// starting at offset 0; at 16 or more the first word holds a pointer to a heap buffer.
    /// stringInit sets capacity 15, so a new string starts inline.
    /// </summary>
    internal static unsafe sbyte* stringData(std.de* self) {
        sbyte* data = (sbyte*)self;
        int large;
        if (16u > (uint)*(int*)((byte*)self + 20)) {
            large = 0;
        }
        else {
            large = 1;
        }
        if ((byte)large != 0) {
            data = (sbyte*)*(int*)self;
        }
        return data;
    }

    /// <summary>
    /// Sets the size to 0 and writes a zero byte at the start of whichever buffer is active. The
    /// capacity and any heap buffer are kept.
    /// </summary>
    internal static unsafe void stringClear(std.de* self) {
        *(int*)((byte*)self + 16) = 0;
        sbyte* data = (sbyte*)self;
        int large;
        if (16u > (uint)*(int*)((byte*)self + 20)) {
            large = 0;
        }
        else {
            large = 1;
        }
        if ((byte)large != 0) {
            data = (sbyte*)*(int*)self;
        }
        *data = 0;
    }

    /// <summary>
    /// Measures _Ptr up to its terminating zero and passes the pointer and length to
    /// stringAssignChars. _Ptr must be non-null and zero-terminated, since its first byte is read
    /// before anything else.
    /// </summary>
    internal static unsafe std.de* stringAssign(std.de* self, sbyte* _Ptr) {
        sbyte* end = _Ptr;
        if (*_Ptr != 0) {
            do {
                ++end;
            }
            while (*end != 0);
        }
        int length = (int)(end - _Ptr);
        return stringAssignChars(self, _Ptr, (uint)length);
    }

    /// <summary>
    /// Takes the source's active buffer and its size from offset 16 instead of scanning for a zero,
    /// so embedded zero bytes are copied as well.
    /// </summary>
    internal static unsafe std.de* stringAssign(std.de* self, std.de* _Right) {
        sbyte* data = (sbyte*)_Right;
        int large;
        if (16u > (uint)*(int*)((byte*)_Right + 20)) {
            large = 0;
        }
        else {
            large = 1;
        }
        if ((byte)large != 0) {
            data = (sbyte*)*(int*)_Right;
        }
        return stringAssignChars(self, data, (uint)*(int*)((byte*)_Right + 16));
    }

    /// <summary>
    /// Same steps as stringAssign for a zero-terminated source: the length is counted first, then
    /// the copy goes through stringAssignChars.
    /// </summary>
    internal static unsafe std.de* stringAssignOperator(std.de* self, sbyte* _Ptr) {
        sbyte* end = _Ptr;
        if (*_Ptr != 0) {
            do {
                ++end;
            }
            while (*end != 0);
        }
        int length = (int)(end - _Ptr);
        return stringAssignChars(self, _Ptr, (uint)length);
    }

    /// <summary>
    /// Same as stringAssign for a string source: the active buffer is picked by capacity and copied
    /// using the stored size.
    /// </summary>
    internal static unsafe std.de* stringAssignOperator(std.de* self, std.de* _Right) {
        sbyte* data = (sbyte*)_Right;
        int large;
        if (16u > (uint)*(int*)((byte*)_Right + 20)) {
            large = 0;
        }
        else {
            large = 1;
        }
        if ((byte)large != 0) {
            data = (sbyte*)*(int*)_Right;
        }
        return stringAssignChars(self, data, (uint)*(int*)((byte*)_Right + 16));
    }

    internal static unsafe void stringOrphanAll(std.eu* self) {
    }

    internal static unsafe void stringValCleanup(std.ey* self) {
    }

    /// <summary>
    /// The allocator is the container's own address cast to the allocator type; nothing else is
    /// computed.
    /// </summary>
    internal static unsafe std.fa* uintAllocator(std.UintVector* self) {
        return (std.fa*)self;
    }

    internal static unsafe void uintOrphanRange(std.UintVector* self, uint* _First, uint* _Last) {
    }

    internal static unsafe void uintDestroyRange(std.UintVector* self, uint* _First, uint* _Last) {
    }

    internal static unsafe std.fb* pathAllocator(std.PathVector* self) {
        return (std.fb*)self;
    }

    internal static unsafe void pathsOrphanRange(std.PathVector* self, std.PointVector* _First, std.PointVector* _Last) {
    }

    /// <summary>
    /// Runs pointsTidy on each 12-byte entry in [_First, _Last). The outer buffer and the vector's
    /// end pointer are left unchanged, so the caller must move end itself.
    /// </summary>
    internal static unsafe void pathsDestroyRange(std.PathVector* self, std.PointVector* _First, std.PointVector* _Last) {
        std.PointVector* current = _First;
        if (_First != _Last) {
            do {
                pointsTidy(current);
                current = (std.PointVector*)((byte*)current + 12);
            }
            while (current != _Last);
        }
    }

    internal static unsafe std.fc* pointAllocator(std.PointVector* self) {
        return (std.fc*)self;
    }

    /// <summary>
    /// Empty body: orphaning a range of points does nothing.
    /// </summary>
    internal static unsafe void pointsOrphanRange(std.PointVector* self, Point* _First, Point* _Last) {
    }

    /// <summary>
    /// Empty body: unlike pathsDestroyRange, no per-element work is done for points.
    /// </summary>
    internal static unsafe void pointsDestroyRange(std.PointVector* self, Point* _First, Point* _Last) {
    }

    /// <summary>
    /// Capacity is the span from begin to capacity end at offset 8, shifted right by 3.
    /// </summary>
    internal static unsafe uint pointCapacity(std.PointVector* self) {
        return (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 3);
    }

    /// <summary>
    /// 536870911 points × 8 bytes = 4294967288, the largest count whose byte size fits in 32 bits.
    /// </summary>
    internal static unsafe uint pointMaxSize(std.PointVector* self) {
        return 536870911u;
    }

    internal static unsafe std.fe* stringAllocator(std.de* self) {
        return (std.fe*)self;
    }

    internal static unsafe std.fe* stringAllocatorConst(std.de* self) {
        return (std.fe*)self;
    }

    /// <summary>
    /// An empty inline string: size 0, capacity 15, and a zero in the first byte of the inline
    /// buffer. Capacity 15 is what keeps stringData and stringIsLarge on the inline path.
    /// </summary>
    internal static unsafe void stringInit(std.de* self) {
        *(int*)((byte*)self + 16) = 0;
        *(int*)((byte*)self + 20) = 15;
        *(sbyte*)self = (sbyte)0;
    }

    /// <summary>
    /// Stores _Newsize as the size and writes a zero at that index of the active buffer. The caller
    /// must keep _Newsize at or below the capacity.
    /// </summary>
    internal static unsafe void stringEos(std.de* self, uint _Newsize) {
        *(int*)((byte*)self + 16) = (int)_Newsize;
        sbyte* data = (sbyte*)self;
        int large;
        if (16u > (uint)*(int*)((byte*)self + 20)) {
            large = 0;
        }
        else {
            large = 1;
        }
        if ((byte)large != 0) {
            data = (sbyte*)*(int*)self;
        }
        *(data + (int)_Newsize) = 0;
    }

    internal static unsafe uint stringSize(std.de* self) {
        return (uint)*(int*)((byte*)self + 16);
    }

    /// <summary>
    /// Counts the bytes before the terminating zero of _Ptr, then passes pointer and length to
    /// stringAppendChars.
    /// </summary>
    internal static unsafe std.de* stringAppend(std.de* self, sbyte* _Ptr) {
        sbyte* end = _Ptr;
        if (*_Ptr != 0) {
            do {
                ++end;
            }
            while (*end != 0);
        }
        int length = (int)(end - _Ptr);
        return stringAppendChars(self, _Ptr, (uint)length);
    }

    internal static unsafe void bxtyDestroy(std.ey._Bxty* self) {
    }

    /// <summary>
    /// Same capacity test as stringData: capacity 15 means inline and 16 or more means heap.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool stringIsLarge(std.ey* self) {
        int large;
        if (16u > (uint)*(int*)((byte*)self + 20)) {
            large = 0;
        }
        else {
            large = 1;
        }
        return (byte)large != 0;
    }

    internal static unsafe sbyte* stringPointer(std.ey* self) {
        sbyte* data = (sbyte*)self;
        int large;
        if (16u > (uint)*(int*)((byte*)self + 20)) {
            large = 0;
        }
        else {
            large = 1;
        }
        if ((byte)large != 0) {
            data = (sbyte*)*(int*)self;
        }
        return data;
    }

    internal static unsafe std.fe* charAllocatorCopy(std.fe* self, std.fe* _Al) {
        return self;
    }

    /// <summary>
    /// Counts the bytes before the first zero. An empty string gives 0 without the loop running.
    /// </summary>
    internal static unsafe uint cStringLength(sbyte* _First) {
        sbyte* end = _First;
        if (*_First != 0) {
            do {
                ++end;
            }
            while (*end != 0);
        }
        return (uint)(int)(end - _First);
    }

    internal static unsafe std.fa* uintAllocatorFromPair(std.fk* self) {
        return (std.fa*)self;
    }

    /// <summary>
    /// Ties return _Left. The result is a pointer into the caller's storage, not a copy.
    /// </summary>
    internal static unsafe uint* maxUintRef(uint* _Left, uint* _Right) {
        uint* result;
        if (*_Left >= *_Right) {
            result = _Left;
        }
        else {
            result = _Right;
        }
        return result;
    }

    internal static unsafe std.fb* pathAllocatorFromPair(std.fl* self) {
        return (std.fb*)self;
    }

    internal static unsafe std.fc* pointAllocatorFromPair(std.fm* self) {
        return (std.fc*)self;
    }

    internal static unsafe std.fc* pointAllocatorConst(std.PointVector* self) {
        return (std.fc*)self;
    }

    internal static unsafe void pointsMove(std.PointVector* self, Point* _First, Point* _Last, Point* _Dest) {
        movePoints(_First, _Last, _Dest, (std.fc*)self);
    }

    internal static unsafe uint pointAllocatorMaxSize(std.fc* allocator) {
        return 536870911u;
    }

    internal static unsafe Point* allocatePoints(std.fc* allocator, uint _Count) {
        if (_Count > 536870911u) {
            throwBadArrayLength();
        }
        uint bytes = _Count * 8u;
        void* block;
        // Example: 600 points are 4800 bytes, so they take the aligned large-block path, while 511
        // points (4088 bytes) go to @new.
        if (bytes >= 4096u) {
            block = allocateLargeBlock(bytes);
        }
        else if (bytes != 0u) {
            block = @new(bytes);
        }
        else {
            block = null;
        }
        return (Point*)block;
    }

    internal static unsafe std.fo* colorAllocator(std.ColorVector* self) {
        return (std.fo*)self;
    }

    internal static unsafe void colorsOrphanRange(std.ColorVector* self, Color* _First, Color* _Last) {
    }

    internal static unsafe std.fe* charAllocator(std.eu* self) {
        return (std.fe*)self;
    }

    internal static unsafe std.fe* charAllocatorConst(std.eu* self) {
        return (std.fe*)self;
    }

    internal static unsafe uint stringMaxSize(std.de* self) {
        return 2147483647u;
    }

    internal static unsafe sbyte* stringPointerConst(std.ey* self) {
        sbyte* data = (sbyte*)self;
        int large;
        if (16u > (uint)*(int*)((byte*)self + 20)) {
            large = 0;
        }
        else {
            large = 1;
        }
        if ((byte)large != 0) {
            data = (sbyte*)*(int*)self;
        }
        return data;
    }

    /// <summary>
    /// Characters are one byte each, so _Count is used as the byte size directly, with the same
    /// thresholds as allocatePoints: 4096 or more goes to allocateLargeBlock, and 0 gives null.
    /// </summary>
    internal static unsafe sbyte* allocateChars(std.fe* allocator, uint _Count) {
        void* block;
        if (_Count >= 4096u) {
            block = allocateLargeBlock(_Count);
        }
        else if (_Count != 0u) {
            block = @new(_Count);
        }
        else {
            block = null;
        }
        return (sbyte*)block;
    }

    internal static unsafe void assignChar(sbyte* _Left, sbyte* _Right) {
        *_Left = *_Right;
    }

    /// <summary>
    /// Uses memmove, so the source and destination ranges may overlap. The destination pointer is
    /// returned.
    /// </summary>
    internal static unsafe sbyte* copyChars(sbyte* _First1, sbyte* _First2, uint _Count) {
        memmove((void*)_First1, (void*)_First2, _Count);
        return _First1;
    }

    internal static unsafe std.fc* pointAllocatorFromPairConst(std.fm* self) {
        return (std.fc*)self;
    }

    internal static unsafe void pointsMoveIfNoexcept(std.PointVector* self, Point* _First, Point* _Last, Point* _Dest, std.ce tag) {
        movePoints(_First, _Last, _Dest, (std.fc*)self);
    }

    internal static unsafe std.fo* colorAllocatorFromPair(std.fv* self) {
        return (std.fo*)self;
    }

    /// <summary>
    /// Reports the full uint range, while stringMaxSize caps strings at 2147483647.
    /// </summary>
    internal static unsafe uint charAllocatorMaxSize(std.fe* allocator) {
        return uint.MaxValue;
    }

    /// <summary>
    /// Ties return _Left, as they do in minUintRef and maxIntRef.
    /// </summary>
    internal static unsafe int* minIntRef(int* _Left, int* _Right) {
        int* result;
        if (*_Right >= *_Left) {
            result = _Left;
        }
        else {
            result = _Right;
        }
        return result;
    }

    /// <summary>
    /// When the values are equal, or when either is NaN, the &lt; test is false and _Left is
    /// returned.
    /// </summary>
    internal static unsafe float* maxFloatRef(float* _Left, float* _Right) {
        float* result;
        if ((double)(*_Left) < (double)(*_Right)) {
            result = _Right;
        }
        else {
            result = _Left;
        }
        return result;
    }

    internal static unsafe int* maxIntRef(int* _Left, int* _Right) {
        int* result;
        if (*_Left >= *_Right) {
            result = _Left;
        }
        else {
            result = _Right;
        }
        return result;
    }

    internal static unsafe float* minFloatRef(float* _Left, float* _Right) {
        float* result;
        if ((double)(*_Right) < (double)(*_Left)) {
            result = _Right;
        }
        else {
            result = _Left;
        }
        return result;
    }

    internal static unsafe uint* forwardUint(uint* _Arg) {
        return _Arg;
    }

    internal static unsafe uint* unfancyUint(uint* _Ptr) {
        return _Ptr;
    }

    /// <summary>
    /// Copies the 32-bit value as an int word. The allocator argument is not used.
    /// </summary>
    internal static unsafe void constructUint(std.fa* allocator, uint* _Ptr, uint* value) {
        *(int*)_Ptr = *(int*)value;
    }

    internal static unsafe std.fk* initUintPair(std.fk* self, std._Zero_then_variadic_args_t tag) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Shrinking destroys the trailing 12-byte entries with pointsTidy before moving end back. Growing past
    /// capacity goes to pathsResizeReallocate, and growing within capacity value-constructs the new entries with valueConstructPaths.
    /// </summary>
    internal static unsafe void pathsResize(std.PathVector* self, uint _Newsize, std._Value_init_tag* _Val) {
        std.PointVector* current, newLast;
        uint oldSize;
        int first;
        int last = *(int*)((byte*)self + 4);
        first = *(int*)self;
        oldSize = (uint)((last - first) / 12);
        // Shrinking example: 5 entries resized to 2 put newLast at begin + 24. Entries 2, 3 and 4
        // are tidied, and end becomes begin + 24.
        if (_Newsize < oldSize) {
            newLast = (std.PointVector*)((int)(_Newsize * 12u) + first);
            std.PointVector* oldLast = (std.PointVector*)last;
            current = newLast;
            if (newLast != oldLast) {
                do {
                    pointsTidy(current);
                    current = (std.PointVector*)((byte*)current + 12);
                }
                while (current != oldLast);
            }
            *(int*)((byte*)self + 4) = (int)newLast;
        }
        else if (_Newsize > oldSize) {
            // Growing example: 2 entries with capacity 4 resized to 3 stay in the buffer, and
            // valueConstructPaths builds one new entry at the old end. With capacity 2 the same
            // request reallocates instead.
            if (_Newsize > (uint)((*(int*)((byte*)self + 8) - first) / 12)) {
                pathsResizeReallocate(self, _Newsize, _Val);
            }
            else {
                std.PointVector* end = (std.PointVector*)last;
                std._Value_init_tag tag = *_Val;
                *(int*)((byte*)self + 4) = (int)valueConstructPaths(end, _Newsize - oldSize, (std.fb*)self);
            }
        }
    }

    internal static unsafe std.PointVector* forwardPath(std.PointVector* _Arg) {
        return _Arg;
    }

    internal static unsafe std.PointVector* unfancyPath(std.PointVector* _Ptr) {
        return _Ptr;
    }

    internal static unsafe void constructPath(std.fb* allocator, std.PointVector* _Ptr, std.PointVector* value) {
        pointsCopyInit(_Ptr, value);
    }

    internal static unsafe std.fl* initPathPair(std.fl* self, std._Zero_then_variadic_args_t tag) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Shrinking only moves end back, because points need no per-element cleanup here. Growth past
    /// capacity goes to pointsResizeReallocate, and growth within it value-constructs the new
    /// points starting at the old end.
    /// </summary>
    internal static unsafe void pointsResize(std.PointVector* self, uint _Newsize, std._Value_init_tag* _Val) {
        uint oldSize;
        int first;
        int last = *(int*)((byte*)self + 4);
        first = *(int*)self;
        oldSize = (uint)(last - first >> 3);
        // Example: 10 points resized to 4 set end to begin + 32, and the buffer is kept.
        if (_Newsize < oldSize) {
            *(int*)((byte*)self + 4) = (int)_Newsize * 8 + first;
        }
        else if (_Newsize > oldSize) {
            if (_Newsize > (uint)(*(int*)((byte*)self + 8) - first >> 3)) {
                pointsResizeReallocate(self, _Newsize, _Val);
            }
            else {
                Point* end = (Point*)last;
                std._Value_init_tag tag = *_Val;
                *(int*)((byte*)self + 4) = (int)valueConstructPoints(end, _Newsize - oldSize, (std.fc*)self);
            }
        }
    }

    internal static unsafe Point* forwardPoint(Point* _Arg) {
        return _Arg;
    }

    internal static unsafe Point* unfancyPoint(Point* _Ptr) {
        return _Ptr;
    }

    internal static unsafe void constructPoint(std.fc* allocator, Point* _Ptr, Point* value) {
        *(float*)_Ptr = *(float*)value;
        *(float*)((byte*)_Ptr + 4) = *(float*)((byte*)value + 4);
    }

    internal static unsafe std.fm* initPointPair(std.fm* self, std._Zero_then_variadic_args_t tag) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Same scheme as pointsResize with 3-byte entries. For example 7 colors resized to 2 set end
    /// to begin + 6.
    /// </summary>
    internal static unsafe void colorsResize(std.ColorVector* self, uint _Newsize, std._Value_init_tag* _Val) {
        uint oldSize;
        int first;
        int last = *(int*)((byte*)self + 4);
        first = *(int*)self;
        oldSize = (uint)((last - first) / 3);
        if (_Newsize < oldSize) {
            *(int*)((byte*)self + 4) = (int)_Newsize * 3 + first;
        }
        else if (_Newsize > oldSize) {
            if (_Newsize > (uint)((*(int*)((byte*)self + 8) - first) / 3)) {
                colorsResizeReallocate(self, _Newsize, _Val);
            }
            else {
                Color* end = (Color*)last;
                std._Value_init_tag tag = *_Val;
                *(int*)((byte*)self + 4) = (int)valueConstructColors(end, _Newsize - oldSize, (std.fo*)self);
            }
        }
    }

    internal static unsafe std.fv* initColorPair(std.fv* self, std._Zero_then_variadic_args_t tag) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    internal static unsafe std.de* forwardString(std.de* _Arg) {
        return _Arg;
    }

    internal static unsafe uint* minUintRef(uint* _Left, uint* _Right) {
        uint* result;
        if (*_Right >= *_Left) {
            result = _Left;
        }
        else {
            result = _Right;
        }
        return result;
    }

    internal static unsafe std.fe* forwardCharAllocator(std.fe* _Arg) {
        return _Arg;
    }

    internal static unsafe void destroyUintRange(uint* _First, uint* _Last, std.fa* _Al) {
    }

    /// <summary>
    /// Tidies each 12-byte entry from _First up to _Last. An empty range does nothing, and the
    /// allocator argument is not used.
    /// </summary>
    internal static unsafe void destroyPathRange(std.PointVector* _First, std.PointVector* _Last, std.fb* _Al) {
        if (_First != _Last) {
            do {
                pointsTidy(_First);
                _First = (std.PointVector*)((byte*)_First + 12);
            }
            while (_First != _Last);
        }
    }

    /// <summary>
    /// Empty body: no per-point work is done when a range is destroyed.
    /// </summary>
    internal static unsafe void destroyPointRange(Point* _First, Point* _Last, std.fc* _Al) {
    }

    internal static unsafe void destroyCharPointer(sbyte** _Obj) {
    }

    internal static unsafe sbyte* unfancyChar(sbyte* _Ptr) {
        return _Ptr;
    }

    internal static unsafe void constructCharPointer(sbyte** _Obj, sbyte** value) {
        *(int*)_Obj = *(int*)value;
    }

    /// <summary>
    /// The count is checked before the shift so that the product cannot wrap. 536870911 &lt;&lt; 3
    /// = 4294967288 is the largest result.
    /// </summary>
    internal static uint pointByteCount(uint _Count) {
        if (_Count > 536870911u) {
            throwBadArrayLength();
        }
        return _Count << 3;
    }

    internal static unsafe void* allocate(uint _Bytes) {
        if (_Bytes >= 4096u) {
            return allocateLargeBlock(_Bytes);
        }
        if (_Bytes != 0u) {
            return @new(_Bytes);
        }
        return null;
    }

    internal static unsafe void destroyColorRange(Color* _First, Color* _Last, std.fo* _Al) {
    }

    internal static unsafe std.ey* forwardStringVal(std.ey* _Val) {
        return _Val;
    }

    internal static unsafe std.ey* forwardStringValRef(std.ey* _Val) {
        return _Val;
    }

    internal static uint passCount(uint _Count) {
        return _Count;
    }

    internal static unsafe Point* unwrapPointIterator(Point** _It) {
        return (Point*)*(int*)_It;
    }

    /// <summary>
    /// The block at self holds first at offset 0, last at offset 4 and an allocator pointer at
    /// offset 8, as pointBackoutInit sets them. Release sets first to last, so the built range
    /// reads as empty, and returns last as the end of the built points.
    /// </summary>
    internal static unsafe Point* pointBackoutRelease(std.ge* self) {
        int last = *(int*)((byte*)self + 4);
        *(int*)self = last;
        return (Point*)last;
    }

    internal static unsafe void pointBackoutDestroy(std.ge* self) {
    }

    /// <summary>
    /// Starts with first and last both at _Dest, an empty built range. Each emplace then advances
    /// last by one element.
    /// </summary>
    internal static unsafe std.ge* pointBackoutInit(std.ge* self, Point* _Dest, std.fc* _Al_) {
        *(int*)self = (int)_Dest;
        *(int*)((byte*)self + 4) = (int)_Dest;
        *(int*)((byte*)self + 8) = (int)_Al_;
        return self;
    }

    internal static unsafe std.UintVectorVal* initUintVectorVal(std.UintVectorVal* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Grows by half the old capacity, but to at least _Newsize and to at most 1073741823. For
    /// example capacity 10 and _Newsize 11 give 10 + 5 = 15, while capacity 0 and _Newsize 1 give
    /// 1.
    /// </summary>
    internal static unsafe uint uintGrowth(std.UintVector* self, uint _Newsize) {
        uint oldCapacity = (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 2);
        uint geometric;
        uint half = oldCapacity >> 1;
        // Comparing oldCapacity with the maximum minus half detects a sum above the maximum
        // without ever forming that sum.
        if (oldCapacity > 1073741823u - half) {
            return 1073741823u;
        }
        geometric = half + oldCapacity;
        uint result;
        if (geometric >= _Newsize) {
            result = geometric;
        }
        else {
            result = _Newsize;
        }
        return result;
    }

    /// <summary>
    /// memmove copies the raw bytes, so the ranges may overlap. Nothing is destroyed at the source.
    /// </summary>
    internal static unsafe void uintMove(std.UintVector* self, uint* _First, uint* _Last, uint* _Dest) {
        memmove((void*)_Dest, (void*)_First, (uint)(int)((byte*)_Last - (byte*)_First));
    }

    /// <summary>
    /// Returns _Dest advanced by the number of whole 4-byte elements moved, which is the end of the
    /// copied range.
    /// </summary>
    internal static unsafe uint* uintMoveResult(std.UintVector* self, uint* _First, uint* _Last, uint* _Dest) {
        int length = (int)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, (uint)length);
        return (uint*)((length >> 2) * 4 + (byte*)_Dest);
    }

    internal static unsafe uint uintMaxSize(std.UintVector* self) {
        return 1073741823u;
    }

    /// <summary>
    /// 1073741823 × 4 = 4294967292 is the largest byte size accepted. 1024 entries (4096 bytes) are
    /// the smallest request that uses allocateLargeBlock.
    /// </summary>
    internal static unsafe uint* allocateUints(std.fa* allocator, uint _Count) {
        if (_Count > 1073741823u) {
            throwBadArrayLength();
        }
        uint bytes = _Count * 4u;
        void* block;
        if (bytes >= 4096u) {
            block = allocateLargeBlock(bytes);
        }
        else if (bytes != 0u) {
            block = @new(bytes);
        }
        else {
            block = null;
        }
        return (uint*)block;
    }

    internal static unsafe std.fa* uintAllocatorSelf(std.fa* self) {
        return self;
    }

    internal static unsafe std.PathVectorVal* initPathVectorVal(std.PathVectorVal* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Same growth rule as uintGrowth with a cap of 357913941 entries. For example capacity 4 and
    /// _Newsize 5 give 4 + 2 = 6.
    /// </summary>
    internal static unsafe uint pathGrowth(std.PathVector* self, uint _Newsize) {
        uint oldCapacity = (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 12);
        uint geometric;
        uint half = oldCapacity >> 1;
        if (oldCapacity > 357913941u - half) {
            return 357913941u;
        }
        geometric = half + oldCapacity;
        uint result;
        if (geometric >= _Newsize) {
            result = geometric;
        }
        else {
            result = _Newsize;
        }
        return result;
    }

    internal static unsafe void pathsMove(std.PathVector* self, std.PointVector* _First, std.PointVector* _Last, std.PointVector* _Dest) {
        movePaths(_First, _Last, _Dest, (std.fb*)self);
    }

    internal static unsafe std.PointVector* pathsMoveResult(std.PathVector* self, std.PointVector* _First, std.PointVector* _Last, std.PointVector* _Dest) {
        return movePaths(_First, _Last, _Dest, (std.fb*)self);
    }

    internal static unsafe std.PointVector* pathsValueConstruct(std.PathVector* self, std.PointVector* _Dest, uint _Count, std._Value_init_tag tag) {
        return valueConstructPaths(_Dest, _Count, (std.fb*)self);
    }

    internal static unsafe uint pathMaxSize(std.PathVector* self) {
        return 357913941u;
    }

    internal static unsafe std.PointVector* allocatePaths(std.fb* allocator, uint _Count) {
        if (_Count > 357913941u) {
            throwBadArrayLength();
        }
        uint bytes = _Count * 12u;
        void* block;
        if (bytes >= 4096u) {
            block = allocateLargeBlock(bytes);
        }
        else if (bytes != 0u) {
            block = @new(bytes);
        }
        else {
            block = null;
        }
        return (std.PointVector*)block;
    }

    internal static unsafe std.fb* pathAllocatorSelf(std.fb* self) {
        return self;
    }

    internal static unsafe std.PointVectorVal* initPointVectorVal(std.PointVectorVal* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Capped at 536870911 points. For example capacity 3 with _Newsize 4 gives 3 + 1 = 4, and
    /// capacity 0 with _Newsize 1 gives 1.
    /// </summary>
    internal static unsafe uint pointGrowth(std.PointVector* self, uint _Newsize) {
        uint oldCapacity = (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 3);
        uint geometric;
        uint half = oldCapacity >> 1;
        if (oldCapacity > 536870911u - half) {
            return 536870911u;
        }
        geometric = half + oldCapacity;
        uint result;
        if (geometric >= _Newsize) {
            result = geometric;
        }
        else {
            result = _Newsize;
        }
        return result;
    }

    internal static unsafe Point* pointsMoveResult(std.PointVector* self, Point* _First, Point* _Last, Point* _Dest) {
        return movePointsTo(_First, _Last, _Dest, (std.fc*)self);
    }

    internal static unsafe Point* pointsValueConstruct(std.PointVector* self, Point* _Dest, uint _Count, std._Value_init_tag tag) {
        return valueConstructPoints(_Dest, _Count, (std.fc*)self);
    }

    internal static unsafe std.fc* pointAllocatorSelf(std.fc* self) {
        return self;
    }

    internal static unsafe std.ColorVectorVal* initColorVectorVal(std.ColorVectorVal* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    internal static unsafe void colorsDestroyRange(std.ColorVector* self, Color* _First, Color* _Last) {
    }

    internal static unsafe Color* colorsValueConstruct(std.ColorVector* self, Color* _Dest, uint _Count, std._Value_init_tag tag) {
        return valueConstructColors(_Dest, _Count, (std.fo*)self);
    }

    internal static unsafe std.fo* colorAllocatorSelf(std.fo* self) {
        return self;
    }

    internal static unsafe std.fe* charAllocatorSelf(std.fe* self) {
        return self;
    }

    /// <summary>
    /// pointsTidy runs only when the owned pointer is non-null.
    /// </summary>
    internal static unsafe void releaseOwnedPath(std.gl* self) {
        uint owned = (uint)*(int*)self;
        if (owned != 0u) {
            pointsTidy((std.PointVector*)owned);
        }
    }

    internal static unsafe std.fa* uintAllocatorConst(std.UintVector* self) {
        return (std.fa*)self;
    }

    internal static unsafe void uintMoveIfNoexcept(std.UintVector* self, uint* _First, uint* _Last, uint* _Dest, std.bv tag) {
        memmove((void*)_Dest, (void*)_First, (uint)(int)((byte*)_Last - (byte*)_First));
    }

    internal static unsafe uint uintCapacity(std.UintVector* self) {
        return (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 2);
    }

    internal static unsafe uint uintAllocatorMaxSize(std.fa* allocator) {
        return 1073741823u;
    }

    internal static unsafe std.fb* pathAllocatorConst(std.PathVector* self) {
        return (std.fb*)self;
    }

    internal static unsafe void pathsMoveIfNoexcept(std.PathVector* self, std.PointVector* _First, std.PointVector* _Last, std.PointVector* _Dest, std.bv tag) {
        movePaths(_First, _Last, _Dest, (std.fb*)self);
    }

    internal static unsafe uint pathCapacity(std.PathVector* self) {
        return (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 12);
    }

    internal static unsafe uint pathAllocatorMaxSize(std.fb* allocator) {
        return 357913941u;
    }

    /// <summary>
    /// Points begin and end at the new buffer and capacity end 8 × _Newcapacity bytes past it. The
    /// old words in self are overwritten without release, so self must not own a buffer when this
    /// is called.
    /// </summary>
    internal static unsafe void pointsBuy(std.PointVector* self, uint _Newcapacity) {
        Point* buffer = allocatePoints((std.fc*)self, _Newcapacity);
        *(int*)self = (int)buffer;
        *(int*)((byte*)self + 4) = (int)buffer;
        *(int*)((byte*)self + 8) = (int)_Newcapacity * 8 + (int)buffer;
    }

    internal static unsafe std.fc* pointAllocatorCopy(std.fc* self, std.fc* _Al) {
        return self;
    }

    internal static unsafe std.ey._Bxty* bxtyInit(std.ey._Bxty* self) {
        return self;
    }

    internal static unsafe std.fa* uintAllocatorFromPairConst(std.fk* self) {
        return (std.fa*)self;
    }

    internal static unsafe std.fb* pathAllocatorFromPairConst(std.fl* self) {
        return (std.fb*)self;
    }

    internal static unsafe std.fe* passCharAllocator(std.fe* _Arg) {
        return _Arg;
    }

    internal static unsafe void destroyPath(std.fb* allocator, std.PointVector* _Ptr) {
        pointsTidy(_Ptr);
    }

    internal static unsafe sbyte** forwardCharPointer(sbyte** _Val) {
        return _Val;
    }

    internal static unsafe sbyte** passCharPointer(sbyte** _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Over-allocates by 35 bytes, rounds up to a 32-byte boundary and stores the raw address in
    /// the 4 bytes just below the aligned start. For example raw 1000 gives (1000 + 35) &amp; ~31 =
    /// 1024, and the word at 1020 holds 1000.
    /// </summary>
    internal static unsafe void* allocateLargeBlock(uint _Bytes) {
        uint raw;
        void* aligned;
        uint total = _Bytes + 35u;
        // A sum that is not larger than _Bytes means the 32-bit addition wrapped, so throwBadArrayLength is called
        // instead of allocating.
        if (total <= _Bytes) {
            throwBadArrayLength();
        }
        raw = (uint)@new(total);
        if (raw != 0u) {
            // Clearing the low 5 bits of raw + 35 places the aligned start between raw + 4 and raw
            // + 35. That always leaves room for the stored word below it and for all _Bytes bytes
            // above it.
            aligned = (void*)(raw + 35u & 4294967264u);
            *(int*)((byte*)aligned - 4) = (int)raw;
            return aligned;
        }
        // A null result from @new goes to _invalid_parameter_noinfo_noreturn. Null is returned
        // only if that call comes back.
        _invalid_parameter_noinfo_noreturn();
        return null;
    }

    /// <summary>
    /// Copies the 8-byte point to the current last slot and advances last by 8. The caller must
    /// have reserved room for it.
    /// </summary>
    internal static unsafe void pointBackoutEmplace(std.ge* self, Point* value) {
        Point* slot;
        int lastValue = *(int*)((byte*)self + 4);
        slot = (Point*)lastValue;
        *(float*)slot = *(float*)value;
        *(float*)((byte*)slot + 4) = *(float*)((byte*)value + 4);
        *(int*)((byte*)self + 4) = lastValue + 8;
    }

    /// <summary>
    /// memmove moves the raw bytes, and the result is _Dest advanced by the whole 4-byte elements
    /// moved. The allocator argument is not used.
    /// </summary>
    internal static unsafe uint* uintUninitializedMove(uint* _First, uint* _Last, uint* _Dest, std.fa* _Al) {
        int length = (int)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, (uint)length);
        return (uint*)((length >> 2) * 4 + (byte*)_Dest);
    }

    internal static unsafe uint* unwrapUintIterator(uint** _It) {
        return (uint*)*(int*)_It;
    }

    /// <summary>
    /// Rejects counts above 1073741823 before shifting, so the byte size cannot wrap.
    /// </summary>
    internal static uint uintByteCount(uint _Count) {
        if (_Count > 1073741823u) {
            throwBadArrayLength();
        }
        return _Count << 2;
    }

    internal static unsafe std.PointVector* unwrapPathIterator(std.PointVector** _It) {
        return (std.PointVector*)*(int*)_It;
    }

    /// <summary>
    /// Rejects counts above 357913941 before multiplying by 12, so the byte size cannot wrap.
    /// </summary>
    internal static uint pathByteCount(uint _Count) {
        if (_Count > 357913941u) {
            throwBadArrayLength();
        }
        return _Count * 12u;
    }

    /// <summary>
    /// The allocator argument is ignored. All three words start at 0, as in initPointPair.
    /// </summary>
    internal static unsafe std.fm* initPointPairWithAllocator(std.fm* self, std._One_then_variadic_args_t tag, std.fc* _Val1) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    internal static unsafe Point* pointsUninitializedMove(std.PointVector* self, Point* _First, Point* _Last, Point* _Dest) {
        return movePoints(_First, _Last, _Dest, (std.fc*)self);
    }

    /// <summary>
    /// pointsTidy always runs. The 12-byte block itself is deleted only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* pathDeletingDestructor(std.PointVector* self, uint flags) {
        pointsTidy(self);
        if ((flags & 1u) != 0u) {
            delete((void*)self, 12u);
        }
        return (void*)self;
    }

    /// <summary>
    /// Same release step as pointBackoutRelease: first is set to last, and last is returned as the
    /// end of the built colors.
    /// </summary>
    internal static unsafe Color* colorBackoutRelease(std.gu* self) {
        int last = *(int*)((byte*)self + 4);
        *(int*)self = last;
        return (Color*)last;
    }

    internal static unsafe void colorBackoutDestroy(std.gu* self) {
    }

    /// <summary>
    /// first and last both start at _Dest, and offset 8 keeps the allocator pointer.
    /// </summary>
    internal static unsafe std.gu* colorBackoutInit(std.gu* self, Color* _Dest, std.fo* _Al_) {
        *(int*)self = (int)_Dest;
        *(int*)((byte*)self + 4) = (int)_Dest;
        *(int*)((byte*)self + 8) = (int)_Al_;
        return self;
    }

    internal static unsafe std.PointVector* pathBackoutRelease(std.gv* self) {
        int last = *(int*)((byte*)self + 4);
        *(int*)self = last;
        return (std.PointVector*)last;
    }

    /// <summary>
    /// Tidies every entry built so far in [first, last). After pathBackoutRelease has set first to
    /// last, this does nothing, so the built entries are kept.
    /// </summary>
    internal static unsafe void pathBackoutDestroy(std.gv* self) {
        std.PointVector* current;
        std.PointVector* last = (std.PointVector*)*(int*)((byte*)self + 4);
        current = (std.PointVector*)*(int*)self;
        if (current != last) {
            do {
                pointsTidy(current);
                current = (std.PointVector*)((byte*)current + 12);
            }
            while (current != last);
        }
    }

    internal static unsafe std.gv* pathBackoutInit(std.gv* self, std.PointVector* _Dest, std.fb* _Al_) {
        *(int*)self = (int)_Dest;
        *(int*)((byte*)self + 4) = (int)_Dest;
        *(int*)((byte*)self + 8) = (int)_Al_;
        return self;
    }

    /// <summary>
    /// Cap of 1431655765 colors, because 1431655765 × 3 = 4294967295 is the largest 3-byte multiple
    /// in 32 bits. For example capacity 6 grows to 9.
    /// </summary>
    internal static unsafe uint colorGrowth(std.ColorVector* self, uint _Newsize) {
        uint oldCapacity = (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 3);
        uint geometric;
        uint half = oldCapacity >> 1;
        if (oldCapacity > 1431655765u - half) {
            return 1431655765u;
        }
        geometric = half + oldCapacity;
        uint result;
        if (geometric >= _Newsize) {
            result = geometric;
        }
        else {
            result = _Newsize;
        }
        return result;
    }

    internal static unsafe void colorsMove(std.ColorVector* self, Color* _First, Color* _Last, Color* _Dest) {
        moveColors(_First, _Last, _Dest, (std.fo*)self);
    }

    internal static unsafe uint colorMaxSize(std.ColorVector* self) {
        return 1431655765u;
    }

    internal static unsafe Color* allocateColors(std.fo* allocator, uint _Count) {
        if (_Count > 1431655765u) {
            throwBadArrayLength();
        }
        uint bytes = _Count * 3u;
        void* block;
        if (bytes >= 4096u) {
            block = allocateLargeBlock(bytes);
        }
        else if (bytes != 0u) {
            block = @new(bytes);
        }
        else {
            block = null;
        }
        return (Color*)block;
    }

    internal static unsafe std.fo* colorAllocatorConst(std.ColorVector* self) {
        return (std.fo*)self;
    }

    internal static unsafe void colorsMoveIfNoexcept(std.ColorVector* self, Color* _First, Color* _Last, Color* _Dest, std.bv tag) {
        moveColors(_First, _Last, _Dest, (std.fo*)self);
    }

    internal static unsafe uint colorCapacity(std.ColorVector* self) {
        return (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 3);
    }

    internal static unsafe uint colorAllocatorMaxSize(std.fo* allocator) {
        return 1431655765u;
    }

    internal static unsafe std.fo* colorAllocatorFromPairConst(std.fv* self) {
        return (std.fo*)self;
    }

    internal static unsafe Point* passPoint(Point* _Arg) {
        return _Arg;
    }

    internal static unsafe void constructPointFrom(std.fc* allocator, Point* _Ptr, Point* value) {
        *(float*)_Ptr = *(float*)value;
        *(float*)((byte*)_Ptr + 4) = *(float*)((byte*)value + 4);
    }

    /// <summary>
    /// Copies the byte span with memmove and returns _Dest plus the same byte count.
    /// </summary>
    internal static unsafe uint* uintCopy(uint* _First, uint* _Last, uint* _Dest) {
        uint length = (uint)(int)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, length);
        return (uint*)((int)length + (byte*)_Dest);
    }

    internal static unsafe std.PointVector* passPath(std.PointVector* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Moves value into the slot at last, leaving value with three zero words, and then advances
    /// last by 12.
    /// </summary>
    internal static unsafe void pathBackoutEmplace(std.gv* self, std.PointVector* value) {
        pathMoveConstruct((std.PointVector*)*(int*)((byte*)self + 4), value);
        *(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 12;
    }

    /// <summary>
    /// Builds an empty point vector (three zero words) at last and advances last by 12.
    /// </summary>
    internal static unsafe void pathBackoutEmplaceDefault(std.gv* self) {
        std.PointVector* slot = (std.PointVector*)*(int*)((byte*)self + 4);
        *(int*)slot = 0;
        *(int*)((byte*)slot + 4) = 0;
        *(int*)((byte*)slot + 8) = 0;
        *(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 12;
    }

    internal static unsafe Point* passPointValue(Point* _Arg) {
        return _Arg;
    }

    internal static unsafe void pointBackoutEmplaceCopy(std.ge* self, Point* value) {
        Point* slot;
        int lastValue = *(int*)((byte*)self + 4);
        slot = (Point*)lastValue;
        *(float*)slot = *(float*)value;
        *(float*)((byte*)slot + 4) = *(float*)((byte*)value + 4);
        *(int*)((byte*)self + 4) = lastValue + 8;
    }

    internal static unsafe void pointBackoutEmplaceDefault(std.ge* self) {
        Point* slot;
        int lastValue = *(int*)((byte*)self + 4);
        slot = (Point*)lastValue;
        *(float*)slot = 0.0f;
        *(float*)((byte*)slot + 4) = 0.0f;
        *(int*)((byte*)self + 4) = lastValue + 8;
    }

    internal static unsafe std.fc* passPointAllocator(std.fc* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Zeroes the three color bytes at last and advances last by 3.
    /// </summary>
    internal static unsafe void colorBackoutEmplaceDefault(std.gu* self) {
        Color* slot = (Color*)*(int*)((byte*)self + 4);
        *(sbyte*)slot = (sbyte)0;
        *(sbyte*)((byte*)slot + 1) = (sbyte)0;
        *(sbyte*)((byte*)slot + 2) = (sbyte)0;
        *(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 3;
    }

    /// <summary>
    /// Rejects counts above 1431655765 before multiplying by 3, so the byte size cannot wrap.
    /// </summary>
    internal static uint colorByteCount(uint _Count) {
        if (_Count > 1431655765u) {
            throwBadArrayLength();
        }
        return _Count * 3u;
    }

    internal static unsafe Color* unwrapColorIterator(Color** _It) {
        return (Color*)*(int*)_It;
    }

    internal static unsafe std.PointVector* forwardPathValue(std.PointVector* _Arg) {
        return _Arg;
    }

    internal static unsafe void constructPathMove(std.fb* allocator, std.PointVector* _Ptr, std.PointVector* value) {
        pathMoveConstruct(_Ptr, value);
    }

    internal static unsafe void constructPathDefault(std.fb* allocator, std.PointVector* _Ptr) {
        *(int*)_Ptr = 0;
        *(int*)((byte*)_Ptr + 4) = 0;
        *(int*)((byte*)_Ptr + 8) = 0;
    }

    internal static unsafe Point* forwardPointValue(Point* _Arg) {
        return _Arg;
    }

    internal static unsafe void constructPointCopy(std.fc* allocator, Point* _Ptr, Point* value) {
        *(float*)_Ptr = *(float*)value;
        *(float*)((byte*)_Ptr + 4) = *(float*)((byte*)value + 4);
    }

    internal static unsafe void constructPointDefault(std.fc* allocator, Point* _Ptr) {
        *(float*)_Ptr = 0.0f;
        *(float*)((byte*)_Ptr + 4) = 0.0f;
    }

    internal static unsafe Color* unfancyColor(Color* _Ptr) {
        return _Ptr;
    }

    internal static unsafe void constructColorDefault(std.fo* allocator, Color* _Ptr) {
        *(sbyte*)_Ptr = (sbyte)0;
        *(sbyte*)((byte*)_Ptr + 1) = (sbyte)0;
        *(sbyte*)((byte*)_Ptr + 2) = (sbyte)0;
    }

    internal static unsafe Color* forwardColor(Color* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Takes over _Right's begin, end and capacity end and zeroes them in _Right. The buffer
    /// therefore has a single owner, and _Right reads as an empty vector.
    /// </summary>
    internal static unsafe std.PointVector* pathMoveConstruct(std.PointVector* self, std.PointVector* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)((byte*)self + 8) = *(int*)((byte*)_Right + 8);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        *(int*)((byte*)_Right + 8) = 0;
        return self;
    }

    /// <summary>
    /// Same transfer as pathMoveConstruct without returning self.
    /// </summary>
    internal static unsafe void pathMoveFrom(std.PointVector* self, std.PointVector* _Right, std.bv tag) {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)((byte*)self + 8) = *(int*)((byte*)_Right + 8);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        *(int*)((byte*)_Right + 8) = 0;
    }

    internal static unsafe void pointVectorValMove(std.PointVectorVal* self, std.PointVectorVal* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)((byte*)self + 8) = *(int*)((byte*)_Right + 8);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        *(int*)((byte*)_Right + 8) = 0;
    }

    internal static unsafe Color* passColor(Color* _Arg) {
        return _Arg;
    }

    internal static unsafe std.fc* forwardPointAllocator(std.fc* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Forwards to the msvcrt strchr import without change.
    /// </summary>
    internal static unsafe sbyte* strchr(sbyte* _String, int _Ch)
    {
        return strchrNative(_String, _Ch);
    }

    /// <summary>
    /// These float math wrappers widen to double, call Math and round the result back to float.
    /// </summary>
    internal static float acosf(float _X)
    {
        return ((float)(Math.Acos((double)_X)));
    }

    internal static float cosf(float _X)
    {
        return ((float)(Math.Cos((double)_X)));
    }

    internal static float sinf(float _X)
    {
        return ((float)(Math.Sin((double)_X)));
    }

    internal static float sqrtf(float _X)
    {
        return ((float)(Math.Sqrt((double)_X)));
    }

    internal static float tanf(float _X)
    {
        return ((float)(Math.Tan((double)_X)));
    }

    /// <summary>
    /// Adding 208 to the signed byte and keeping the low 8 bits maps '0'..'9' (48..57) to 0..9, and
    /// every other byte to a value above 9. For example '5' (53) gives 261, whose low byte is 5, so
    /// it passes; '/' (47) gives 255, so it fails.
    /// </summary>
    internal static int isDigit(sbyte c) {
        int result;
        if ((byte)(c + 208) > 9u) {
            result = 0;
        }
        else {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// With a NaN on either side the comparison is false, so right is returned.
    /// </summary>
    internal static float minFloat(float left, float right) {
        float result;
        if ((double)left < (double)right) {
            result = left;
        }
        else {
            result = right;
        }

        return result;
    }

    /// <summary>
    /// As in minFloat, a NaN on either side makes the test false, so right is returned.
    /// </summary>
    internal static float maxFloat(float left, float right) {
        float result;
        if ((double)left > (double)right) {
            result = left;
        }
        else {
            result = right;
        }

        return result;
    }

    /// <summary>
    /// A transform is six floats [a, b, c, d, e, f], mapping (x, y) to (a·x + c·y + e, b·x + d·y +
    /// f) as xformPoint shows. Identity is 1, 0, 0, 1, 0, 0.
    /// </summary>
    internal static unsafe void xformIdentity(float* t) {
        *t = 1.0f;
        *(float*)((byte*)t + 4) = 0.0f;
        *(float*)((byte*)t + 8) = 0.0f;
        *(float*)((byte*)t + 12) = 1.0f;
        *(float*)((byte*)t + 16) = 0.0f;
        *(float*)((byte*)t + 20) = 0.0f;
    }

    /// <summary>
    /// Identity with the offsets tx and ty in slots 4 and 5, so (x, y) maps to (x + tx, y + ty).
    /// </summary>
    internal static unsafe void xformSetTranslation(float* t, float tx, float ty) {
        *t = 1.0f;
        *(float*)((byte*)t + 4) = 0.0f;
        *(float*)((byte*)t + 8) = 0.0f;
        *(float*)((byte*)t + 12) = 1.0f;
        *(float*)((byte*)t + 16) = tx;
        *(float*)((byte*)t + 20) = ty;
    }

    /// <summary>
    /// Scale only, with sx in slot 0 and sy in slot 3. For example (1, 1) maps to (sx, sy).
    /// </summary>
    internal static unsafe void xformSetScale(float* t, float sx, float sy) {
        *t = sx;
        *(float*)((byte*)t + 4) = 0.0f;
        *(float*)((byte*)t + 8) = 0.0f;
        *(float*)((byte*)t + 12) = sy;
        *(float*)((byte*)t + 16) = 0.0f;
        *(float*)((byte*)t + 20) = 0.0f;
    }

    /// <summary>
    /// Puts tan(a) in slot 2, so x' = x + tan(a)·y and y is unchanged. a goes straight to Math.Tan,
    /// so it is in radians.
    /// </summary>
    internal static unsafe void xformSetSkewX(float* t, float a) {
        *t = 1.0f;
        *(float*)((byte*)t + 4) = 0.0f;
        *(float*)((byte*)t + 8) = (float)Math.Tan((double)a);
        *(float*)((byte*)t + 12) = 1.0f;
        *(float*)((byte*)t + 16) = 0.0f;
        *(float*)((byte*)t + 20) = 0.0f;
    }

    /// <summary>
    /// Puts tan(a) in slot 1, so y' = tan(a)·x + y and x is unchanged.
    /// </summary>
    internal static unsafe void xformSetSkewY(float* t, float a) {
        *t = 1.0f;
        *(float*)((byte*)t + 4) = (float)Math.Tan((double)a);
        *(float*)((byte*)t + 8) = 0.0f;
        *(float*)((byte*)t + 12) = 1.0f;
        *(float*)((byte*)t + 16) = 0.0f;
        *(float*)((byte*)t + 20) = 0.0f;
    }

    /// <summary>
    /// Rotation by a radians. For example a = π/2 gives cos 0 and sin 1, so (1, 0) maps to (0, 1).
    /// </summary>
    internal static unsafe void xformSetRotation(float* t, float a) {
        float sin;
        float cos = (float)Math.Cos((double)a);
        sin = (float)Math.Sin((double)a);
        *t = cos;
        *(float*)((byte*)t + 4) = sin;
        *(float*)((byte*)t + 8) = - sin;
        *(float*)((byte*)t + 12) = cos;
        *(float*)((byte*)t + 16) = 0.0f;
        *(float*)((byte*)t + 20) = 0.0f;
    }

    /// <summary>
    /// Replaces t with t followed by s: a point is transformed by t first and then by s. Every new
    /// value depends on the old t, which is why t0..t5 are read into locals before any slot of t is
    /// overwritten.
    /// </summary>
    internal static unsafe void xformMultiply(float* t, float* s) {
        float s0, s2, t4, t5, t2, t3, t0;
        float t1 = *(float*)((byte*)t + 4);
        s2 = *(float*)((byte*)s + 8);
        t0 = *t;
        s0 = *s;
        float newT4, newT2;
        // Example: t = translate (1, 0) and s = scale 2 give a = 2 and e = 1·2 = 2, so the origin
        // moves to (2, 0), which is the translation followed by the scaling.
        float newT0 = (float)((double)s0 * (double)t0 + (double)s2 * (double)t1);
        t3 = *(float*)((byte*)t + 12);
        t2 = *(float*)((byte*)t + 8);
        newT2 = (float)((double)t2 * (double)s0 + (double)t3 * (double)s2);
        t5 = *(float*)((byte*)t + 20);
        t4 = *(float*)((byte*)t + 16);
        newT4 = (float)((double)t4 * (double)s0 + (double)t5 * (double)s2 + *(float*)((byte*)s + 16));
        *(float*)((byte*)t + 4) = (float)((double)t0 * (double)(*(float*)((byte*)s + 4)) + (double)(*(float*)((byte*)s + 12)) * (double)t1);
        *(float*)((byte*)t + 12) = (float)((double)(*(float*)((byte*)s + 12)) * (double)t3 + (double)t2 * (double)(*(float*)((byte*)s + 4)));
        *(float*)((byte*)t + 20) = (float)((double)(*(float*)((byte*)s + 12)) * (double)t5 + (double)t4 * (double)(*(float*)((byte*)s + 4)) + *(float*)((byte*)s + 20));
        *t = newT0;
        *(float*)((byte*)t + 8) = newT2;
        *(float*)((byte*)t + 16) = newT4;
    }

    /// <summary>
    /// Writes the inverse of t into inv. The 2×2 part is the adjugate divided by the determinant,
    /// and the translation becomes (c·f − e·d)/det and (e·b − f·a)/det.
    /// </summary>
    internal static unsafe void xformInverse(float* inv, float* t) {
        double invdet, det;
        float t3 = *(float*)((byte*)t + 12);
        det = (double)t3 * (double)(*t) - (double)(*(float*)((byte*)t + 8)) * (double)(*(float*)((byte*)t + 4));
        // A determinant within 1e-6 of zero is treated as singular, and inv becomes the identity
        // instead of the code dividing by it.
        if (det > -1e-06 && det < 1e-06) {
            xformIdentity(inv);
        }
        else {
            // Example: t = [2, 0, 0, 2, 4, 0] has det 4, giving a = 0.5 and e = (0 − 4·2)/4 = −2.
            // Then (8, 0) maps back to (2, 0), the point t sends to (8, 0).
            invdet = 1.0 / det;
            *inv = (float)(t3 * invdet);
            *(float*)((byte*)inv + 8) = (float)(- *(float*)((byte*)t + 8) * invdet);
            *(float*)((byte*)inv + 16) = (float)(((double)(*(float*)((byte*)t + 20)) * (double)(*(float*)((byte*)t + 8)) - (double)(*(float*)((byte*)t + 16)) * (double)(*(float*)((byte*)t + 12))) * invdet);
            *(float*)((byte*)inv + 4) = (float)(- *(float*)((byte*)t + 4) * invdet);
            *(float*)((byte*)inv + 12) = (float)(*t * invdet);
            *(float*)((byte*)inv + 20) = (float)(((double)(*(float*)((byte*)t + 16)) * (double)(*(float*)((byte*)t + 4)) - (double)(*(float*)((byte*)t + 20)) * (double)(*t)) * invdet);
        }
    }

    /// <summary>
    /// Applies the full transform, including the translation in slots 4 and 5.
    /// </summary>
    internal static unsafe void xformPoint(float* dx, float* dy, float x, float y, float* t) {
        *dx = (float)((double)(*(float*)((byte*)t + 8)) * (double)y + (double)(*t) * (double)x + *(float*)((byte*)t + 16));
        *dy = (float)((double)(*(float*)((byte*)t + 4)) * (double)x + (double)(*(float*)((byte*)t + 12)) * (double)y + *(float*)((byte*)t + 20));
    }

    /// <summary>
    /// Same as xformPoint without the translation, so direction vectors keep their offset-free
    /// form.
    /// </summary>
    internal static unsafe void xformVec(float* dx, float* dy, float x, float y, float* t) {
        *dx = (float)((double)(*(float*)((byte*)t + 8)) * (double)y + (double)(*t) * (double)x);
        *dy = (float)((double)(*(float*)((byte*)t + 4)) * (double)x + (double)(*(float*)((byte*)t + 12)) * (double)y);
    }

    /// <summary>
    /// bounds holds min x, min y, max x and max y in that order. Edges count as inside, and the
    /// result is 1 or 0.
    /// </summary>
    internal static unsafe int ptInBounds(float* pt, float* bounds) {
        int inside = 0;
        float y;
        float x = *pt;

        if ((double)x >= (double)(*bounds) && (double)x <= (double)(*(float*)((byte*)bounds + 8))) {
            y = *(float*)((byte*)pt + 4);
            if ((double)y >= (double)(*(float*)((byte*)bounds + 4)) && (double)y <= (double)(*(float*)((byte*)bounds + 12))) {
                inside = 1;
            }
        }
        return inside;
    }

    /// <summary>
    /// Bernstein form of a cubic in one coordinate, the same weights bezierPoint uses. t = 0
    /// returns p0 and t = 1 returns p3.
    /// </summary>
    internal static double evalBezier(double t, double p0, double p1, double p2, double p3) {
        double it = 1.0 - t;
        double it3 = it * 3.0;

        return it3 * it * t * p1 + it * it * it * p0 + it3 * t * t * p2 + t * t * t * p3;
    }

    /// <summary>
    /// Walks the singly linked list through the next pointer at offset 28. Each node's point buffer
    /// at offset 0 is freed when non-null, and then the node itself. next is read before the node
    /// is freed, and a null head does nothing.
    /// </summary>
    internal static unsafe void deletePaths(NSVGpath* path) {
        if (path != null) {
            uint pts;
            NSVGpath* next;

            do {
                next = (NSVGpath*)*(int*)((byte*)path + 28);
                pts = (uint)*(int*)path;
                if (pts != 0u) {
                    free((void*)pts);
                }
                free((void*)path);
                path = next;
            }
            while (next != null);
        }
    }

    /// <summary>
    /// Only paint types 2 and 3 own the block at offset 4, so only those free it. Other types leave
    /// that word alone.
    /// </summary>
    internal static unsafe void deletePaint(NSVGpaint* paint) {
        sbyte type = *(sbyte*)paint;

        if (type == 2 || type == 3) {
            free((void*)*(int*)((byte*)paint + 4));
        }
    }

    /// <summary>
    /// Each node owns the block at offset 204 and links to the next node at offset 208. Both the
    /// block and the node are freed, and a null head does nothing.
    /// </summary>
    internal static unsafe void deleteGradientData(NSVGgradientData* grad) {
        if (grad != null) {
            NSVGgradientData* next;
            do {
                next = (NSVGgradientData*)*(int*)((byte*)grad + 208);
                free((void*)*(int*)((byte*)grad + 204));
                free((void*)grad);
                grad = next;
            }
            while (next != null);
        }
    }

    /// <summary>
    /// Releases in order the path list at offset 39952, the gradient list at 39960, the image at
    /// 39956 through nsvgDelete, the block at 39940, and finally the parser. The two list walks
    /// repeat deletePaths and deleteGradientData inline, and a null parser does nothing.
    /// </summary>
    internal static unsafe void deleteParser(NSVGparser* p) {
        if (p != null) {
            NSVGgradientData* grad;

            NSVGpath* path = (NSVGpath*)*(int*)((byte*)p + 39952);
            NSVGgradientData* nextGrad;
            if (path != null) {
                uint pts;
                NSVGpath* nextPath;

                do {
                    nextPath = (NSVGpath*)*(int*)((byte*)path + 28);
                    pts = (uint)*(int*)path;
                    if (pts != 0u) {
                        free((void*)pts);
                    }
                    free((void*)path);
                    path = nextPath;
                }
                while (nextPath != null);
            }

            grad = (NSVGgradientData*)*(int*)((byte*)p + 39960);
            if (grad != null) {
                do {
                    nextGrad = (NSVGgradientData*)*(int*)((byte*)grad + 208);
                    free((void*)*(int*)((byte*)grad + 204));
                    free((void*)grad);
                    grad = nextGrad;
                }
                while (nextGrad != null);
            }

            // The image is released after both lists, and the parser's own memory last, since the
            // offsets above are read from it.
            nsvgDelete((NSVGimage*)*(int*)((byte*)p + 39956));
            free((void*)*(int*)((byte*)p + 39940));
            free((void*)p);
        }

    }

    /// <summary>
    /// Zeroes the int at offset 39944. No memory is released, so the storage can be reused by the
    /// next path.
    /// </summary>
    internal static unsafe void resetPath(NSVGparser* p) {
        *(int*)((byte*)p + 39944) = 0;
    }

    /// <summary>
    /// Appends three points: the two control points and then the end point.
    /// </summary>
    internal static unsafe void addCubicBezier(NSVGparser* p, float cpx1, float cpy1, float cpx2, float cpy2, float x, float y) {
        addPoint(p, cpx1, cpy1);
        addPoint(p, cpx2, cpy2);
        addPoint(p, x, y);
    }

    /// <summary>
    /// Attributes form a stack of 312-byte entries at the start of the parser. The head index at
    /// offset 39936 selects the top, so head 2 is at p + 624.
    /// </summary>
    internal static unsafe NSVGattrib* currentAttr(NSVGparser* p) {
        return (NSVGattrib*)(*(int*)((byte*)p + 39936) * 312 + (byte*)p);
    }

    /// <summary>
    /// Never drops below index 0, so the bottom entry stays in place however many pops arrive.
    /// </summary>
    internal static unsafe void popAttr(NSVGparser* p) {
        int head = *(int*)((byte*)p + 39936);
        if (head > 0) {
            *(int*)((byte*)p + 39936) = head - 1;
        }
    }

    internal static unsafe float actualOrigX(NSVGparser* p) {
        return *(float*)((byte*)p + 39968);
    }

    internal static unsafe float actualOrigY(NSVGparser* p) {
        return *(float*)((byte*)p + 39972);
    }

    internal static unsafe float actualWidth(NSVGparser* p) {
        return *(float*)((byte*)p + 39976);
    }

    internal static unsafe float actualHeight(NSVGparser* p) {
        return *(float*)((byte*)p + 39980);
    }

    /// <summary>
    /// The diagonal of the width and height at offsets 39976 and 39980, divided by √2. For example
    /// a 300 by 400 area gives 500 / 1.414 ≈ 353.6.
    /// </summary>
    internal static unsafe float actualLength(NSVGparser* p) {
        double width, height;
        float h;
        float w = *(float*)((byte*)p + 39976);
        h = *(float*)((byte*)p + 39980);
        height = h;
        width = w;

        return (float)((double)(float)Math.Sqrt((double)(float)(width * width + height * height)) / (double)(float)Math.Sqrt(2.0));
    }

    /// <summary>
    /// Linear search of the gradient list, linked through offset 208, for the first entry whose
    /// zero-terminated name at offset 0 equals id byte for byte. Returns null when the list is
    /// empty or nothing matches.
    /// </summary>
    internal static unsafe NSVGgradientData* findGradientData(NSVGparser* p, sbyte* id) {
        NSVGgradientData* grad = (NSVGgradientData*)*(int*)((byte*)p + 39960);
        if (grad != null) {
            byte left, right;
            sbyte* cursor;
            int offset;
            byte firstChar = *(byte*)id;
            while (grad != null) {
                cursor = id;
                left = *(byte*)grad;
                right = firstChar;
                // offset is the distance from id to the entry, so cursor + offset walks the
                // entry's name in step with cursor walking id.
                offset = (int)((byte*)grad - (byte*)id);
                while (left == right) {
                    if (left == 0) {
                        return grad;
                    }
                    ++cursor;
                    left = *((byte*)cursor + offset);
                    right = *(byte*)cursor;
                }
                grad = (NSVGgradientData*)*(int*)((byte*)grad + 208);
            }
        }
        return null;
    }

    /// <summary>
    /// Mean length of the vectors (t[0], t[2]) and (t[1], t[3]). For example scale 2 by 3 gives (2
    /// + 3)/2 = 2.5, and any pure rotation gives 1.
    /// </summary>
    internal static unsafe float averageScale(float* t) {
        double t0, t2, t1;
        double t3 = *(float*)((byte*)t + 12);
        t1 = *(float*)((byte*)t + 4);
        t2 = *(float*)((byte*)t + 8);
        t0 = *t;

        return (float)(((double)(float)Math.Sqrt((double)(float)(t0 * t0 + t2 * t2)) + (double)(float)Math.Sqrt((double)(float)(t1 * t1 + t3 * t3))) * 0.5);
    }

    /// <summary>
    /// Copies the leading number of s into it and returns the position in s just after the number.
    /// Characters beyond the buffer limit are still consumed but not copied. For example
    /// "-12.5e3px" with size 64 copies "-12.5e3" and returns a pointer to "px".
    /// </summary>
    internal static unsafe sbyte* parseNumber(sbyte* s, sbyte* it, int size) {
        int length;
        sbyte ch, expCh;

        // last is the highest index that may hold a character, because the terminator always goes
        // at it[length]. size must therefore be at least 1, and size 1 copies nothing but the
        // terminator.
        int last = size - 1;
        length = 0;

        sbyte expSign;

        sbyte sign = *s;

        // 45 is '-' and 43 is '+'. The sign is consumed even when the buffer has no room to copy
        // it.
        if (sign == 45 || sign == 43) {
            if (0 < last) {
                *it = sign;
                length = 1;
            }
            ++s;
        }
        ch = *s;

        while (ch != 0) {
            if ((byte)(ch + 208) > 9u) {
                break;
            }
            if (length < last) {
                *(it + length) = ch;
                length++;
            }
            ++s;
            ch = *s;
        }
        // 46 is '.'. The digits after it are consumed like the integer part, and the dot is copied
        // even when no digits follow.
        if (*s == 46) {
            if (length < last) {
                *(it + length) = 46;
                length++;
            }
            ++s;
            ch = *s;
            while (ch != 0) {
                if ((byte)(ch + 208) > 9u) {
                    break;
                }
                if (length < last) {
                    *(it + length) = ch;
                    length++;
                }
                ++s;
                ch = *s;
            }
        }
        expCh = *s;
        // An 'e' or 'E' (101 or 69) is taken as the exponent marker, with an optional sign, even
        // when no exponent digits follow, unless an 'm' or 'x' follows it as in the units em and ex.
        if ((expCh == 101 || expCh == 69) && *(s + 1) != 109 && *(s + 1) != 120) {
            if (length < last) {
                *(it + length) = expCh;
                length++;
            }
            ++s;
            expSign = *s;
            if (expSign == 45 || expSign == 43) {
                if (length < last) {
                    *(it + length) = expSign;
                    length++;
                }
                ++s;
            }
            expCh = *s;
            while (expCh != 0) {
                if ((byte)(expCh + 208) > 9u) {
                    break;
                }
                if (length < last) {
                    *(it + length) = expCh;
                    length++;
                }
                ++s;
                expCh = *s;
            }
        }
        *(it + length) = 0;
        return s;
    }

    /// <summary>
    /// Skips leading spaces only, not tabs. A '#' prefix goes to parseColorHex and an "rgb(" prefix goes to
    /// parseColorRGB. Everything else, including an empty string, goes to parseColorName.
    /// </summary>
    internal static unsafe uint parseColor(sbyte* str) {
        if (*str == 32) {
            do {
                ++str;
            }
            while (*str == 32);
        }
        sbyte* end = str;

        sbyte first = *str;

        if (first != 0) {
            do {
                ++end;
            }
            while (*end != 0);
        }
        uint length = (uint)(int)(end - str);
        // 35 is '#'.
        if (length >= 1u && first == 35) {
            return parseColorHex(str);
        }
        // The bytes 114, 103, 98 and 40 spell "rgb(". An uppercase "RGB(" does not match and goes
        // to parseColorName.
        if (length >= 4u && first == 114 && *(str + 1) == 103 && *(str + 2) == 98 && *(str + 3) == 40) {
            return parseColorRGB(str);
        }
        return parseColorName(str);
    }

    /// <summary>
    /// Looks at no more than the first two bytes: "px" 1, "pt" 2, "pc" 3, "mm" 4, "cm" 5, "in" 6,
    /// "%" 7, "em" 8, "ex" 9, and anything else, including an empty string, 0. Later characters are
    /// not checked, so "pxq" also gives 1.
    /// </summary>
    internal static unsafe int parseUnits(sbyte* units) {
        sbyte first = *units;
        if (first == 112) {
            sbyte second = *(units + 1);
            if (second == 120) {
                return 1;
            }
            if (second == 116) {
                return 2;
            }
            if (second == 99) {
                return 3;
            }
        }
        if (first == 109 && *(units + 1) == 109) {
            return 4;
        }
        if (first == 99 && *(units + 1) == 109) {
            return 5;
        }
        if (first == 105 && *(units + 1) == 110) {
            return 6;
        }
        if (first == 37) {
            return 7;
        }
        if (first == 101) {
            sbyte second = *(units + 1);
            if (second == 109) {
                return 8;
            }
            if (second == 120) {
                return 9;
            }
        }
        return 0;
    }

    /// <summary>
    /// Parses the value and its unit in one step, then converts to pixels against the given origin
    /// and length.
    /// </summary>
    internal static unsafe float parseCoordinate(NSVGparser* p, sbyte* str, float orig, float length) {
        NSVGcoordinate coord = parseCoordinateRaw(str);

        return convertToPixels(p, coord, orig, length);
    }

    /// <summary>
    /// Skips a 4-byte prefix and an optional '#', then copies up to 63 bytes into id, stopping at
    /// ')'. id is always terminated, so it must hold at least 64 bytes.
    /// </summary>
    internal static unsafe void parseUrl(sbyte* id, sbyte* str) {
        int length = 0;
        str += 4;

        if (*str == 35) {
            ++str;
        }

        while (length < 63 && *str != 41) {
            *(id + length) = *str;
            ++str;
            length++;
        }

        *(id + length) = 0;
    }

    /// <summary>
    /// Maps a path command letter to its argument count, with upper and lower case 32 apart: A/a 7,
    /// C/c 6, H/h and V/v 1, L/l, M/m and T/t 2, Q/q and S/s 4. Any other byte, including Z/z,
    /// gives 0.
    /// </summary>
    internal static int argsPerCommand(sbyte cmd) {
        switch (cmd - 65) {
            case 0: case 32: {
                return 7;
            }
            case 2: case 34: {
                return 6;
            }
            case 7: case 21: case 39: case 53: {
                return 1;
            }
            case 11: case 12: case 19: case 43: case 44: case 51: {
                return 2;
            }
            case 16: case 18: case 48: case 50: {
                return 4;
            }
        }
        return 0;
    }

    /// <summary>
    /// A relative move adds the arguments to the current point, and an absolute one replaces it.
    /// The new point is written back through cpx and cpy before moveTo, so the next command starts
    /// from it.
    /// </summary>
    internal static unsafe void pathMoveTo(NSVGparser* p, float* cpx, float* cpy, float* args, int rel) {
        if (rel != 0) {
            *cpx = (float)((double)(*cpx) + (double)(*args));
            *cpy = (float)((double)(*(float*)((byte*)args + 4)) + (double)(*cpy));
        }
        else {
            *cpx = *args;
            *cpy = *(float*)((byte*)args + 4);
        }
        moveTo(p, *cpx, *cpy);
    }

    /// <summary>
    /// Same update as pathMoveTo, ending in lineTo, so the current point follows the line's end.
    /// </summary>
    internal static unsafe void pathLineTo(NSVGparser* p, float* cpx, float* cpy, float* args, int rel) {
        if (rel != 0) {
            *cpx = (float)((double)(*cpx) + (double)(*args));
            *cpy = (float)((double)(*(float*)((byte*)args + 4)) + (double)(*cpy));
        }
        else {
            *cpx = *args;
            *cpy = *(float*)((byte*)args + 4);
        }
        lineTo(p, *cpx, *cpy);
    }

    /// <summary>
    /// Only x changes: y keeps its current value, and the line ends at the updated x.
    /// </summary>
    internal static unsafe void pathHLineTo(NSVGparser* p, float* cpx, float* cpy, float* args, int rel) {
        if (rel != 0) {
            *cpx = (float)((double)(*cpx) + (double)(*args));
        }
        else {
            *cpx = *args;
        }
        lineTo(p, *cpx, *cpy);
    }

    /// <summary>
    /// Only y changes: x keeps its current value.
    /// </summary>
    internal static unsafe void pathVLineTo(NSVGparser* p, float* cpx, float* cpy, float* args, int rel) {
        if (rel != 0) {
            *cpy = (float)((double)(*cpy) + (double)(*args));
        }
        else {
            *cpy = *args;
        }
        lineTo(p, *cpx, *cpy);
    }

    /// <summary>
    /// In relative mode all six arguments are offsets from the start point, not from each other.
    /// The second control point goes to cpx2/cpy2 so that a following short cubic can reflect it.
    /// </summary>
    internal static unsafe void pathCubicBezTo(NSVGparser* p, float* cpx, float* cpy, float* cpx2, float* cpy2, float* args, int rel) {
        float y2, x2, cy2, cx2, y0, x0, cy1, cx1;

        if (rel != 0) {
            x0 = *cpx;
            cx1 = (float)((double)(*args) + (double)x0);
            y0 = *cpy;
            cy1 = (float)((double)(*(float*)((byte*)args + 4)) + (double)y0);
            cx2 = (float)((double)(*(float*)((byte*)args + 8)) + (double)x0);
            cy2 = (float)((double)(*(float*)((byte*)args + 12)) + (double)y0);
            x2 = (float)((double)(*(float*)((byte*)args + 16)) + (double)x0);
            y2 = (float)((double)(*(float*)((byte*)args + 20)) + (double)y0);
        }
        else {
            cx1 = *args;
            cy1 = *(float*)((byte*)args + 4);
            cx2 = *(float*)((byte*)args + 8);
            cy2 = *(float*)((byte*)args + 12);
            x2 = *(float*)((byte*)args + 16);
            y2 = *(float*)((byte*)args + 20);
        }
        addPoint(p, cx1, cy1);
        addPoint(p, cx2, cy2);
        addPoint(p, x2, y2);
        *cpx2 = cx2;
        *cpy2 = cy2;
        *cpx = x2;
        *cpy = y2;
    }

    /// <summary>
    /// The first control point is the previous second control point reflected about the current
    /// point. For example a start of (10, 10) with a previous control of (8, 6) gives (12, 14).
    /// </summary>
    internal static unsafe void pathCubicBezShortTo(NSVGparser* p, float* cpx, float* cpy, float* cpx2, float* cpy2, float* args, int rel) {
        float y2, x2, cy2, cx2, y1;

        float x1 = *cpx;
        float startY;
        float startX = x1;
        y1 = *cpy;
        startY = y1;
        if (rel != 0) {
            cx2 = (float)((double)(*args) + (double)x1);
            cy2 = (float)((double)(*(float*)((byte*)args + 4)) + (double)y1);
            x2 = (float)((double)(*(float*)((byte*)args + 8)) + (double)x1);
            y2 = (float)((double)(*(float*)((byte*)args + 12)) + (double)y1);
        }
        else {
            cx2 = *args;
            cy2 = *(float*)((byte*)args + 4);
            x2 = *(float*)((byte*)args + 8);
            y2 = *(float*)((byte*)args + 12);
        }
        // 2·start − previous control is that reflection. The new second control point is then
        // stored for the next short command.
        addPoint(p, (float)((double)startX * (double)2 - (double)(*cpx2)), (float)((double)startY * (double)2 - (double)(*cpy2)));
        addPoint(p, cx2, cy2);
        addPoint(p, x2, y2);
        *cpx2 = cx2;
        *cpy2 = cy2;
        *cpx = x2;
        *cpy = y2;
    }

    /// <summary>
    /// Converts the quadratic into a cubic by placing the two control points two thirds of the way
    /// from each end toward the quadratic control. The quadratic control is kept in cpx2/cpy2 for a
    /// following short quadratic.
    /// </summary>
    internal static unsafe void pathQuadBezTo(NSVGparser* p, float* cpx, float* cpy, float* cpx2, float* cpy2, float* args, int rel) {
        float y2, x2, cy, cx, y1;

        float x1 = *cpx;
        float startY;
        float startX = x1;
        y1 = *cpy;
        startY = y1;
        if (rel != 0) {
            cx = (float)((double)(*args) + (double)x1);
            cy = (float)((double)(*(float*)((byte*)args + 4)) + (double)y1);
            x2 = (float)((double)(*(float*)((byte*)args + 8)) + (double)x1);
            y2 = (float)((double)(*(float*)((byte*)args + 12)) + (double)y1);
        }
        else {
            cx = *args;
            cy = *(float*)((byte*)args + 4);
            x2 = *(float*)((byte*)args + 8);
            y2 = *(float*)((byte*)args + 12);
        }
        // Example: start (0, 0), control (3, 3) and end (6, 0) give cubic controls (2, 2) and (4,
        // 2).
        addPoint(p, (float)(((double)cx - (double)startX) * 0.66666668653488159 + (double)startX), (float)(((double)cy - (double)startY) * 0.66666668653488159 + (double)startY));
        addPoint(p, (float)(((double)cx - (double)x2) * 0.66666668653488159 + (double)x2), (float)(((double)cy - (double)y2) * 0.66666668653488159 + (double)y2));
        addPoint(p, x2, y2);
        *cpx2 = cx;
        *cpy2 = cy;
        *cpx = x2;
        *cpy = y2;
    }

    /// <summary>
    /// Takes only an end point. Its control point is the previous quadratic control reflected about
    /// the current point, and the curve is then converted as in pathQuadBezTo.
    /// </summary>
    internal static unsafe void pathQuadBezShortTo(NSVGparser* p, float* cpx, float* cpy, float* cpx2, float* cpy2, float* args, int rel) {
        float y2, x2, cy, cx, startY, startX, y1;
        float x1 = *cpx;
        startX = x1;
        y1 = *cpy;
        startY = y1;
        if (rel != 0) {
            x2 = (float)((double)(*args) + (double)x1);
            y2 = (float)((double)(*(float*)((byte*)args + 4)) + (double)y1);
        }
        else {
            x2 = *args;
            y2 = *(float*)((byte*)args + 4);
        }
        // Example: current point (4, 4) with previous control (2, 3) gives the control (6, 5),
        // which is stored again for the next short command.
        cx = (float)((double)startX * (double)2 - (double)(*cpx2));
        cy = (float)((double)startY * (double)2 - (double)(*cpy2));
        addPoint(p, (float)(((double)cx - (double)startX) * 0.66666668653488159 + (double)startX), (float)(((double)cy - (double)startY) * 0.66666668653488159 + (double)startY));
        addPoint(p, (float)(((double)cx - (double)x2) * 0.66666668653488159 + (double)x2), (float)(((double)cy - (double)y2) * 0.66666668653488159 + (double)y2));
        addPoint(p, x2, y2);
        *cpx2 = cx;
        *cpy2 = cy;
        *cpx = x2;
        *cpy = y2;
    }

    internal static float sqr(float x) {
        double value = (double)x;

        return (float)(value * value);
    }

    internal static float vmag(float x, float y) {
        double ys;
        double xs = (double)x;
        ys = (double)y;
        return (float)(Math.Sqrt((double)(float)(ys * ys + xs * xs)));
    }

    /// <summary>
    /// Cosine of the angle between u and v: the dot product divided by the product of the two
    /// lengths.
    /// </summary>
    internal static float vecrat(float ux, float uy, float vx, float vy) {
        double vyd, vxd, uyd;

        double uxd = (double)ux;
        uyd = (double)uy;
        vxd = (double)vx;
        vyd = (double)vy;
        return (float)(((double)ux * (double)vx + (double)uy * (double)vy) / ((double)(float)Math.Sqrt((double)(float)(uyd * uyd + uxd * uxd)) * (double)(float)Math.Sqrt((double)(float)(vyd * vyd + vxd * vxd))));
    }

    /// <summary>
    /// Clamps the cosine into [−1, 1] so that rounding cannot push acos out of its domain.
    /// </summary>
    internal static float vecang(float ux, float uy, float vx, float vy) {
        float ratio = vecrat(ux, uy, vx, vy);
        if (ratio < (float)-1) {
            ratio = (float)-1;
        }
        else {
            if (ratio > (float)1) {
                ratio = (float)1;
            }
        }

        float sign;

        // The sign comes from the cross product ux·vy − uy·vx. For example u (1, 0) and v (0, 1)
        // give +π/2, and swapping them gives −π/2.
        if ((double)ux * (double)vy < (double)uy * (double)vx) {
            sign = -1.0f;
        }
        else {
            sign = 1.0f;
        }
        return (float)((double)(float)Math.Acos((double)ratio) * (double)sign);
    }

    /// <summary>
    /// Empty body: character content is ignored.
    /// </summary>
    internal static unsafe void parseContent(void* ud, sbyte* s) {
    }

    /// <summary>
    /// Frees each shape in the image's list, whose head is at offset 8 and whose next pointers are
    /// at 156. For each shape it frees the path list at 152, the paint blocks whose type bytes at
    /// 64 and 72 are 2 or 3, and then the shape. The image goes last, and null does nothing.
    /// </summary>
    internal static unsafe void nsvgDelete(NSVGimage* image) {
        if (image != null) {
            NSVGshape* shape = (NSVGshape*)*(int*)((byte*)image + 8);
            if (shape != null) {
                NSVGpath* path;
                NSVGshape* nextShape;
                uint pts;
                NSVGpath* nextPath;
                sbyte strokeType, fillType;

                do {
                    nextShape = (NSVGshape*)*(int*)((byte*)shape + 156);
                    path = (NSVGpath*)*(int*)((byte*)shape + 152);
                    if (path != null) {
                        do {
                            nextPath = (NSVGpath*)*(int*)((byte*)path + 28);
                            pts = (uint)*(int*)path;
                            if (pts != 0u) {
                                free((void*)pts);
                            }
                            free((void*)path);
                            path = nextPath;
                        }
                        while (nextPath != null);
                    }

                    // Same ownership rule as deletePaint, applied to the paint stored inline at
                    // offset 64 and then to the one at offset 72.
                    fillType = *(sbyte*)((byte*)shape + 64);
                    if (fillType == 2 || fillType == 3) {
                        free((void*)*(int*)((byte*)shape + 64 + 4));
                    }

                    strokeType = *(sbyte*)((byte*)shape + 72);
                    if (strokeType == 2 || strokeType == 3) {
                        free((void*)*(int*)((byte*)shape + 72 + 4));
                    }

                    free((void*)shape);
                    shape = nextShape;
                }
                while (nextShape != null);
            }
            free((void*)image);
        }
    }

    /// <summary>
    /// Carries both the primary failure and the exception raised during cleanup, so neither is
    /// lost.
    /// </summary>
    internal static void throwNestedModuleLoadException(Exception innerException, Exception nestedException) {
        throw new f.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void throwModuleLoadException(string errorMessage) {
        throw new f.ModuleLoadException(errorMessage);
    }

    internal static void throwModuleLoadException(string errorMessage, Exception innerException) {
        throw new f.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// domainUnload is passed here by registerUnloadEvents, so it runs when the module
    /// uninitializes.
    /// </summary>
    internal static void registerModuleUninitializer(EventHandler handler) {
        f.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Reads the 16 bytes as one 32-bit value, two 16-bit values and eight single bytes, in the
    /// order the Guid constructor takes them. The integers are read in machine byte order.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Guid toGuid(_GUID* guid) {
        Guid result = new Guid((uint)*(int*)guid, *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *((byte*)guid + 8), *((byte*)guid + 9), *((byte*)guid + 10), *((byte*)guid + 11), *((byte*)guid + 12), *((byte*)guid + 13), *((byte*)guid + 14), *((byte*)guid + 15));
        return result;
    }

    /// <summary>
    /// Returns true only when __scrt_native_dllmain_reason is above 1, so reasons 0 and 1 report
    /// false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code() {
        int safe;
        if (__scrt_native_dllmain_reason > 1u) {
            safe = 1;
        }
        else {
            safe = 0;
        }
        return safe != 0;
    }

    /// <summary>
    /// Does no work beyond GC.KeepAlive and always returns 0.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe int defaultDomainCallback(void* cookie) {
        GC.KeepAlive((object)int.MaxValue);
        return (int)0;
    }

    /// <summary>
    /// True when hasPerProcessInitializers() holds without perProcessInitialized, or when hasNativeInitializers() holds without nativeInitialized and native startup is still
    /// uninitialized.
    /// </summary>
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool needsNativeInitialization() {
        int needed;
        if (hasPerProcessInitializers() && !perProcessInitialized || hasNativeInitializers() && !nativeInitialized && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized) {
            needed = 1;
        }
        else {
            needed = 0;
        }
        return ((byte)needed) != 0;
    }

    /// <summary>
    /// Returns enteredDefaultDomain unchanged.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool hasNativeInitialization() {
        return enteredDefaultDomain;
    }

    /// <summary>
    /// Each reset method clears one startup field and leaves the others as they are.
    /// </summary>
    internal static void resetInitialized() {
        initialized = 0;
    }

    internal static void resetUninitialized() {
        uninitialized = 0;
    }

    internal static void resetIsDefaultDomain() {
        isDefaultDomain = false;
    }

    internal static void resetInitializedPerAppDomain() {
        initializedPerAppDomain = f.Progress.NotStarted;
    }

    internal static void resetInitializedPerProcess() {
        initializedPerProcess = f.Progress.NotStarted;
    }

    internal static void resetInitializedVtables() {
        initializedVtables = f.Progress.NotStarted;
    }

    internal static void resetInitializedNative() {
        initializedNative = f.Progress.NotStarted;
    }

    /// <summary>
    /// The message is set first, so a failure inside runDefaultDomainCallback reports this step.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe void initializeDefaultAppDomain(f.LanguageSupport* self) {
        setHandleString((StringHandle*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        runDefaultDomainCallback();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void registerUnloadEvents(f.LanguageSupport* self) {
        // The message is set before registration, so a failure while registering is reported with
        // this step's text by initializeLanguageSupport.
        setHandleString((StringHandle*)self, "The C++ module failed to load during registration for the unload events.\n");
        registerModuleUninitializer(new EventHandler(domainUnload));
    }

    /// <summary>
    /// Forwards to _app_exit_callback. domainUnload and cleanupOnFailure call it on each path that
    /// gets this far.
    /// </summary>
    [SecurityCritical]
    internal static void exitCallback() {
        _app_exit_callback();
    }

    /// <summary>
    /// _cexit runs only when nativeInitializedByConstructor is set, and the native startup state is then reset so a later load
    /// can start over.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int defaultDomainExitCallback(void* cookie) {
        _exit_callback();
        perProcessInitialized = false;
        if (nativeInitializedByConstructor) {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            nativeInitializedByConstructor = false;
        }
        // nativeInitialized is cleared on every call, whether or not _cexit ran.
        nativeInitialized = false;
        return (int)0;
    }

    [PrePrepareMethod]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void domainUnload(object sender, EventArgs args) {
        // Exchange returns the old value, so among repeated or concurrent unload calls only the
        // first to swap 0 to 1 continues. Calls made while initialized is 0 return at once and
        // leave uninitialized untouched.
        if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0) {
            // Only the call that brings domainCount to zero runs runDefaultDomainExitCallback. The exit callback runs on every call
            // that gets this far.
            bool lastDomain = (0 == Interlocked.Decrement(ref domainCount));
            exitCallback();
            if (lastDomain) {
                runDefaultDomainExitCallback();
            }
        }
    }

    /// <summary>
    /// Undoes the domainCount increment from initializeLanguageSupport. Any exception raised here is wrapped
    /// with the original one, so both reach the caller.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void cleanupOnFailure(f.LanguageSupport* self, Exception innerException) {
        try {
            bool lastDomain = (0 == Interlocked.Decrement(ref domainCount));
            exitCallback();
            if (lastDomain) {
                runDefaultDomainExitCallback();
            }
        }
        catch (Exception e) {
            throwNestedModuleLoadException(innerException, e);
        }
        catch {
            throwNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Allocates a GCHandle whose target starts as null. setHandleString later points it at the
    /// current failure message.
    /// </summary>
    [SecurityCritical]
    internal static unsafe f.LanguageSupport* languageSupportInit(f.LanguageSupport* self) {
        allocHandle((StringHandle*)self);
        return self;
    }

    /// <summary>
    /// Frees the handle made by languageSupportInit. freeHandle also zeroes the stored word.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void languageSupportDestroy(f.LanguageSupport* self) {
        freeHandle((StringHandle*)self);
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void initializeLanguageSupport(f.LanguageSupport* self) {
        // Records whether domainCount was raised, so the catch blocks undo the increment only when
        // it happened.
        bool incremented = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try {
            // Default message, replaced by later steps with more specific text before each of them
            // runs.
            setHandleString((StringHandle*)self, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment runs in the finally of an empty try, inside a constrained region. A
            // thread abort therefore cannot fall between the increment of domainCount and setting
            // incremented.
            try { }
            finally {
                Interlocked.Increment(ref domainCount);
                incremented = true;
            }
            // If this throws after domainCount was raised, the catch blocks undo the increment through
            // cleanupOnFailure before rethrowing.
            loadModule(self);
        }
        catch (Exception e) {
            // cleanupOnFailure runs only when the increment happened, so domainCount is never decremented
            // without a matching increment.
            if (incremented) {
                cleanupOnFailure(self, e);
            }
            // The message reported is whichever step text was set last, and e is attached as the
            // inner exception.
            throwModuleLoadException(getHandleString((StringHandle*)self), e);
        }
        catch {
            // Reached by throws that are not System.Exception. They are reported with the same
            // message and no inner exception.
            if (incremented) {
                cleanupOnFailure(self, null);
            }
            throwModuleLoadException(getHandleString((StringHandle*)self), (Exception)null);
        }
    }

    /// <summary>
    /// The first 32-bit word of self holds a GCHandle value. Its target is the string last stored
    /// by setHandleString, or null right after allocHandle.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe string getHandleString(StringHandle* self) {
        var handleValue = new IntPtr(*(int*)self);
        var handle = (GCHandle)handleValue;
        return (string)(handle.Target);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe StringHandle* setHandleString(StringHandle* self, string t) {
        // Replaces the handle's target in place. The handle stays allocated, and the word in self
        // is unchanged.
        var handleValue = new IntPtr(*(int*)self);
        var handle = (GCHandle)handleValue;
        handle.Target = (object)t;
        return self;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void freeHandle(StringHandle* self) {
        // The word in self is zeroed after Free, so the released handle value does not stay stored
        // in self.
        var handleValue = new IntPtr(*(int*)self);
        var handle = (GCHandle)handleValue;
        handle.Free();
        *(int*)self = 0;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe StringHandle* allocHandle(StringHandle* self) {
        // Stores the new handle as a 32-bit value in the first word of self.
        IntPtr handleValue = (IntPtr)GCHandle.Alloc((object)null);
        *(int*)self = (int)handleValue.ToPointer();
        return self;
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityPermission(SecurityAction.Assert, UnmanagedCode=true)]
    internal static unsafe int exceptionFilter(_EXCEPTION_POINTERS* pExPtrs) {
        // The first word of the exception pointers is the exception record, and the record's first
        // word is the exception code. Any other code returns 0, which lets the search continue to
        // outer handlers.
        var currentExceptionRecord = (EHExceptionRecord*)*(int*)pExPtrs;
        if (0xE06D7363 != (uint)*(int*)currentExceptionRecord) {
            return (int)0;
        }
        *(int*)__current_exception() = (int)currentExceptionRecord;
        // For a matching code, the record and the context word at offset 4 are stored as the
        // current exception and context before terminate is called.
        int currentContext = *(int*)((byte*)pExPtrs + 4);
        *(int*)__current_exception_context() = currentContext;
        terminate();
        return (int)0;
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static unsafe void __ehvec_dtor(void* ptr, uint size, int count, delegate*<void*, void> destructor) {
        // count is cast to uint, so the call binds to the overload that takes a uint count rather
        // than to this method.
        __ehvec_dtor(ptr, size, ((uint)count), destructor);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ValueType getLockHandle() {
        // Rebuilds the GCHandle from the stored pointer and returns it boxed. A null pointer gives
        // null.
        if (lockHandle != null) {
            var ptrValue = new IntPtr(lockHandle);
            return (ValueType)GCHandle.FromIntPtr(ptrValue);
        }
        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void setLockHandle(object value) {
        // Clears lockHandle before storing the new object through setLockObject, so getLockHandle
        // does not return the old handle afterwards.
        lockHandle = null;
        setLockObject(value);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isLockCreated() {
        // Checks the lock object through getLockObject, not lockHandle.
        int created;
        if(getLockObject() == null) {
            created = 0;
        }
        else {
            created = 1;
        }
        return ((byte)(created)) != 0;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void lockAddRef() {
        // The first call, or any call after the lock object was freed, creates a new object and
        // restarts the count at 0. The count is then incremented, so a fresh lock holds count 1.
        if(!isLockCreated())
        {
            setLockHandle(new object());
            lockRefCount = 0;
        }
        lockRefCount = lockRefCount + 1;
    }

    /// <summary>
    /// When the count reaches 0, freeLockObject is called.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void lockRelease() {
        lockRefCount = lockRefCount - 1;
        if(lockRefCount == 0)
        {
            freeLockObject();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void lockEnter()
    {
        // Monitor.Enter throws ArgumentNullException when no lock object exists. tryLockEnter
        // checks for the lock first.
        Monitor.Enter(getLockObject());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void lockExit()
    {
        Monitor.Exit(getLockObject());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool tryLockEnter()
    {
        // locked is true only when the lock existed and was entered. Callers must pair a true
        // result with tryLockExit.
        bool locked = false;
        if (isLockCreated()) {
            lockEnter();
            locked = true;
        }
        return locked;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool tryLockExit()
    {
        // Exits only when a lock object exists. Otherwise it returns false without touching
        // Monitor.
        bool unlocked = false;
        if (isLockCreated()) {
            lockExit();
            unlocked = true;
        }
        return unlocked;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool lockInitialize()
    {
        // Adds a reference, creating the lock when needed, and reports whether a lock object now
        // exists.
        lockAddRef();
        return isLockCreated();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void lockUninitialize()
    {
        // Each call undoes one lockInitialize. The lock object is freed once the count reaches 0.
        lockRelease();
    }

    [SecurityCritical]
    internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e) {
        bool @is = true;
        delegate*<void>* end, begin;
        uint listSize, grownBytes, growBytes, growEntries;
        int usedBytes;
        IntPtr block;
        // result stays −1 unless func is stored. A null func, a missing lock, or an out-of-memory
        // failure while storing all return −1.
        int result = -1;
        delegate*<void> registered = null;

        if (func == null) {
            return -1;
        }

        if (tryLockEnter() == @is) {
            try {
                try {
                    // Both bounds are stored encoded, so they are decoded before the used size is
                    // measured.
                    begin = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitbegin_e);
                    end = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitend_e);
                    usedBytes = (int)((byte*)end - (byte*)begin);
                    // Subtracting 1 turns the test into "used entries ≥ capacity". For example
                    // capacity 32 with 32 entries used gives 31 < 32, so the list grows before
                    // func is stored.
                    if ((uint)(*(int*)__pexit_list_size - 1) < ((uint)usedBytes >> 2)) {
                        try {
                            // The list grows by its current byte size, but by no more than 2048
                            // bytes. For example 32 entries (128 bytes) become 256 bytes, and 1000
                            // entries (4000 bytes) become 6048 bytes.
                            grownBytes = (uint)(*(int*)__pexit_list_size * 4);
                            if (grownBytes < 2048u) {
                                growBytes = grownBytes;
                            }
                            else {
                                growBytes = 2048u;
                            }
                            block = Marshal.ReAllocHGlobal(new IntPtr((void*)begin), new IntPtr((int)(grownBytes + growBytes)));
                            end = (delegate*<void>*)((byte*)block.ToPointer() + usedBytes);
                            begin = (delegate*<void>*)block.ToPointer();
                            // The entry count grows by min(size, 512), matching the byte growth of
                            // min(size × 4, 2048) at 4 bytes per entry. For example 1000 entries
                            // become 1512.
                            listSize = (uint)*(int*)__pexit_list_size;
                            if (512u < listSize) {
                                growEntries = 512u;
                            }
                            else {
                                growEntries = listSize;
                            }
                            *(int*)__pexit_list_size = (int)(listSize + growEntries);
                        }
                        catch (OutOfMemoryException) {
                            // If the larger block cannot be had, the block is reallocated with
                            // room for just two more entries (size × 4 + 8 bytes). end is rebased
                            // onto the new block by its old distance from begin.
                            block = Marshal.ReAllocHGlobal(new IntPtr((void*)begin), new IntPtr(*(int*)__pexit_list_size * 4 + 8));
                            end = (delegate*<void>*)((byte*)block.ToPointer() + ((byte*)end - (byte*)begin));
                            begin = (delegate*<void>*)block.ToPointer();
                            *(int*)__pexit_list_size = *(int*)__pexit_list_size + 2;
                        }
                    }
                    *(int*)end = (int)(void*)func;
                    // Entries are 4 bytes, so end advances by one slot after func is written at
                    // the old end.
                    end = (delegate*<void>*)((byte*)end + 4);
                    registered = func;
                    *(int*)__ponexitbegin_e = (int)EncodePointer((void*)begin);
                    *(int*)__ponexitend_e = (int)EncodePointer((void*)end);
                }
                catch (OutOfMemoryException) { }
            }
            finally {
                // The lock is released on every path out of the try, including exceptions other
                // than OutOfMemoryException.
                tryLockExit();
            }

            // registered is set only after the new bounds are stored encoded, so 0 means func is
            // really on the list.
            if (registered != null) {
                result = 0;
            }
        }

        return result;
    }
    
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m() {
        bool expected = true;
        int result = 0;

        if (lockInitialize() == expected) {
            // 128 bytes matches the initial list size of 32 entries held in __exit_list_size.
            IntPtr block = Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(block.ToPointer());

            // The list starts empty: begin and end hold the same encoded value.
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32u;

            // Returns 0 when the lock could not be created, leaving the list pointers and size
            // untouched.
            result = 1;
        }

        return result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe int _initatexit_app_domain() {
        bool expected = true;

        if (lockInitialize() == expected) {
            IntPtr block = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(block.ToPointer());

            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }

        // Unlike _initatexit_m, this returns 1 even when the lock could not be created and no list
        // was allocated.
        return (int)1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle getModuleHandle() {
        // The module that defines f.ThisModule, which getFunctionPointer uses to resolve tokens.
        return typeof(f.ThisModule).Module.ModuleHandle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> getFunctionPointer(delegate*<void*> methodToken) {
        IntPtr functionPtr;
        RuntimeMethodHandle methodHandle;
        // The pointer value is treated as a metadata token of a method in this module. It is
        // resolved to a method handle, and that method's entry point is returned.
        ModuleHandle module = getModuleHandle();
        methodHandle = module.ResolveMethodHandle((int)(void*)methodToken);
        functionPtr = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPtr.ToPointer();
    }
}
