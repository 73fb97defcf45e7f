/*
 * Turns the first fatal error into an orderly shutdown and an error screen. Init must run on the
 * main thread: it records that thread and its SynchronizationContext and hooks Unity's log
 * callbacks, so logged exceptions reach HandleError. HandleError reposts calls from other threads
 * to the main thread and lets only the first error through. It then stops coroutines, the
 * scheduler, serialising and persistence, reports the error, loads the "Error" scene and shows its
 * popup. The injected services must be set before any error arrives, and Dispose unhooks the
 * callbacks and drops the singleton.
 */
using System;
using System.Collections;
using System.Threading;
using Alsanor.Adv5.Error;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Alsanor.Adv5.Core
{
    public class GlobalErrorHandler : IDisposable
    {
        private static GlobalErrorHandler instance;
        /// <summary>
        /// Set by the first handled error and reset by Init and Dispose. It is read and written
        /// under errorLock, so concurrent errors run the shutdown only once.
        /// </summary>
        bool isErrorHandled;
        private readonly object errorLock = new object();
        private int mainThreadId;
        private SynchronizationContext mainThreadContext;

        public GlobalErrorHandler()
        {
        }

        public static GlobalErrorHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GlobalErrorHandler();
                }

                return instance;
            }
        }

        [Inject]
        public IScheduler Scheduler { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        [Inject]
        public EventSystemService EventSystemService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        [Inject]
        public IPersistenceStoreProxy PersistenceStoreProxy { private get; set; }

        /// <summary>
        /// Unity also raises logMessageReceivedThreaded for main-thread messages, so one exception
        /// can reach HandleLogException twice. The isErrorHandled flag turns the second call into a
        /// no-op.
        /// </summary>
        public void Init()
        {
            isErrorHandled = false;
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            mainThreadContext = SynchronizationContext.Current;
            Application.logMessageReceived += HandleLogException;
            Application.logMessageReceivedThreaded += HandleLogException;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= HandleLogException;
            Application.logMessageReceivedThreaded -= HandleLogException;
            isErrorHandled = false;
            // The next Instance access creates a fresh handler, which again needs injection and
            // Init.
            instance = null;
        }

        public void HandleError(Exception exception)
        {
            // An error from another thread is handed to the main thread, where the scene and
            // coroutine calls below must run.
            if (mainThreadContext != null && Thread.CurrentThread.ManagedThreadId != mainThreadId)
            {
                mainThreadContext.Post(_ => HandleError(exception), null);
                return;
            }

            // The check and the set happen under one lock, so a second error arriving at the same
            // moment returns here instead of repeating the shutdown.
            lock (errorLock)
            {
                if (isErrorHandled)
                {
                    return;
                }

                isErrorHandled = true;
            }
            // The shutdown steps run before the popup coroutine starts. If displaying the popup
            // fails, that exception is only reported and is not fed back into HandleError.
            CoroutineRunner.Shutdown();
            LogException(exception);
            Scheduler.Dispose();
            GameStateService.StopSerialising();
            PersistenceStoreProxy.Dispose();
            EventSystemService.EnableEventSystem();
            Coroutines.Coroutines.Start(Coroutines.Coroutines.Catch(DisplayErrorPopup(exception),
                (Exception popupException) => { LogException(popupException); }));
        }

        private void LogException(Exception exception)
        {
            // Network failures go to the dedicated report, which can use the exception's Metadata.
            // Every other exception goes to the generic report.
            if (exception is CustomNetworkException)
            {
                ErrorAnalyticsService.ReportNetworkError((CustomNetworkException)exception);
            }
            else
            {
                ErrorAnalyticsService.ReportException(exception);
            }
        }


        private IEnumerator DisplayErrorPopup(Exception exception)
        {
            return
                Coroutines.Coroutines.OnComplete(
                    Coroutines.Coroutines.Yield(SceneManager.LoadSceneAsync("Error")),
                    () =>
                    {
                        // Needs a GameObject named "Error" carrying ErrorPopup in the loaded
                        // scene; otherwise this throws inside the coroutine and Catch in
                        // HandleError reports it.
                        ErrorPopup errorPopup = GameObject.Find("Error").GetComponent<ErrorPopup>();
                        // Injection happens before Show, so the popup's dependencies are set when
                        // it renders the exception.
                        StartBehaviour.Binder.injector.Inject(errorPopup);
                        errorPopup.Show(exception);
                    });
        }

        private void HandleLogException(string message, string stackTrace, LogType type)
        {
            // Only LogType.Exception entries are treated as fatal; errors, asserts and warnings
            // pass through untouched.
            if (type == LogType.Exception)
            {
                Exception e = new LoggableException(message, stackTrace);
                HandleError(e);
            }
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            HandleError(e);
        }
    }

    /// <summary>
    /// Carries the logged message and stack-trace text, so reports point to where the logged
    /// exception arose rather than to the handler.
    /// </summary>
    public class LoggableException : Exception
    {
        private readonly string stackTrace;

        public LoggableException(string message, string stackTrace) : base(message)
        {
            this.stackTrace = stackTrace;
        }

        public override string StackTrace => stackTrace;
    }
}
