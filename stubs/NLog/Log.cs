// Stand-in for the NLog Unity logger: named loggers that write through UnityEngine.Debug, a factory and the config component.
using System;
using UnityEngine;

namespace NLog
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
        Off
    }

    public class Log
    {
        private readonly string _name;

        public Log(string name)
        {
            _name = name;
        }

        public static Log Logger<T>()
        {
            return LoggerFactory.GetLogger(typeof(T).Name);
        }

        public static Log Logger(Type type)
        {
            return LoggerFactory.GetLogger(type.Name);
        }

        public void Debug(string format, params object[] args)
        {
            Write(LogLevel.Debug, format, args);
        }

        public void Info(string format, params object[] args)
        {
            Write(LogLevel.Info, format, args);
        }

        public void Warn(string format, params object[] args)
        {
            Write(LogLevel.Warn, format, args);
        }

        public void Warning(string format, params object[] args)
        {
            Write(LogLevel.Warn, format, args);
        }

        public void Error(string format, params object[] args)
        {
            Write(LogLevel.Error, format, args);
        }

        private void Write(LogLevel level, string format, object[] args)
        {
            if (level < LoggerFactory.MinimumLevel)
            {
                return;
            }

            string message = format ?? "null";
            if (args != null && args.Length > 0)
            {
                try
                {
                    message = string.Format(format, args);
                }
                catch (FormatException)
                {
                    message = format + " " + string.Join(", ", args);
                }
            }

            string line = "[" + level + "] " + _name + ": " + message;
            if (level >= LogLevel.Error)
            {
                UnityEngine.Debug.LogError(line);
            }
            else if (level == LogLevel.Warn)
            {
                UnityEngine.Debug.LogWarning(line);
            }
            else
            {
                UnityEngine.Debug.Log(line);
            }
        }
    }

    public static class LoggerFactory
    {
        private static readonly System.Collections.Generic.Dictionary<string, Log> Loggers = new System.Collections.Generic.Dictionary<string, Log>();

        public static LogLevel MinimumLevel = LogLevel.Trace;

        public static Log GetLogger(string name)
        {
            lock (Loggers)
            {
                if (!Loggers.TryGetValue(name, out var log))
                {
                    log = new Log(name);
                    Loggers[name] = log;
                }

                return log;
            }
        }

        public static void Reset()
        {
            MinimumLevel = LogLevel.Trace;
        }
    }
}

/// <summary>The logger's configuration component (global namespace, as the game uses it); its level applies while it lives.</summary>
public class NLogConfig : MonoBehaviour
{
    public NLog.LogLevel logLevel = NLog.LogLevel.Trace;

    private void Awake()
    {
        NLog.LoggerFactory.MinimumLevel = logLevel;
    }
}
