using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1 {
    internal static bool ti;
    internal static bool tq;
    internal static bool tn;
    internal static bool tg;
    internal static int tj;
    internal static unsafe delegate*<void>* uc;
    internal static unsafe delegate*<void>* uh;
    internal static uint ue;
    internal static uint __scrt_native_dllmain_reason;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;

    /// <summary>
    /// The module's two globals: the loaded shapes, each a list of paths, and their colours.
    /// </summary>
    [FixedAddressValueType]
    internal static std.dn loadedShapes;
    [FixedAddressValueType]
    internal static std.bn shapeColors;

    /// <summary>
    /// The per-process initializers register the globals' cleanups. The module has no native ones.
    /// </summary>
    internal static void runPerProcessInitializers() {
        registerFirstCleanup();
        registerSecondCleanup();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool alr() {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool als() {
        return false;
    }

    internal static unsafe void alv() {
        defaultDomainCallback(null);
        tg = true;
    }

    internal static unsafe void amm() {
        if (tg) {
            defaultDomainExitCallback(null);
        }
    }

    internal static unsafe void amj(f.LanguageSupport* self) {
        initializedVtables = f.Progress.Finished;
        isDefaultDomain = AppDomain.CurrentDomain.IsDefaultAppDomain();
        if (isDefaultDomain) {
            initializeDefaultAppDomain(self);
        }
        setHandleString((kj*)self, "The C++ module failed to load during native initialization.\n");
        if (needsNativeInitialization()) {
            tq = true;
        }
        initializedNative = f.Progress.Finished;
        setHandleString((kj*)self, "The C++ module failed to load during process initialization.\n");
        initializedPerProcess = f.Progress.Started;
        if (alr() && !ti) {
            _initatexit_m();
            runPerProcessInitializers();
            ti = true;
        }
        initializedPerProcess = f.Progress.Finished;
        setHandleString((kj*)self, "The C++ module failed to load during appdomain initialization.\n");
        initializedPerAppDomain = f.Progress.Started;
        _initatexit_app_domain();
        initializedPerAppDomain = f.Progress.Finished;
        initialized = 1;
        registerUnloadEvents(self);
    }

    /// <summary>
    /// The lock object, or null when none was created.
    /// </summary>
    internal static object ana() {
        ValueType handle = getLockHandle();
        return handle != null ? ((GCHandle)handle).Target : null;
    }

    internal static unsafe void amz(object value) {
        lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    internal static unsafe void anb() {
        if (lockHandle != null) {
            GCHandle.FromIntPtr(new IntPtr(lockHandle)).Free();
            lockHandle = null;
        }
    }

    internal static unsafe int _atexit_m(delegate*<void> func) {
        fixed (uint* size = &ue) {
            fixed (delegate*<void>** end = &uh) {
                fixed (delegate*<void>** begin = &uc) {
                    return _atexit_helper(func, size, end, begin) == 0 ? 0 : -1;
                }
            }
        }
    }

    /// <summary>
    /// Calls the 4-byte entries of an encoded exit list, last first, and frees its block.
    /// </summary>
    internal static unsafe void runExitList(delegate*<void>* beginEncoded, delegate*<void>* endEncoded) {
        byte* begin = (byte*)DecodePointer(beginEncoded);
        byte* end = (byte*)DecodePointer(endEncoded);
        if (begin != null) {
            while ((end -= 4) >= begin) {
                delegate*<void> func = (delegate*<void>)*(int*)end;
                if (func != null) {
                    func();
                }
            }
            Marshal.FreeHGlobal(new IntPtr(begin));
        }
    }

    internal static unsafe void _exit_callback() {
        if (ue != 0u) {
            runExitList(uc, uh);
            uc = null;
            uh = null;
            ue = 0u;
        }
    }

    internal static unsafe void _app_exit_callback() {
        if (__exit_list_size_app_domain != 0u) {
            runExitList(__onexitbegin_app_domain, __onexitend_app_domain);
            __onexitbegin_app_domain = null;
            __onexitend_app_domain = null;
            __exit_list_size_app_domain = 0u;
        }
    }

    internal static unsafe void xi() {
        fixed (std.dn* shapes = &loadedShapes) {
            shapesClear(shapes);
            replaceBlock(shapes, null, 0u, 0u, 12u);
        }
    }

    internal static unsafe void xk() {
        fixed (std.bn* colors = &shapeColors) {
            uintTidy(colors);
        }
    }

    /// <summary>
    /// Destroys count elements of size bytes, last first.
    /// </summary>
    internal static unsafe void __ehvec_dtor(void* ptr, uint size, uint count, delegate*<void*, void> destructor) {
        byte* element = (byte*)ptr + size * count;
        for (; count != 0u; --count) {
            element -= size;
            destructor(element);
        }
    }
}
