using Xunit.Runner.InProc.SystemConsole;

namespace ToolDataManager.Tests
{
    /// <summary>
    /// Runs the tests as xunit's generated Main does, without the watchdog that ConsoleRunner.Run
    /// queues on the thread pool as it returns: under Mono that work item can start while the
    /// runtime shuts down and abort the process (exit code 134) after every test passed.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            using (ConsoleRunner runner = new ConsoleRunner(args))
            {
                return runner.EntryPoint().GetAwaiter().GetResult();
            }
        }
    }
}
