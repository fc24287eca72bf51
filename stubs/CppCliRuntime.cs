// Stand-in for the C++/CLI runtime that a mixed-mode module carries: its start-up state
// fields, the module initialize step (ffz), the unload-event registration, and the
// ModuleInitializer attribute that net48 lacks (the C# compiler needs it by name).
using System;
using System.Runtime.InteropServices;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace CrtImplementationDetails
{
    internal class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        /// <summary>
        /// Runs the handler when the application domain unloads.
        /// </summary>
        internal void AddHandler(EventHandler handler)
        {
            AppDomain.CurrentDomain.DomainUnload += handler;
        }
    }
}

internal enum __enative_startup_state { __uninitialized, __initializing, __initialized }

internal partial class Module1
{
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    internal static __enative_startup_state __native_startup_state;

    // dla: loaded level; dkq: unload cleanup taken; dll: counted loads; dli / dlk: default and
    // per-domain parts initialised; dlj: module initialised; dlo: native parts need _cexit;
    // dlt: head of the facet list; dlx: the stored value's handle.
    internal static int dla, dkq, dll;
    internal static bool dli, dlj, dlk, dlo, dkv;
    internal static CrtImplementationDetails.Progress.State dkt, dky, dld, dlg;
    internal static unsafe _Fac_node* dlt;
    internal static unsafe void* dlx;

    internal static bool ffh()
    {
        return AppDomain.CurrentDomain.IsDefaultAppDomain();
    }

    internal static bool ffi()
    {
        return true;
    }

    /// <summary>
    /// Initialises the default application domain's part of the module.
    /// </summary>
    internal static void ffl()
    {
        __native_startup_state = __enative_startup_state.__initialized;
        dli = true;
        dlk = true;
        dlo = true;
    }

    /// <summary>
    /// The module initialize step: the default domain, then the unload events.
    /// </summary>
    internal static unsafe void ffz(CrtImplementationDetails.LanguageSupport* e)
    {
        InitDefaultAppDomain(e);
        RegisterUnloadEvents(e);
        dla = 1;
        dlj = true;
    }

    /// <summary>
    /// The last load is gone: the process-wide exit cleanup runs.
    /// </summary>
    internal static unsafe void fgc()
    {
        RunExitCleanup(null);
    }

    internal static unsafe void fgv(object value)
    {
        dlx = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(value));
    }

    /// <summary>
    /// The module's own exit entry: no native globals to destroy here.
    /// </summary>
    internal static void fdx()
    {
    }
}
