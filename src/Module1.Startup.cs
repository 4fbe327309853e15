/*
 * Holds the module's start-up and shut-down state. loadModule steps through vtable, native,
 * per-process and per-domain initialisation, recording each step's progress and first setting the
 * handle string that names it. The per-process step registers the cleanups of the two shape
 * globals through _atexit_m, which passes the process exit list's size, end and begin to
 * _atexit_helper. _exit_callback and _app_exit_callback later run such lists last first and reset
 * them. The lock object lives behind a GCHandle stored as a raw pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1 {
    /// <summary>
    /// perProcessInitialized makes the per-process step run once, even if loadModule is entered
    /// again.
    /// </summary>
    internal static bool perProcessInitialized;
    internal static bool nativeInitialized;
    internal static bool nativeInitializedByConstructor;
    internal static bool enteredDefaultDomain;
    internal static int domainCount;
    /// <summary>
    /// These are the begin and end of the process exit list, stored encoded; runExitList decodes
    /// them. When __exit_list_size is zero, there is nothing to run.
    /// </summary>
    internal static unsafe delegate*<void>* __onexitbegin_m;
    internal static unsafe delegate*<void>* __onexitend_m;
    internal static uint __exit_list_size;
    internal static uint __scrt_native_dllmain_reason;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;

    /// <summary>
    /// The module's two globals: the loaded shapes, each a list of paths, and their colours.
    /// </summary>
    [FixedAddressValueType]
    internal static std.ShapeVector loadedShapes;
    /// <summary>
    /// FixedAddressValueType keeps each global at one address, which drawFile and the destroy
    /// methods rely on when they pin it and pass its pointer to helpers.
    /// </summary>
    [FixedAddressValueType]
    internal static std.UintVector shapeColors;

    /// <summary>
    /// The per-process initializers register the globals' cleanups. The module has no native ones.
    /// </summary>
    internal static void runPerProcessInitializers() {
        // Exit lists run last first, so the cleanup registered first here runs last.
        registerFirstCleanup();
        registerSecondCleanup();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool hasPerProcessInitializers() {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool hasNativeInitializers() {
        return false;
    }

    /// <summary>
    /// enteredDefaultDomain is set only after the callback returns, so the exit callback runs only
    /// if entry completed.
    /// </summary>
    internal static unsafe void runDefaultDomainCallback() {
        defaultDomainCallback(null);
        enteredDefaultDomain = true;
    }

    internal static unsafe void runDefaultDomainExitCallback() {
        if (enteredDefaultDomain) {
            defaultDomainExitCallback(null);
        }
    }

    /// <summary>
    /// Before each step, setHandleString replaces the handle's message, so the handle always names
    /// the step now running. The Progress fields record how far each step got.
    /// </summary>
    internal static unsafe void loadModule(f.LanguageSupport* self) {
        initializedVtables = f.Progress.Finished;
        isDefaultDomain = AppDomain.CurrentDomain.IsDefaultAppDomain();
        if (isDefaultDomain) {
            initializeDefaultAppDomain(self);
        }
        setHandleString((StringHandle*)self, "The C++ module failed to load during native initialization.\n");
        // This only records the check; no native initializer is run here.
        if (needsNativeInitialization()) {
            nativeInitialized = true;
        }
        initializedNative = f.Progress.Finished;
        setHandleString((StringHandle*)self, "The C++ module failed to load during process initialization.\n");
        initializedPerProcess = f.Progress.Started;
        // hasPerProcessInitializers always returns true, so the flag alone decides. _initatexit_m
        // runs before the initializers register their cleanups.
        if (hasPerProcessInitializers() && !perProcessInitialized) {
            _initatexit_m();
            runPerProcessInitializers();
            perProcessInitialized = true;
        }
        initializedPerProcess = f.Progress.Finished;
        setHandleString((StringHandle*)self, "The C++ module failed to load during appdomain initialization.\n");
        initializedPerAppDomain = f.Progress.Started;
        _initatexit_app_domain();
        initializedPerAppDomain = f.Progress.Finished;
        // initialized is set only after every step has finished, and registerUnloadEvents comes
        // last.
        initialized = 1;
        registerUnloadEvents(self);
    }

    /// <summary>
    /// The lock object, or null when none was created.
    /// </summary>
    internal static object getLockObject() {
        ValueType handle = getLockHandle();
        // The stored value is a boxed GCHandle, and its Target is the lock object.
        return handle != null ? ((GCHandle)handle).Target : null;
    }

    internal static unsafe void setLockObject(object value) {
        // The handle's IntPtr is kept as a raw pointer in lockHandle. freeLockObject frees it and
        // nulls the field, so a second free does nothing.
        lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    internal static unsafe void freeLockObject() {
        if (lockHandle != null) {
            GCHandle.FromIntPtr(new IntPtr(lockHandle)).Free();
            lockHandle = null;
        }
    }

    internal static unsafe int _atexit_m(delegate*<void> func) {
        fixed (uint* size = &__exit_list_size) {
            fixed (delegate*<void>** end = &__onexitend_m) {
                fixed (delegate*<void>** begin = &__onexitbegin_m) {
                    // The function returns 0 when _atexit_helper returns 0 and -1 otherwise. The
                    // helper receives pointers to size, end and begin, so it can change all three.
                    return _atexit_helper(func, size, end, begin) == 0 ? 0 : -1;
                }
            }
        }
    }

    /// <summary>
    /// Calls the 4-byte entries of an encoded exit list, last first, and frees its block.
    /// </summary>
    internal static unsafe void runExitList(delegate*<void>* beginEncoded, delegate*<void>* endEncoded) {
        // Each entry is read as a 4-byte int and called as a function pointer, and a null entry is
        // skipped. With entries A, B and C, C runs first and A last.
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
        // Resetting the fields after the run turns a second exit callback into a no-op.
        if (__exit_list_size != 0u) {
            runExitList(__onexitbegin_m, __onexitend_m);
            __onexitbegin_m = null;
            __onexitend_m = null;
            __exit_list_size = 0u;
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

    /// <summary>
    /// shapes is pinned because loadedShapes is a static struct. Its elements are cleared before
    /// replaceBlock is called with a null block.
    /// </summary>
    internal static unsafe void destroyLoadedShapes() {
        fixed (std.ShapeVector* shapes = &loadedShapes) {
            shapesClear(shapes);
            replaceBlock(shapes, null, 0u, 0u, 12u);
        }
    }

    internal static unsafe void destroyShapeColors() {
        fixed (std.UintVector* colors = &shapeColors) {
            uintTidy(colors);
        }
    }

    /// <summary>
    /// Destroys count elements of size bytes, last first.
    /// </summary>
    internal static unsafe void __ehvec_dtor(void* ptr, uint size, uint count, delegate*<void*, void> destructor) {
        // The walk starts one past the last element. With size 8 and count 3, the destructor gets
        // ptr + 16, then ptr + 8, then ptr itself; a count of zero calls nothing.
        byte* element = (byte*)ptr + size * count;
        for (; count != 0u; --count) {
            element -= size;
            destructor(element);
        }
    }
}
