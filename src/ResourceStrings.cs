/// <summary>
/// Serves localized strings from an embedded resource set, looked up by the base name given in
/// GetResourceManager within this class's assembly. The ResourceManager is built on first use and
/// then reused by every accessor. Each GetResourceNN method reads one fixed key through it, using
/// the culture held in resourceCulture. Calling SetResourceCulture changes the language of every
/// later lookup. Leaving the culture null lets ResourceManager fall back to the current thread's UI
/// culture.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class ResourceStrings
{
    /// <summary>
    /// Created lazily by GetResourceManager and shared by all accessors; it stays null until the
    /// first lookup.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    /// <summary>
    /// Culture passed to every GetString call. It is null until SetResourceCulture is called, and
    /// with null the manager uses the thread's current UI culture.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;

    public static global::System.Resources.ResourceManager GetResourceManager()
    {
        // Only the first call constructs the manager; later calls return the cached instance, so
        // every accessor shares one manager.
        if ((resourceMan == null))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GeneticFolding.asda", typeof(ResourceStrings).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }

    public static global::System.Globalization.CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    /// <summary>
    /// Affects only lookups made after the call; strings already returned keep the language they
    /// were read in.
    /// </summary>
    public static void SetResourceCulture(global::System.Globalization.CultureInfo value)
    {
        resourceCulture = value;
    }

    /// <summary>
    /// Every accessor below has the same shape: a key fixed in code and the culture from
    /// resourceCulture. GetString returns null when no entry has that key.
    /// </summary>
    public static string GetResource01()
    {
        return GetResourceManager().GetString("ChangelogText", resourceCulture);
    }

    public static string GetResource02()
    {
        // The key is a literal, so renaming the entry in the resource file without changing this
        // string makes the call return null.
        return GetResourceManager().GetString("Culture", resourceCulture);
    }

    public static string GetResource03()
    {
        return GetResourceManager().GetString("CurrentCulture", resourceCulture);
    }

    public static string GetResource04()
    {
        return GetResourceManager().GetString("Default", resourceCulture);
    }

    public static string GetResource05()
    {
        return GetResourceManager().GetString("DefaultDir", resourceCulture);
    }

    public static string GetResource06()
    {
        return GetResourceManager().GetString("ExeDir", resourceCulture);
    }

    public static string GetResource07()
    {
        return GetResourceManager().GetString("ExeName", resourceCulture);
    }

    public static string GetResource08()
    {
        return GetResourceManager().GetString("ExePath", resourceCulture);
    }

    public static string GetResource09()
    {
        return GetResourceManager().GetString("ExeExt", resourceCulture);
    }

    public static string GetResource10()
    {
        return GetResourceManager().GetString("ExeNameNoExt", resourceCulture);
    }

    public static string GetResource11()
    {
        return GetResourceManager().GetString("Location", resourceCulture);
    }

    public static string GetResource12()
    {
        return GetResourceManager().GetString("LocationDir", resourceCulture);
    }

    public static string GetResource13()
    {
        return GetResourceManager().GetString("LocationFileName", resourceCulture);
    }

    public static string GetResource14()
    {
        return GetResourceManager().GetString("Temp", resourceCulture);
    }

    public static string GetResource15()
    {
        return GetResourceManager().GetString("TempDir", resourceCulture);
    }

    public static string GetResource16()
    {
        return GetResourceManager().GetString("TempForceWithScope", resourceCulture);
    }

    public static string GetResource17()
    {
        return GetResourceManager().GetString("TempScopeName", resourceCulture);
    }

    public static string GetResource18()
    {
        return GetResourceManager().GetString("TestFileContent", resourceCulture);
    }

    public static string GetResource19()
    {
        return GetResourceManager().GetString("UI", resourceCulture);
    }

    public static string GetResource20()
    {
        return GetResourceManager().GetString("UIChangelog", resourceCulture);
    }

    public static string GetResource21()
    {
        return GetResourceManager().GetString("UICultureChange", resourceCulture);
    }

    public static string GetResource22()
    {
        return GetResourceManager().GetString("UIDefaultDir", resourceCulture);
    }

    public static string GetResource23()
    {
        return GetResourceManager().GetString("UpdatesSectionText", resourceCulture);
    }

    public static string GetResource24()
    {
        return GetResourceManager().GetString("WelcomeSectionText", resourceCulture);
    }

    public static string GetResource25()
    {
        // Keys match case-sensitively by default, so this lowercase-initial key must be spelled
        // exactly as in the resource file.
        return GetResourceManager().GetString("welcomeText", resourceCulture);
    }

    public static string GetResource26()
    {
        return GetResourceManager().GetString("Algorithms", resourceCulture);
    }

    public static string GetResource27()
    {
        return GetResourceManager().GetString("AlgorithmsEntryDescription", resourceCulture);
    }

    public static string GetResource28()
    {
        return GetResourceManager().GetString("AlgorithmsEntryName", resourceCulture);
    }

    public static string GetResource29()
    {
        return GetResourceManager().GetString("AlgorithmsHeaderDescription", resourceCulture);
    }

    public static string GetResource30()
    {
        return GetResourceManager().GetString("ReplacementFunctionsEntryDescription", resourceCulture);
    }

    public static string GetResource31()
    {
        return GetResourceManager().GetString("ReplacementFunctionsEntryName", resourceCulture);
    }

    public static string GetResource32()
    {
        return GetResourceManager().GetString("ReplacementFunctionsHeaderDescription", resourceCulture);
    }

    public static string GetResource33()
    {
        return GetResourceManager().GetString("AllFilesLabel", resourceCulture);
    }
}
