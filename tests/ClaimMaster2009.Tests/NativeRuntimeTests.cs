/*
 * Checks the module's startup and shutdown bookkeeping, the nested module-load exception, and the
 * bridge block through which native code reaches a managed CLytecSqlHandler. Tests that change
 * shared statics such as the counter dll put them back when done.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using ATL;
using Xunit;
using static Module1;
using static N;

// Module start and stop, module-load exceptions, and the native bridge to the billing handler.
[Collection("native")]
public unsafe class NativeRuntimeTests
{
    [Fact]
    public void ModuleStartedOnLoadAndStartsOnAFreshSupport()
    {
        Assert.True(IsInitialized());
        Assert.False(ShouldRunStartupCleanup());
        // StartNativeModule raises dll by one and ReleaseLoaderHandle lowers it again, so both are
        // checked against the value read here.
        int loads = dll;
        CrtImplementationDetails.LanguageSupport* support = InitLanguageSupport((CrtImplementationDetails.LanguageSupport*)Block(4));
        // A fresh support block holds a nonzero value at +0 until DisposeLanguageSupport zeros it.
        Assert.NotEqual(0, I((byte*)support, 0));
        StartNativeModule(support);
        Assert.Equal(loads + 1, dll);
        Assert.Equal("The C++ module failed to load during registration for the unload events.\n", GetHandleMessage((LoaderHandle*)support));
        ReleaseLoaderHandle(support, null);
        Assert.Equal(loads, dll);
        DisposeLanguageSupport(support);
        Assert.Equal(0, I((byte*)support, 0));
        Assert.True(IsInitialized());
    }

    [Fact]
    public void ModuleLoadExceptionTextAndSerialization()
    {
        Exception primary = new InvalidOperationException("primary"), nested = new ArgumentException("nested");
        var error = Assert.Throws<CrtImplementationDetails.ModuleLoadExceptionHandlerException>(() => ThrowNestedLoadFailure(primary, nested));
        string text = error.ToString();
        // The text starts with a newline, the exception type and the Nested message. It then puts
        // each of the two exceptions between its own start and end markers.
        Assert.StartsWith("\n" + typeof(CrtImplementationDetails.ModuleLoadExceptionHandlerException) + ": " + CrtImplementationDetails.ModuleLoadException.Nested, text);
        Assert.Contains("--- Start of primary exception ---\n" + primary + "\n--- End of primary exception ---", text);
        Assert.Contains("--- Start of nested exception ---\n" + nested + "\n--- End of nested exception ---", text);

        // The round trip through BinaryFormatter must bring back the message, the primary
        // exception as InnerException, and the nested one.
        var formatter = new BinaryFormatter();
        var stream = new MemoryStream();
        formatter.Serialize(stream, error);
        stream.Position = 0;
        var copy = (CrtImplementationDetails.ModuleLoadExceptionHandlerException)formatter.Deserialize(stream);
        Assert.Equal(error.Message, copy.Message);
        Assert.Equal("primary", copy.InnerException.Message);
        Assert.Equal("nested", copy.NestedException.Message);
        // With both exceptions null the sections are empty rather than showing the word null.
        string bare = Assert.Throws<CrtImplementationDetails.ModuleLoadExceptionHandlerException>(() => ThrowNestedLoadFailure(null, null)).ToString();
        Assert.Contains("--- Start of primary exception ---\n\n--- End", bare);
        Assert.DoesNotContain("null", bare);
    }

    private static void Boom() => throw new InvalidOperationException("boom");

    [Fact]
    public void ReleaseLoaderHandleWrapsAFailingExitCallback()
    {
        int loads = dll;
        // ReleaseLoaderHandle lowers dll, so it is raised first to end where it began.
        Interlocked.Increment(ref dll);
        _atexit_m_appdomain(&Boom);
        var primary = new Exception("load failed");
        // Boom, registered for app-domain exit, throws during release. The error wraps the given
        // primary exception and carries Boom's exception as the nested one.
        var error = Assert.Throws<CrtImplementationDetails.ModuleLoadExceptionHandlerException>(() => ReleaseLoaderHandle(null, primary));
        Assert.Same(primary, error.InnerException);
        Assert.Equal("boom", error.NestedException.Message);
        Assert.Equal(loads, dll);
    }

    private static int processExits;

    private static void CountExit() => processExits++;

    [Fact]
    public void ProcessUnloadRunsTheExitListsOnceForTheLastLoad()
    {
        int loads = dll;
        try
        {
            // A count of 1 makes this unload the one for the last load, so the exit lists run.
            dll = 1;
            ResetCountField();
            RegisterFacet((std.locale.facet*)Block(8));
            RegisterFacet((std.locale.facet*)Block(8));
            Assert.True(dlt != null && *(int*)dlt != 0);
            RegisterAppDomainExit();
            processExits = 0;
            _atexit_m(&CountExit);
            OnProcessUnload(null, EventArgs.Empty);
            Assert.True(dlt == null);
            // dkq goes to 1, dll to 0, and the registered CountExit runs once.
            Assert.Equal((1, 0, 1), (dkq, dll, processExits));
            Assert.False(dli || dlk || dlo);
            Assert.Equal(__enative_startup_state.__uninitialized, __native_startup_state);
            Assert.True(ShouldRunStartupCleanup());
            _atexit_m(&CountExit);
            OnProcessUnload(null, EventArgs.Empty);
            // With dll already 0 the second unload runs nothing: the count stays 1, and the
            // CountExit registered just before is still pending.
            Assert.Equal((0, 1), (dll, processExits));
            // A second cleanup runs the process list but no longer touches the native state.
            __native_startup_state = __enative_startup_state.__initialized;
            // RunExitCleanup runs that pending callback, bringing the count to 2.
            Assert.Equal(0, RunExitCleanup(null));
            Assert.Equal((2, __enative_startup_state.__initialized), (processExits, __native_startup_state));
        }
        finally
        {
            // Restores the shared state so later tests in the collection start from the same
            // values.
            ffl();
            ResetCountField();
            dll = loads;
        }
    }

    [Fact]
    public void StoredValueComesBackAsItsHandle()
    {
        void* before = dlx;
        dlx = null;
        Assert.Null(GetStoredValue());
        SetStoredValue(42);
        // The stored value comes back as a GCHandle whose target is 42. The test frees it.
        GCHandle handle = (GCHandle)GetStoredValue();
        Assert.Equal(42, handle.Target);
        handle.Free();
        dlx = before;
    }

    // NL_CLytecSqlHandler: the GCHandle of the managed handler in the slot at +4.
    private static byte* Bridge(LytecSql.CLytecSqlHandler handler)
    {
        byte* block = Block(8);
        *(int*)(block + 4) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(handler));
        return block;
    }

    [Fact]
    public void BridgeReachesTheManagedHandlerThroughItsSlot()
    {
        var handler = new LytecSql.CLytecSqlHandler();
        byte* block = Bridge(handler);
        NL_CLytecSqlHandler* bridge = (NL_CLytecSqlHandler*)block;
        // The first string becomes the handler's private dataSource field.
        Assert.True(SetDbConnectionValues(bridge, Str("server"), Str("billing"), Str("user"), Str("pass")));
        FieldInfo dataSource = typeof(LytecSql.CLytecSqlHandler).GetField("dataSource", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal("server", dataSource.GetValue(handler));
        Assert.Same(handler, GetSqlHandlerFromHandle((GcHandleSlot*)(block + 4)));
        CppSlot* message = Str("before");
        Assert.True(CloseLytecConnection(bridge, message));
        // Closing returns true and leaves the message text unchanged.
        Assert.Equal("before", Text(message));
        FreeGcHandle((GcHandleSlot*)(block + 4));
        // FreeGcHandle releases the handle and zeros the slot at +4.
        Assert.Equal(0, I(block, 4));
    }
}
