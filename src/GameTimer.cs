/*
 * Times one interval with a System.Timers.Timer and exposes whether it has run out through a flag
 * that callers poll. Reset clears the flag and restarts the full interval. Dispose releases the
 * timer and nulls it, after which Reset and Stop do nothing.
 */
using System;
using System.Timers;

public class GameTimer
{
    private bool elapsed = false;
    private Timer timer;

    public GameTimer(float seconds)
    {
        Initialize(seconds);
    }

    public bool Elapsed { get { return elapsed; } }

    private void Initialize(float seconds)
    {
        elapsed = false;
        timer = new Timer(TimeSpan.FromSeconds(seconds).TotalMilliseconds);
        timer.Elapsed += delegate (object source, ElapsedEventArgs e)
        {
            elapsed = true;
            timer.Stop();
        };
        // With AutoReset off, each Start fires the handler at most once.
        timer.AutoReset = false;
        timer.Start();
    }

    public void Reset()
    {
        if (timer != null)
        {
            elapsed = false;
            timer.Stop();
            timer.Start();
        }
    }

    public void Stop()
    {
        if (timer != null)
            timer.Stop();
    }

    public void Dispose()
    {
        if (timer != null)
        {
            timer.Dispose();
            timer = null;
        }
    }
}
