// Reads what the game printed with Debug.Log (the engine stand-in writes it to the console) while a test runs.
using System;
using System.IO;

public sealed class LogCapture : IDisposable
{
    private readonly TextWriter previous = Console.Out;
    private readonly StringWriter writer = new StringWriter();

    public LogCapture() { Console.SetOut(writer); }

    public string Text { get { return writer.ToString(); } }

    public void Dispose() { Console.SetOut(previous); previous.Write(writer.ToString()); }
}
