using System.Diagnostics;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

/// <summary>
/// The start program as a player runs it: a child process with its own data folder, fed commands
/// on standard input. Its prefs can be seeded before a run and read after it.
/// </summary>
public sealed class Launch : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public string DataPath => Path.Combine(dir, "data");
    public string PrefsFile => Path.Combine(DataPath, "prefs");

    /// <summary>Runs the commands and returns what the program printed; it must not report an
    /// exception.</summary>
    public string Play(string commands, string lang = "en_US.UTF-8", string signIn = null, string args = "")
    {
        var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Start.dll")}\" {args}")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
        };
        psi.Environment["PERSISTENT_DATA_PATH"] = DataPath;
        psi.Environment["LANG"] = lang;
        if (signIn != null) psi.Environment["PLAY_GAMES_SIGN_IN"] = signIn;
        using var process = Process.Start(psi);
        var output = process.StandardOutput.ReadToEndAsync();
        var errors = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(string.Join("\n", commands.Split(',').Select(c => c.Trim())) + "\n");
        process.StandardInput.Close();
        Assert.True(process.WaitForExit(120_000), "the start program did not end");
        Assert.Equal("", errors.Result);
        return output.Result;
    }

    /// <summary>The command repeated n times, as a comma list.</summary>
    public static string Times(int n, string command) => string.Join(",", Enumerable.Repeat(command, n));

    public Dictionary<string, string> Prefs() =>
        File.ReadAllLines(PrefsFile).ToDictionary(l => l.Split('\t')[0], l => l.Split('\t')[1]);

    /// <summary>Sets prefs as an earlier session would have left them.</summary>
    public void Seed(params (string key, object value)[] prefs)
    {
        var all = Prefs();
        foreach (var (key, value) in prefs) all[key] = value.ToString();
        File.WriteAllLines(PrefsFile, all.Select(kv => kv.Key + "\t" + kv.Value));
    }

    public static string Expiry(double hoursFromNow) => DateTime.Now.AddHours(hoursFromNow).ToBinary().ToString();

    /// <summary>The status lines the program printed.</summary>
    public static string[] Status(string output) => output.Split('\n').Where(l => l.StartsWith("page=")).ToArray();

    /// <summary>One field of a status line, such as gold or heading.</summary>
    public static string Field(string status, string name) =>
        status.Split(' ').First(f => f.StartsWith(name + "=")).Substring(name.Length + 1);

    public void Dispose()
    {
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }
}

/// <summary>
/// Runs a test body in its own load context, with fresh copies of the engine stand-in, the game and
/// the start program, so that their static state starts clean; the scene is built as the start
/// program builds it. Tests that use it share the process-wide data folder, so they run one at a
/// time.
/// </summary>
public static class Isolated
{
    private sealed class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name) =>
            name.Name is "Stubs" or "Game" or "Start" or "Tests"
                ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"))
                : null;
    }

    /// <summary>Calls the static method of the type in the fresh context, with the data folder
    /// set to a new empty one.</summary>
    public static void Run(Type type, string method)
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(dir, "data"));
        var context = new Context();
        try
        {
            using (context.EnterContextualReflection())
                context.LoadFromAssemblyName(new AssemblyName("Tests")).GetType(type.FullName)
                    .GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }
}

[CollectionDefinition("isolated", DisableParallelization = true)]
public class IsolatedCollection { }
