/*
 * Loads the remote JSON config bundle through a config service and then serves named sections from
 * it. Init builds the service from the current environment and fetches with a 5 second timeout. On
 * a networking failure it retries once with 15 seconds, and it turns any failure left after that
 * into a custom exception. Only a successful result is stored for GetConfig. The injected
 * analytics and client-config services must be set before Init runs.
 */
using System;
using NLog;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;
using Alsanor.Services.ConfigServiceV2;
using Alsanor.Services.Core.Exceptions;
using Alsanor.Adv5.Core;
using Alsanor.Services;
using Alsanor.Tracking;
using Debug = UnityEngine.Debug;

namespace Alsanor.Adv5.Services
{
    public class SBSConfigProvider : IConfigProvider
    {
        private readonly Log Log = Log.Logger<SBSConfigProvider>();

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        [Inject]
        public ClientConfigService ClientConfigService { protected get; set; }

        /// <summary>
        /// Created in Init. LoadConfigs and HandleException both use it, so they can only run after
        /// CreateService.
        /// </summary>
        private ISbsConfigService service;
        /// <summary>
        /// Null until the Init coroutine succeeds, so calling GetConfig before then throws a
        /// NullReferenceException.
        /// </summary>
        private JSONNode configs;

        public SBSConfigProvider()
        {
        }

        public IEnumerator Init()
        {
            ErrorAnalyticsService.AddBreadcrumb("load configs");
            Log.Info("load configs");

            service = CreateService();

            // The second Catch receives whatever CatchAndRetry rethrows, or a failure of the 15
            // second retry. Each error is therefore recovered once or turned into a custom
            // exception before ContinueWith stores the result.
            return LoadConfigs(5)
                // tries an additional 15s load
                .Catch((Func<Exception, IEnumerator<JSONNode>>)(exception => CatchAndRetry(exception)))
                .Catch((Func<Exception, IEnumerator<JSONNode>>)(exception => HandleException(exception)))
                .ContinueWith(json =>
                { return configs = json; });
        }

        public JSONNode GetConfig(string configName)
        {
            return configs[configName];
        }

        /// <summary>
        /// Virtual so a subclass can supply a different service. It reads the config version from
        /// ClientConfigService, so that property must already be injected.
        /// </summary>
        protected virtual ISbsConfigService CreateService()
        {
            var gameId = AppEnvironment.GetCurrent().SBSGameId;
            var configVersion = ClientConfigService.GetConfigVersion();
            return new SbsConfigService(Alsanor.Services.SBS.SBS.Networking, gameId, Tracking.Tracking.Id, configVersion,
                AppEnvironment.GetCurrent().SBSPublicKey);
        }

        private IEnumerator<JSONNode> LoadConfigs(int timeout)
        {
            return service.Fetch(timeout)
                .ContinueWith(result =>
                    {
                        // Rethrowing here lets the Catch chain in Init choose between retrying and
                        // failing.
                        if (result.exception != null)
                        {
                            throw result.exception;
                        }

                        var jsonString = service.GetLatestJson();
                        // An empty cached string is treated as corruption. The cache is cleared
                        // later by HandleException, because this exception is not a networking
                        // failure.
                        if (string.IsNullOrEmpty(jsonString))
                        {
                            const string message = "Config json is corrupted on file" +
                                                   " storage. Deleting the cache.";
                            Debug.LogWarning(message);
                            throw new System.Exception(message);
                        }

                        return Alsanor.Coroutines.Coroutines.Yield(JSON.Deserialize(jsonString));
                    }
                );
        }

        private IEnumerator<JSONNode> CatchAndRetry(Exception exception)
        {
            if (exception is SbsNetworkingRequestFailedException)
            {
                const string message = "Timeout while loading configs, retry 2/2";
                Debug.LogWarning(message);
                ErrorAnalyticsService.AddBreadcrumb(message);
                return LoadConfigs(15);
            }
            throw exception;
        }

        private IEnumerator<JSONNode> HandleException(Exception exception)
        {
            if (exception is SbsNetworkingRequestFailedException)
            {
                throw new CustomNetworkException(exception);
            }
            service.ClearConfigCache();
            throw new CustomException(exception);
        }
    }
}
