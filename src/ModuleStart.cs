using System.Runtime.CompilerServices;

internal partial class Module1
{
    /// <summary>
    /// Runs the C++/CLI module start when the assembly loads, as the mixed-mode module did:
    /// language support set up, the native module started, language support disposed.
    /// </summary>
    [ModuleInitializer]
    internal static unsafe void InitializeModule()
    {
        CrtImplementationDetails.LanguageSupport* languageSupport = (CrtImplementationDetails.LanguageSupport*)@new(4);
        InitLanguageSupport(languageSupport);
        try
        {
            StartNativeModule(languageSupport);
        }
        finally
        {
            DisposeLanguageSupport(languageSupport);
            delete(languageSupport);
        }
    }
}
