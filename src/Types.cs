/*
 * Declares the fixed-size structures that the module's helpers and the form pass around by
 * pointer, along with the start-up enums, the load exceptions and the uninitializer. The sizes are
 * what callers rely on: tests allocate a vector as 12 bytes and a string as 24. The form reads
 * NSVG structures at byte offsets that end exactly at these sizes. ModuleUninitializer is the one
 * type with managed behaviour: a single instance that runs the handlers added to it when the
 * domain unloads or the process exits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Each structure has the size its 32-bit layout gives (../shared/DESIGN.md); the code reads its
// fields by byte offset, so the structures declare no fields of their own.
namespace std {
    /// <summary>
    /// Vectors of uint, Color, Point, Point vectors and path lists: first, last, end of capacity.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct UintVector { }
    /// <summary>
    /// Every vector is 12 bytes; tests allocate one with malloc(12u) and then call the matching
    /// init.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ColorVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct PointVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct PathVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ShapeVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct UintVectorVal { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct PathVectorVal { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct PointVectorVal { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ColorVectorVal { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct fk { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct fl { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct fm { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct fv { }
    /// <summary>
    /// Backout helpers: first, current, allocator.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ge { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct gu { }
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct gv { }
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct gl { }
    /// <summary>
    /// A string: 16-byte inline buffer or heap pointer @0, size @16, capacity @20.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct de { }
    /// <summary>
    /// ey has the same 24 bytes as de, so the tests can pass a de cast to ey when calling
    /// stringIsLarge.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct eu { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct ey {
        /// <summary>
        /// _Bxty is 16 bytes, the size of the inline buffer noted on de.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        internal struct _Bxty { }
    }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct fa { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct fb { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct fc { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct fe { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct fo { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct bv { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct ce { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct exception_ptr { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Container_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct _Container_base12 { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Fake_allocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Fake_proxy_ptr_impl { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct _Iterator_base12 { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _One_then_variadic_args_t { }
    /// <summary>
    /// This is an empty one-byte tag whose address is passed to the resize helpers. The tests show
    /// that elements added by those calls read as zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Value_init_tag { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Zero_then_variadic_args_t { }
}

namespace f {
    /// <summary>
    /// loadModule moves each step from Started to Finished; NotStarted is the default value, 0.
    /// </summary>
    internal enum Progress {
        NotStarted,
        Started,
        Finished
    }

    /// <summary>
    /// Holds the handle (StringHandle) whose string names the start-up step in progress.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct LanguageSupport { }

    internal class ThisModule { }

    internal class ModuleLoadException : Exception {
        public ModuleLoadException(string message) : base(message) { }
        public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// NestedException carries a second exception alongside the inner one.
    /// </summary>
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException {
        public Exception NestedException;

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException) {
            NestedException = nestedException;
        }
    }

    /// <summary>
    /// Calls the added handlers, last added first, once, when the domain unloads or the process
    /// exits.
    /// </summary>
    internal class ModuleUninitializer {
        /// <summary>
        /// The single instance is created with the class, so its constructor subscribes to
        /// DomainUnload and ProcessExit only once.
        /// </summary>
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
        private readonly Stack<EventHandler> handlers = new Stack<EventHandler>();

        private ModuleUninitializer() {
            // Both events share runHandlers. Whichever fires first empties the stack, and the
            // other then finds nothing to run.
            AppDomain.CurrentDomain.DomainUnload += new EventHandler(runHandlers);
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(runHandlers);
        }

        internal void AddHandler(EventHandler handler) {
            // A handler added from another thread during a run waits for the lock. One added by a
            // running handler on the same thread re-enters the lock and is popped in that same
            // loop.
            lock (handlers) {
                handlers.Push(handler);
            }
        }

        private void runHandlers(object sender, EventArgs e) {
            lock (handlers) {
                while (handlers.Count > 0) {
                    // Each handler is popped before it is called. If a handler throws, it is not
                    // run again, and the rest stay on the stack for a later run.
                    handlers.Pop()(sender, e);
                }
            }
        }
    }
}

namespace r {
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct __clr_placement_new_t { }
}

/// <summary>
/// A point of two floats: x @0, y @4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct Point { }

/// <summary>
/// Three bytes: r @0, g @1, b @2.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 3)]
internal struct Color { }

[StructLayout(LayoutKind.Sequential, Size = 40004)]
internal struct NSVGparser { }
[StructLayout(LayoutKind.Sequential, Size = 312)]
internal struct NSVGattrib { }
/// <summary>
/// NSVGpath is 32 bytes; the form reads the point pointer at 0, the point count at 4 and the next
/// path at 28.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct NSVGpath { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NSVGpaint { }
[StructLayout(LayoutKind.Sequential, Size = 212)]
internal struct NSVGgradientData { }
/// <summary>
/// NSVGimage is 12 bytes: width at 0 and height at 4 as floats, and the first shape at 8, as
/// drawFile and loadShapes read them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NSVGimage { }
/// <summary>
/// NSVGshape is 160 bytes: fill paint at 64 and stroke paint at 72, each an 8-byte paint with its
/// type byte first and its colour at +4, then the first path at 152 and the next shape at 156.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 160)]
internal struct NSVGshape { }
/// <summary>
/// value @0, units @4; passed by value.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NSVGcoordinate { }

/// <summary>
/// A GCHandle kept in 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct StringHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct _iobuf { }
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _s__ThrowInfo { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct __std_exception_data { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _EXCEPTION_POINTERS { }
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _GUID { }
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct EHExceptionRecord { }

internal enum __scrt_native_startup_state {
    uninitialized,
    initializing,
    initialized
}
