using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Utils;

public sealed partial class CCNTResourceManager : IDisposable
{
    /// <summary>
    /// Handle from LoadLibraryEx with the image-resource flag, so the module is mapped for resource
    /// lookups only and no code in it runs.
    /// </summary>
    private readonly IntPtr defaultMessageDllPointer;

    /// <summary>
    /// Starts equal to the default handle and is replaced only when a locale-specific message DLL
    /// exists on disk.
    /// </summary>
    private readonly IntPtr messageDllPointer;

    private readonly uint localeId;

    private bool disposed;

    /// <summary>
    /// Private so that the only instance is the one built lazily through Instance. Registry reads
    /// happen here, so any registry failure surfaces on first access to Instance.
    /// </summary>
    private CCNTResourceManager()
    {
        var installPath = (string)RegistryHelper.GetCommandCentreRegistryValue(RegInstallPathKey);
        var defaultDllPath = installPath + RelativePathToMessageDll;
        this.defaultMessageDllPointer = NativeMethods.LoadLibraryEx(defaultDllPath, IntPtr.Zero, NativeMethods.LOAD_LIBRARY_AS_IMAGE_RESOURCE);
        this.messageDllPointer = this.defaultMessageDllPointer;

        // A missing ServerLocale value becomes 0, which means no locale: FormatMessage then uses
        // its own language search and the locale DLL lookup is skipped.
        this.localeId = (uint)(int)(RegistryHelper.GetCommandCentreRegistryValue(RegServerLocaleKey) ?? 0);

        // Here is a list of languages (at RC6.0) and their lcid & lang code (eq. en-AU = 3081):
        // https://learn.microsoft.com/en-us/openspecs/windows_protocols/MS-LCID/a9eac961-e77d-41a6-90a5-ce1a8b0cdb9c
        if (this.localeId != 0)
        {
            // Get the lang code from the specified locale id.
            var builder = new StringBuilder(256);
            // The lang code returned here, such as en-AU, names the Resources subfolder that is
            // probed for a translated ccntmsg.rll.
            NativeMethods.LcidToRfc1766(this.localeId, builder, builder.Capacity + 1);
            // For example, with lang code en-AU the probed path is Install Path +
            // \Bin\Resources\en-AU\ccntmsg.rll.
            var customDllPath = installPath + $"\\Bin\\Resources\\{builder}\\ccntmsg.rll";

            // If we do not find a dll for that locale then leave the default loaded above.
            if (File.Exists(customDllPath))
            {
                // Load the localeId translated dll.
                this.messageDllPointer = NativeMethods.LoadLibrary(customDllPath);
            }
        }
    }

    /// <summary>
    /// Finalizer for the CCNTResourceManager.
    /// </summary>
    ~CCNTResourceManager()
    {
        // Finalizer calls Dispose(false)
        Dispose(false);
    }

    /// <summary>
    /// Gets the CCNTResourceManager singleton instance.
    /// </summary>
    public static CCNTResourceManager Instance { get { return manager.Value; } }

    private string RegServerLocaleKey
    {
        get { return "ServerLocale"; }
    }

    private string RegInstallPathKey
    {
        get { return "Install Path"; }
    }
    private string RelativePathToMessageDll
    {
        get { return "\\Bin\\Resources\\en\\ccntmsg.rll"; }
    }

    private uint FormatMessageAllocateBuffer
    {
        get { return 0x00000100; }
    }

    private uint FormatMessageIgnoreInserts
    {
        get { return 0x00000200; }
    }

    private uint FormatMessageFromHModule
    {
        get { return 0x00000800; }
    }

    /// <summary>
    /// Gets the type name from the specified message key code.
    /// </summary>
    /// <remarks>Type names are always retrieved from the default dll, never locale translated ones.</remarks>
    /// <param name="nameKeyCode">The name key code.</param>
    public string GetTypeName(int nameKeyCode)
    {
        // Passing false selects the default handle and language 0 regardless of the configured
        // locale.
        return this.GetMessage(nameKeyCode, false);
    }

    /// <summary>
    /// Gets a message from the Command Centre Resources.
    /// </summary>
    /// <param name="messageKeyCode">The message key code.</param>
    /// <param name="useLocale"> Whether to use the locale message dll or not.</param>
    /// <param name="arguments">An optional list of arguments that should be used to replace numbered comments (eq. %1, %2, %3) in the error responses.</param>
    /// <param name="defaultMessage">If the message could not be loaded, this is the message that will be returned.</param>
    /// <returns>A formatted string of the Command Centre message.</returns>
    public string GetMessage(int messageKeyCode, bool useLocale, string[] arguments = null, string defaultMessage = "")
    {
        // FormatMessage allocates this buffer itself because of the allocate-buffer flag, so it
        // starts at zero and is written only when the call succeeds.
        IntPtr message = IntPtr.Zero;
        string formattedMessage = defaultMessage;
        try
        {
            // Ignore-inserts makes FormatMessage leave %1, %2 in the text so they can be replaced
            // below. A zero return means no message was found and the default text is kept.
            if (NativeMethods.FormatMessageW(this.FormatMessageFromHModule | this.FormatMessageIgnoreInserts | this.FormatMessageAllocateBuffer, useLocale ? this.messageDllPointer : this.defaultMessageDllPointer, (uint)messageKeyCode, useLocale ? this.localeId : 0, ref message, 0, IntPtr.Zero) > 0)
            {
                formattedMessage = Marshal.PtrToStringUni(message);
            }

            // Runs even when FormatMessage failed, in which case the pointer is still zero.
            Marshal.FreeHGlobal(message);

            // Convert the message to have formattable positions. Eg change %1 to {0}.
            if (arguments != null)
            {
                // Message inserts are numbered from 1 but string.Format slots from 0, so %1
                // becomes {1}, not {0}. Braces already in the text are doubled to stay literal.
                var formattableMessage = Regex.Replace(formattedMessage.Replace("{", "{{").Replace("}", "}}"), "%(\\d+)", "{$1}");
                // The empty first element fills slot {0}, so arguments[0] lands in {1}. For
                // example, "%1 of %2" with ["a","b"] gives "a of b".
                var argumentsList = new System.Collections.Generic.List<string> { "" };
                argumentsList.AddRange(arguments);
                // A slot number past the argument count throws FormatException, which the catch
                // below turns into returning the text as it stood before formatting.
                formattedMessage = string.Format(formattableMessage, argumentsList.ToArray());
            }
        }
        catch (Exception)
        {
            // Swallow any exception for a failure in getting the message.
        }

        return formattedMessage;
    }

    /// <summary>
    /// Dispose pattern for inheritance from IDisposable.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Frees the message DLLs once; the locale DLL is freed only when it is not the default one.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }

        if (this.messageDllPointer != this.defaultMessageDllPointer)
        {
            NativeMethods.FreeLibrary(this.messageDllPointer);
        }

        NativeMethods.FreeLibrary(this.defaultMessageDllPointer);
        this.disposed = true;
    }

    /// <summary>Singleton instance of the CCNTResourceManager with static initialising behaviour.</summary>
    private static readonly Lazy<CCNTResourceManager> manager =
        new Lazy<CCNTResourceManager>(() => new CCNTResourceManager());

    /// <summary>
    /// Native calls declared PInvoke style.
    /// </summary>
    private static class NativeMethods
    {
        /// <summary>
        /// The flag specifying that the LoadLibraryEx should treat the DLL as an image resource.
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/ms680355(v=vs.85).aspx
        /// </summary>
        public static uint LOAD_LIBRARY_AS_IMAGE_RESOURCE = 0x00000020;

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/ms679351%28v=vs.85%29.aspx
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "FormatMessageW", SetLastError = true)]
        public static extern UInt32 FormatMessageW(
            UInt32 dwFlags,
            IntPtr lpSource,
            UInt32 dwMessageId,
            UInt32 dwLanguageId,
            ref IntPtr lpBuffer,
            UInt32 nSize,
            IntPtr pArguments);

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/ms684175%28v=vs.85%29.aspx
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "LoadLibrary")]
        public static extern IntPtr LoadLibrary(string dllPath);

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/ms684179%28v=vs.85%29.aspx
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint= "LoadLibraryEx")]
        public static extern IntPtr LoadLibraryEx(string dllPath, IntPtr hFile, uint dwFlags);

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/ms683152%28v=vs.85%29.aspx
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, EntryPoint = "FreeLibrary")]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/dd318717%28v=vs.85%29.aspx
        /// </summary>
        [DllImport("mlang.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "LcidToRfc1766")]
        public static extern void LcidToRfc1766(uint locale, StringBuilder rfc1766, int nchar);
    }
}
