/*
 * Reports the first exception or failed assert to VALVATOR.saveExceptionWithMessage. Exceptions
 * logged by Unity reach HandleLog directly, while unhandled exceptions from any thread are queued
 * and that thread blocks until Poll handles them. RegisterForExceptions must run before Poll,
 * which locks the queue.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

static public class VALVATORCrashReporting
{

    private static Queue<Exception> g_UnhandledQueue;
    /// <summary>
    /// Once this is set, later exceptions and asserts are ignored for the rest of the process.
    /// </summary>
    private static bool g_AlreadyDispatched;

    static public void RegisterForExceptions()
    {
        g_UnhandledQueue = new Queue<Exception>();
        Application.logMessageReceived += HandleLog;
        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
    }

    static public void Poll()
    {
        lock (g_UnhandledQueue)
        {
            if (g_UnhandledQueue.Count > 0)
            {
                // Each call handles at most one queued exception.
                Exception exception = g_UnhandledQueue.Dequeue();
                if (exception != null)
                {
                    HandleLog(exception.Message, exception.StackTrace, LogType.Exception);
                    Monitor.PulseAll(g_UnhandledQueue);
                }
            }
        }
    }

    static void HandleLog(string logString, string stackTrace, LogType type)
    {
        switch (type)
        {
            case LogType.Assert:
            case LogType.Exception:
                if (g_AlreadyDispatched) return;
                g_AlreadyDispatched = true;
                VALVATOR.saveExceptionWithMessage(logString, stackTrace);
                break;

            default:
                break;
        }
    }

    static void OnUnhandledException(System.Object sender, UnhandledExceptionEventArgs args)
    {
        Exception e = (Exception)args.ExceptionObject;

        lock (g_UnhandledQueue)
        {
            g_UnhandledQueue.Enqueue(e);

            // Wait releases the lock so Poll can run, and the loop ignores pulses meant for other
            // exceptions until this one has been dequeued.
            do { Monitor.Wait(g_UnhandledQueue); } while (g_UnhandledQueue.Contains(e));
        }
    }
}
